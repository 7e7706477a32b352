using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BootLoader
{
    public partial class LoginDialog : Window
    {
        public LoginDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 窗体载入完成后 设置密码框 输入焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.passwordBox.Focus();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
            else if (e.Key == Key.Enter)
            {
                // Input and the Password setting are lower-cased before the comparison, so letter
                // case in the typed password is ignored.
                string password = this.passwordBox.Password.ToLower();
                if (password == UpdateBMS.Properties.Settings.Default.Password.ToLower())
                {
                    // Setting DialogResult closes the dialog and ShowDialog returns true; closing
                    // with Escape leaves it unset, so ShowDialog returns false.
                    this.DialogResult = true;
                }
                else
                {
                    Initail();
                }
            }
            else if (promptTexBlcok.Visibility == Visibility.Visible)
            {
                // After a failed attempt, which empties the box, any other key hides the error.
                promptTexBlcok.Visibility = Visibility.Collapsed;
            }
        }

        private void Initail()
        {

            promptTexBlcok.Text = (string)Application.Current.Resources["CSPasswordErrorTips"];
            promptTexBlcok.Visibility = Visibility.Visible;
            passwordBox.Password = "";
            passwordBox.Focus();
        }
    }
}
