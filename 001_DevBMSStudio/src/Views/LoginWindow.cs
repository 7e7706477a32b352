using System.ComponentModel;
using BootLoader;
using DevBMSStudio.Common;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// The updater's password dialog, telling which access level the accepted password gives.
    /// Compiled into UpdateBMS beside LoginDialog: WPF loads a XAML window's content only for a
    /// type of the assembly that holds that XAML.
    /// </summary>
    public class LoginWindow : LoginDialog
    {
        public LoginType currentLoginType = LoginType.None;
        private readonly bool isAdmin;

        public LoginWindow(bool isAdmin)
        {
            this.isAdmin = isAdmin;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == true)
            {
                currentLoginType = isAdmin ? LoginType.Admin : LoginType.User;
            }
            base.OnClosing(e);
        }
    }
}
