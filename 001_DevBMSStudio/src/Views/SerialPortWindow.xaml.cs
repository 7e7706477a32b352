/*
 * Collects serial-port parameters from the user and applies them to a port object passed in by the
 * caller. On load, the combo boxes are filled from fixed lists and from the StopBits and Parity
 * enum values, and each one is preselected from saved settings. Confirming saves the choices and
 * copies them onto the port before opening it. The dialog returns true only when the port opens.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using DevBMSStudio.Properties;
using DevExpress.Xpf.Core;
using MahApps.Metro.Controls;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// SerialPortWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SerialPortWindow : MetroWindow
    {
        private int[] baudRateArray = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        private int[] dataBitsArray = { 5, 6, 7, 8 };
        /// <summary>
        /// Supplied by the caller; this window only configures and opens it.
        /// </summary>
        System.IO.Ports.SerialPort mainPort;
        public SerialPortWindow(SerialPort port)
        {
            mainPort = port;
            InitializeComponent();
            this.Icon = BitmapFrame.Create(new Uri("monitor.ico", UriKind.RelativeOrAbsolute));
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.baudrateComboBox.ItemsSource = this.baudRateArray;
            this.baudrateComboBox.SelectedItem = Settings.Default.PortBaudRate;

            this.dataBitsComboBox.ItemsSource = this.dataBitsArray;
            this.dataBitsComboBox.SelectedItem = Settings.Default.PortDataBits;

            this.stopBitsComboBox.ItemsSource = Enum.GetValues(typeof(StopBits));
            this.stopBitsComboBox.SelectedItem = Settings.Default.PortStopBits;

            this.parityComboBox.ItemsSource = Enum.GetValues(typeof(Parity));
            this.parityComboBox.SelectedItem = Settings.Default.PortParity;
            // Called directly so the port list is filled and selected before the user first opens
            // the drop-down.
            this.ComboBox_Port_DropDownOpened(this, null);
        }

        /// <summary>
        /// Reads the system port names again each time, so newly attached ports appear. It prefers
        /// the saved name and otherwise falls back to the first port, e.g. with the saved name
        /// missing and COM1 and COM4 present, COM1 is chosen.
        /// </summary>
        private void ComboBox_Port_DropDownOpened(object sender, EventArgs e)
        {
            string[] ports = SerialPort.GetPortNames();
            this.comComboBox.ItemsSource = ports;
            if (ports.Count() > 0)
            {
                if (ports.Contains(Settings.Default.MainPortName))
                {
                    this.comComboBox.SelectedItem = Settings.Default.MainPortName;
                }
                else
                {
                    this.comComboBox.SelectedItem = ports[0];
                }
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Settings.Default.PortBaudRate = Convert.ToInt32(this.baudrateComboBox.SelectedItem);
                Settings.Default.PortDataBits = Convert.ToInt32(this.dataBitsComboBox.SelectedItem);
                Settings.Default.PortStopBits = (StopBits)this.stopBitsComboBox.SelectedItem;
                Settings.Default.PortParity = (Parity)this.parityComboBox.SelectedItem;
                // With no port selected this throws, and the catch reports it.
                Settings.Default.MainPortName = this.comComboBox.SelectedItem.ToString();
                // Settings are saved before opening, so they are kept even if opening fails.
                Settings.Default.Save();
                mainPort.PortName = Settings.Default.MainPortName;
                mainPort.BaudRate = Settings.Default.PortBaudRate;
                mainPort.DataBits = Settings.Default.PortDataBits;
                mainPort.StopBits = Settings.Default.PortStopBits;
                mainPort.Parity = Settings.Default.PortParity;
                // The setting is in seconds, while ReadTimeout takes milliseconds, so 3 becomes
                // 3000.
                mainPort.ReadTimeout = Settings.Default.CommOverTime * 1000;
                mainPort.Open();
                // Setting this closes the dialog; when Open throws it is skipped and the window
                // stays open.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(Application.Current.Resources["UIPortUnOpen"] + "\r\n" + ex.Message, (string)Application.Current.Resources["CSPrompt"]);
            }
        }
    }
}
