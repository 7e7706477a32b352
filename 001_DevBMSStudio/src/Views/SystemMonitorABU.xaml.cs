/*
 * Shows monitor readings for the currently selected battery pack and switches its alarm list
 * between two views. A single cached instance comes from GetInstance. SetBinding rebinds the
 * readings to the selected pack, and the load handler finishes setup once the control is on
 * screen. Both paths may queue a manufacturer-info request frame, and both route the alarm list
 * through SetAlarmListSource, which also stores the chosen mode in the shared CompactWarn setting.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevBMSStudio.Common;
using DevBMSStudio.ViewModels;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// SystemMonitorABU.xaml 的交互逻辑
    /// </summary>
    public partial class SystemMonitorABU : UserControl
    {
        /// <summary>
        /// Lock object for the double-checked creation in GetInstance.
        /// </summary>
        static readonly object locker = new object();
        static SystemMonitorABU systemMonitorABU;

        /// <summary>
        /// Checks for null outside the lock so later calls skip locking. Checks again inside so two
        /// threads racing on first use build only one instance. The constructor is public, so
        /// instances outside this cache can still be created.
        /// </summary>
        public static SystemMonitorABU GetInstance()
        {
            if (systemMonitorABU == null)
            {
                lock (locker)
                {
                    if (systemMonitorABU == null)
                    {
                        systemMonitorABU = new SystemMonitorABU();
                    }
                    return systemMonitorABU;
                }
            }
            return systemMonitorABU;
        }
        public SystemMonitorABU()
        {
            // Setting DataContext before InitializeComponent gives XAML bindings the view model as
            // the elements are built.
            this.DataContext = DevMainViewModel.GetInstance();
            InitializeComponent();
        }

        /// <summary>
        /// 当前选中电池包改变时 调用 设置绑定
        /// </summary>
        public void SetBinding()
        {
            // Elements inside MainGrid now resolve against the selected pack, while the rest of
            // the control stays on the view model.
            MainGrid.DataContext = DevMainViewModel.GetInstance().CurrentSelectPack;

            // SetBinding replaces any binding already on TextProperty, so calling this again for
            // another pack rebinds the text instead of stacking bindings.
            BindingOperations.SetBinding(txtTotalV, TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding((ushort)FrameHead.CarData));
            BindingOperations.SetBinding(txtTotalA, TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding((ushort)FrameHead.CarCurrent));
            BindingOperations.SetBinding(txtRemainCapacity, TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding((ushort)FrameHead.CarRemainCapacity));
            //当前最大温度
            BindingOperations.SetBinding(txtMaxCellT, TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding((ushort)FrameHead.CarTemperatureMax));
            //当前最小温度
            BindingOperations.SetBinding(txtMinCellT, TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding((ushort)FrameHead.CarTemperatureMin));

            //如果当前已加载 读取制造商信息
            if (this.IsLoaded && !DevMainViewModel.GetInstance().ParallelMonitor)
            {
                // Only sent once loaded; before loading, UserControl_Loaded sends the same request
                // instead.
                ReadOtherInfo();
            }

            // Reapplies the stored mode so the alarm list points at the newly selected pack's
            // lists.
            SetAlarmListSource(BLLCommon.studioCtrl.CompactWarn);
        }

        /// <summary>
        /// 加载完成 调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //读取制造商信息
            if (!DevMainViewModel.GetInstance().ParallelMonitor)
            {
                ReadOtherInfo();
            }

            //工具栏告警
            if (BLLCommon.studioCtrl.CompactWarn)
            {
                // Checking the toggle raises Checked or Unchecked, which calls SetAlarmListSource
                // and writes the same CompactWarn value back. If the state already matches, no
                // event fires, so the list keeps whatever SetBinding last assigned.
                TlbAlarm.IsChecked = true;
            }
            else
            {
                TlbAlarm.IsChecked = false;
            }
        }

        /// <summary>
        /// 读取制造商信息
        /// </summary>
        public void ReadOtherInfo()
        {
            // Queues nothing for an offline pack or once its IsReadedManufac flag is true.
            if (DevMainViewModel.GetInstance().CurrentSelectPack.IsOnline)
            {
                //尚未读取制造商信息时
                if (!DevMainViewModel.GetInstance().CurrentSelectPack.IsReadedManufac)
                {
                    //向帧队列里存 要获取制造商信息的帧
                    DevMainViewModel.GetInstance().FramesEnterQueue(new object[] { GetRTUFrameClass.ReqManuFactureFrame(DevMainViewModel.GetInstance().CurrentSelectPack.PackID) });
                }
            }
        }
        /// <summary>
        /// 告警复选框 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TlbAlarm_CheckEvent(object sender, RoutedEventArgs e)
        {
            // Checking the toggle selects the compact list and stores true.
            SetAlarmListSource(true);
        }

        private void TlbAlarm_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking selects the full list and stores false.
            SetAlarmListSource(false);
        }
        /// <summary>
        /// 获取告警状态信息显示
        /// </summary>
        /// <param name="isCompact"></param>
        public void SetAlarmListSource(bool isCompact)
        {
            // The mode is stored before the list is chosen, so later SetBinding calls reuse it for
            // the next pack.
            BLLCommon.studioCtrl.CompactWarn = isCompact;
            // True selects WarnStateOnList, the active-only alarms; false selects WarnStateList
            // with every alarm.
            if (isCompact)
            {
                //告警警告 显示打开的
                AlarmItemsControl.ItemsSource = DevMainViewModel.GetInstance().CurrentSelectPack.WarnStateOnList;
            }
            else
            {
                //告警警告 显示全部
                AlarmItemsControl.ItemsSource = DevMainViewModel.GetInstance().CurrentSelectPack.WarnStateList;   //返回全部列表
            }
        }
    }
}
