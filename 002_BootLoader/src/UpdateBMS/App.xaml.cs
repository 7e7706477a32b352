using System;
using System.IO.Ports;
using System.Windows;
using BootLoader;
using DevBMSStudio.Common;

namespace UpdateBMS
{
    /// <summary>
    /// Started by DevBMSStudio with "PORT LANGUAGE" (when linked) or "LANGUAGE": the password
    /// gate, then the log of what arrives on PORT.
    /// </summary>
    public partial class App : Application
    {
        private SerialPort port;
        private MessageWindow messageWindow;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string language = e.Args.Length > 0 ? e.Args[e.Args.Length - 1] : "en";
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri($"pack://application:,,,/UpdateBMS;component/src/UpdateBMS/Languages/{language}.xaml") });

            if (new LoginDialog().ShowDialog() != true)
            {
                Shutdown();
                return;
            }

            messageWindow = new MessageWindow();
            messageWindow.CloseAction = Shutdown;
            MainWindow = messageWindow;
            messageWindow.Show();

            if (e.Args.Length > 1)
            {
                OpenPort(e.Args[0]);
            }
        }

        private void OpenPort(string portName)
        {
            port = new SerialPort(portName);
            port.DataReceived += (sender, args) =>
            {
                byte[] data = new byte[port.BytesToRead];
                int length = port.Read(data, 0, data.Length);
                var model = new MessageModel
                {
                    MessageDirection = Direction.Received,
                    MessageTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff"),
                    DataLen = length,
                    Data = BitConverter.ToString(data, 0, length).Replace('-', ' '),
                    Mark = ""
                };
                Dispatcher.BeginInvoke(new Action(() => messageWindow.AutoScroll(model)));
            };
            try
            {
                port.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show(portName + ": " + ex.Message, (string)Resources["CSPrompt"]);
            }
        }
    }
}
