using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevBMSStudio.Common;
using DevBMSStudio.DataBLL;
using DevBMSStudio.DataModels;
using DevBMSStudio.Properties;
using DevBMSStudio.ViewModels;
using DevExpress.Xpf.Core;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// The studio's main window: loads the protocol and shows the selected pack.
    /// </summary>
    public partial class BMSMainWindow : Window
    {
        private readonly DevMainViewModel vm = DevMainViewModel.GetInstance();

        public BMSMainWindow()
        {
            InitializeComponent();
            historyGrid.AutoGeneratingColumn += DataTableGrid_AutoGeneratingColumn;
            DataContext = vm;
            vm.MainWindowInstance = this;
            vm.DispatcherAction = action => Dispatcher.Invoke(action);
            vm.ScrollAction = name => vm.frameRecordDialog?.ScrollToEnd(name);
            vm.AlterOperateModeAction = ShowMonitor;
            vm.BoardModel = Settings.Default.BoardModel;
            LoadProtocol();

            vm.PropertyChanged += ViewModel_PropertyChanged;
            vm.CurrentSelectPack = vm.PackDataModelList[0];
        }

        /// <summary>
        /// Loads the protocol file into every pack of the list.
        /// </summary>
        private void LoadProtocol()
        {
            string strErr = MdbDataLoad.ProtocolFileLoadMain(BLLCommon.main_RtuFilePath, BLLCommon.studioCtrl, vm.PackDataModelList);
            if (strErr != string.Empty)
            {
                DXMessageBox.Show(BLLCommon.main_RtuFilePath + "\r\n" + strErr, (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DevMainViewModel.TotalPackNum))
            {
                // Added packs get their definitions. The selected pack's lists are refilled in
                // place, which its pages do not see: refresh them, then rebind as on a selection.
                LoadProtocol();
                PackDataModel pack = vm.CurrentSelectPack;
                foreach (IEnumerable list in new IEnumerable[] { pack.TeleMeterCellList, pack.TeleMeterOtherList, pack.TeleCtrlList, pack.IntParaList,
                    pack.BitParaList, pack.AdjustParaList, pack.PCSProtocolList, pack.NormalStateList, pack.WarnStateList })
                {
                    CollectionViewSource.GetDefaultView(list).Refresh();
                }
            }
            if ((e.PropertyName == nameof(DevMainViewModel.CurrentSelectPack) || e.PropertyName == nameof(DevMainViewModel.TotalPackNum)) && vm.CurrentSelectPack != null)
            {
                ShowMonitor();
                // ParaCellNum is a field, which a XAML path cannot reach: bind the box here.
                cellNumBox.SetBinding(TextBox.TextProperty, new Binding("VarValue") { Source = vm.CurrentSelectPack.ParaCellNum, Mode = BindingMode.TwoWay });
            }
        }

        /// <summary>
        /// Binds each generated column through its property descriptor: a DataTable column name
        /// holding '.', '/', '[' or '(' (a protocol caption with its unit, "Voltage(V)") is not a
        /// safe binding path, and the default column would stay empty.
        /// </summary>
        internal static void DataTableGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e.Column is DataGridBoundColumn column && e.PropertyDescriptor is PropertyDescriptor descriptor)
            {
                column.Binding = new Binding { Path = new PropertyPath("(0)", descriptor), Mode = BindingMode.OneWay };
            }
        }

        /// <summary>
        /// Shows the monitor of the board model, bound to the selected pack.
        /// </summary>
        private void ShowMonitor()
        {
            if (vm.IsABU)
            {
                monitorHost.Content = SystemMonitorABU.GetInstance();
                SystemMonitorABU.GetInstance().SetBinding();
            }
            else
            {
                monitorHost.Content = SystemMonitor.GetInstance();
                SystemMonitor.GetInstance().SetBinding();
            }
        }
    }
}
