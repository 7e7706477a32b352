using System.Windows;

namespace DevBMSStudio.Views
{
    /// <summary>
    /// Chooses how many history records to read: 100, 200, 500, 1000, 2000 or all.
    /// </summary>
    public partial class HistoryRangeWindow : Window
    {
        public int rangeSelectIndex;

        public HistoryRangeWindow()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            rangeSelectIndex = rangeComboBox.SelectedIndex;
            DialogResult = true;
        }
    }
}
