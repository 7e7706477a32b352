/*
 * Shows live readings for the currently selected pack. SetBinding points the grid and each readout
 * at bindings the main view model builds per RTU address, then refreshes the alarm list. Outside
 * parallel monitoring, loading or rebinding queues a manufacturer request for an online pack. A
 * compact-alarm flag held in BLLCommon.studioCtrl picks which warning list is shown and is copied
 * onto the toggle at load.
 */
using System.Windows;
using System.Windows.Controls;
using DevBMSStudio.ViewModels;
using DevBMSStudio.Common;
using DevBMSStudio.DataBLL;
using System.Timers;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// Interaction logic for SystemMonitor.xaml
    /// </summary>
    public partial class SystemMonitor : UserControl
    {
        static SystemMonitor systemMonitor;
        static readonly object locker = new object();
        /// <summary>
        /// Creates the shared instance lazily under the lock. The second null check inside the lock
        /// stops two threads that both saw null from each building a control.
        /// </summary>
        public static SystemMonitor GetInstance()
        {
            if (systemMonitor == null)
            {
                lock (locker)
                {
                    if (systemMonitor == null)
                    {
                        systemMonitor = new SystemMonitor();
                    }
                    return systemMonitor;
                }
            }
            else
                return systemMonitor;
        }



        public SystemMonitor()
        {
            // The data context is set before InitializeComponent, so bindings declared in the
            // markup find the main view model as soon as they are created.
            this.DataContext = DevMainViewModel.GetInstance();
            InitializeComponent();

        }

        public void SetBinding()
        {
            // MainGrid keeps the pack object that is selected at this call, so choosing another
            // pack later needs another call to update it.
            MainGrid.DataContext = DevMainViewModel.GetInstance().CurrentSelectPack;
            // One binding object drives both the gauge value and the SoC text, so both show the
            // same register.
            var bindSOC = DevMainViewModel.GetInstance().GetMonitorBinding(MainRTUAddress.SOC_Addr);
            SoCGauge.SetBinding(LiveCharts.Wpf.Gauge.ValueProperty, bindSOC);
            txtSoC.SetBinding(TextBlock.TextProperty, bindSOC);

            txtTotalV.SetBinding(TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding(MainRTUAddress.TotalV_Addr));
            txtTotalA.SetBinding(TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding(MainRTUAddress.TotalCurrent_Addr));
            txtSOH.SetBinding(TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding(MainRTUAddress.SOH_Addr));
            txtTotalCapa.SetBinding(TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding(MainRTUAddress.TotalCapacity));
            txtRemainCapacity.SetBinding(TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding(MainRTUAddress.RemainCapa_Addr));
            txtMaxCellT.SetBinding(TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding(MainRTUAddress.MaxCellTemp_Addr));
            txtMinCellT.SetBinding(TextBlock.TextProperty, DevMainViewModel.GetInstance().GetMonitorBinding(MainRTUAddress.MinCellTemp_Addr));

            // Before the control is loaded, the Loaded handler makes this request instead, so the
            // IsLoaded check keeps it from also being queued here.
            if (this.IsLoaded && !DevMainViewModel.GetInstance().ParallelMonitor)
            {
                ReadOtherInfo();
            }

            // Reapplies the stored compact setting so the alarm list uses the newly selected
            // pack's warning collections.
            SetAlarmListSource(BLLCommon.studioCtrl.CompactWarn);//刷新报警信息
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DevMainViewModel.GetInstance().ParallelMonitor)
            {
                ReadOtherInfo();
            }

            if (BLLCommon.studioCtrl.CompactWarn)
            {
                TlbAlarm.IsChecked = true;
            }
            else
            {
                TlbAlarm.IsChecked = false;
            }
        }

        /// <summary>
        /// 读取模组信息
        /// </summary>
        public void ReadOtherInfo()
        {
            if (DevMainViewModel.GetInstance().CurrentSelectPack.IsOnline)
            {
                // Manufacturer info is requested only while the pack is online and has not yet
                // been read. The frame is queued through FramesEnterQueue rather than sent here.
                if (!DevMainViewModel.GetInstance().CurrentSelectPack.IsReadedManufac)
                {
                    DevMainViewModel.GetInstance().FramesEnterQueue(GetRTUFrameClass.ReqManuFactureFrame(DevMainViewModel.GetInstance().CurrentSelectPack.PackID));
                }
            }
        }

        /// <summary>
        /// 精简异常提示
        /// </summary>
        private void TlbAlarm_CheckEvent(object sender, RoutedEventArgs e)
        {
            SetAlarmListSource(true);
        }

        /// <summary>
        /// 精简异常提示弹起
        /// </summary>
        private void TlbAlarm_Unchecked(object sender, RoutedEventArgs e)
        {
            SetAlarmListSource(false);
        }

        public void SetAlarmListSource(bool isCompact)
        {
            // Storing the choice in the shared settings lets SetBinding and the Loaded handler
            // reuse it for later packs.
            BLLCommon.studioCtrl.CompactWarn = isCompact;
            // Both lists belong to the pack selected at this call, so switching packs needs this
            // to run again.
            if (isCompact)
            {
                AlarmItemsControl.ItemsSource = DevMainViewModel.GetInstance().CurrentSelectPack.WarnStateOnList;
            }
            else
            {
                AlarmItemsControl.ItemsSource = DevMainViewModel.GetInstance().CurrentSelectPack.WarnStateList;
            }
        }
    }
}
