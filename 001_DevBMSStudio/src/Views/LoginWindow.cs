using System.Windows;
using BootLoader;
using DevBMSStudio.Common;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// The updater's password dialog, telling which access level the accepted password gives.
    /// It holds the dialog rather than deriving from it: WPF loads a XAML window only for its own
    /// type's assembly, so a subclass here would fail in LoginDialog's InitializeComponent.
    /// </summary>
    public class LoginWindow
    {
        public LoginType currentLoginType = LoginType.None;
        private readonly bool isAdmin;

        public LoginWindow(bool isAdmin)
        {
            this.isAdmin = isAdmin;
        }

        public Window Owner { get; set; }

        public bool? ShowDialog()
        {
            bool? accepted = new LoginDialog { Owner = Owner }.ShowDialog();
            if (accepted == true)
            {
                currentLoginType = isAdmin ? LoginType.Admin : LoginType.User;
            }
            return accepted;
        }
    }
}
