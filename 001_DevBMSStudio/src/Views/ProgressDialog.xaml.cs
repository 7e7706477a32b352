using System;
using System.Windows;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// Progress of a batch of frames or of a history upload; the user may cancel it.
    /// </summary>
    public partial class ProgressDialog : Window
    {
        /// <summary>
        /// 不显示步数
        /// </summary>
        public bool noneDetailText;
        public event Action<object> userCancelEvent;

        private readonly bool isCommandBatch;
        private bool isSucceeded;
        private int stepValue;
        private int stepMax;

        public ProgressDialog() : this(false)
        {
        }

        /// <summary>
        /// isCommandBatch: a batch of command frames, whose end shows the success text until the
        /// user closes the dialog.
        /// </summary>
        public ProgressDialog(bool isCommandBatch)
        {
            this.isCommandBatch = isCommandBatch;
            InitializeComponent();
        }

        public string TypeMsg
        {
            get { return typeMsgText.Text; }
            set { typeMsgText.Text = value; Title = value; }
        }

        public int StepValue
        {
            get { return stepValue; }
            set { stepValue = value; ShowStep(); }
        }

        public int StepMax
        {
            get { return stepMax; }
            set { stepMax = value; ShowStep(); }
        }

        private void ShowStep()
        {
            stepProgressBar.Maximum = stepMax;
            stepProgressBar.Value = stepValue;
            stepText.Text = $"{stepValue}/{stepMax}";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            stepProgressBar.IsIndeterminate = noneDetailText;
            stepText.Visibility = noneDetailText ? Visibility.Collapsed : Visibility.Visible;
        }

        public void SetSuccessOperationText()
        {
            if (!isCommandBatch)
                return;
            isSucceeded = true;
            successText.Visibility = Visibility.Visible;
            cancelButton.Content = Application.Current.Resources["UIClose"];
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (!isSucceeded)
            {
                userCancelEvent?.Invoke(this);
            }
            Close();
        }
    }
}
