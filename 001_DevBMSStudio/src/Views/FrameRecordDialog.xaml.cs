using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevBMSStudio.ViewModels;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// The data record window: the frame log and the selected pack's real-time records.
    /// </summary>
    public partial class FrameRecordDialog : Window
    {
        private readonly DevMainViewModel vm = DevMainViewModel.GetInstance();

        public FrameRecordDialog()
        {
            InitializeComponent();
            DataContext = vm;
            recordGrid.ItemsSource = vm.RecordFrameList;
            realTimeGrid.AutoGeneratingColumn += BMSMainWindow.DataTableGrid_AutoGeneratingColumn;
            SetParallelSource();
        }

        /// <summary>
        /// Points the real-time grid at the selected pack's records. The XAML binding follows
        /// CurrentSelectPack; this reads it again.
        /// </summary>
        public void SetParallelSource()
        {
            BindingOperations.GetBindingExpression(realTimeGrid, ItemsControl.ItemsSourceProperty)?.UpdateTarget();
        }

        /// <summary>
        /// Scrolls the grid the name stands for ("CommunicateRecord" or "Real-Time") to its last row.
        /// </summary>
        public void ScrollToEnd(string name)
        {
            DataGrid grid = name == "Real-Time" ? realTimeGrid : recordGrid;
            if (grid.Items.Count > 0)
            {
                grid.ScrollIntoView(grid.Items[grid.Items.Count - 1]);
            }
        }

        private void ClearLog_Click(object sender, RoutedEventArgs e)
        {
            vm.RecordFrameList.Clear();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            vm.frameRecordDialog = null;
        }
    }
}
