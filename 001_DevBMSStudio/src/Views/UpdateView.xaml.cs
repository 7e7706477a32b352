/*
 * Shows the update page and launches the separate updater program from the application folder. A
 * static accessor lazily creates one shared view under a lock. The click handler builds the
 * updater's command line from the serial link and UI language, ending the link first if it is on.
 * It then starts the shared process, or passes it to the running-instance handler if an updater is
 * already running.
 */
using DevBMSStudio.Common;
using DevBMSStudio.ViewModels;
using DevExpress.Xpf.Core;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace DevBMSStudio.Views
{
    public partial class UpdateView : UserControl
    {
        private static readonly object locker = new object();//实例化一个密钥，用于独占式锁定

        private static UpdateView updateView = null;

        public static UpdateView GetInstance()
        {
            // The outer check skips the lock once the view exists. The inner check stops two
            // threads that both passed the outer check from each creating a view.
            if (updateView == null)
            {
                lock (locker)
                {
                    if (updateView == null)
                    {
                        updateView = new UpdateView();
                    }

                    return updateView;
                }
            }
            else
                return updateView;
        }

        public UpdateView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string updateExecuteFileName = AppDomain.CurrentDomain.BaseDirectory
                                           + "UpdateBMS.exe";
            // If the updater is absent, the user is told and the shared process settings stay
            // untouched.
            if (!System.IO.File.Exists(updateExecuteFileName))
            {
                DXMessageBox.Show(Application.Current.Resources["CSUpdateViewFileNotFound"] as string);
                return;
            }

            try
            {
                BLLCommon.mainProcess.StartInfo.FileName = updateExecuteFileName;
                // Each start builds its arguments afresh, so a second start does not append again.
                BLLCommon.mainProcess.StartInfo.Arguments = "";

                if (BLLCommon.studioCtrl.LinkOn == true)
                {
                    // The port name is read before PreLinkOff is called, so the updater gets the
                    // port the link was using.
                    BLLCommon.mainProcess.StartInfo.Arguments
                        = DevMainViewModel.GetInstance().mainSerialPort.PortName;

                    DevMainViewModel.GetInstance().PreLinkOff();
                }

                // With a link on COM3 and language "en", the arguments become "COM3 en". Without a
                // link they are just "en".
                if (BLLCommon.mainProcess.StartInfo.Arguments.Length > 0)
                {
                    BLLCommon.mainProcess.StartInfo.Arguments += " " + App.Language;
                }
                else
                {
                    BLLCommon.mainProcess.StartInfo.Arguments = App.Language;
                }

                // Process names are matched without the ".exe" extension.
                Process[] runningUpdaters = Process.GetProcessesByName("UpdateBMS");
                if (runningUpdaters.Length == 0)
                {
                    BLLCommon.mainProcess.Start(); //启动应用程序                 
                }
                else //激活已有应用程序的窗口
                {
                    BLLCommon.HandleRunningInstance(BLLCommon.mainProcess);
                }
            }
            catch (Exception ex)
            {
                // Failures while preparing or starting the process are logged with a resource text
                // and not rethrown.
                Log4Helper.Error(this.GetType(), Application.Current.Resources["CSUpdateViewOpenException"] as string, ex);
            }
        }
    }
}
