using System.Windows;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// The operation of a single frame and its result; the user closes it.
    /// </summary>
    public partial class OperationPromptDialog : Window
    {
        public OperationPromptDialog()
        {
            InitializeComponent();
        }

        public string OperationText
        {
            get { return operationText.Text; }
            set { operationText.Text = value; Title = value; }
        }

        public string ResultText
        {
            get { return resultText.Text; }
            set { resultText.Text = value; }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
