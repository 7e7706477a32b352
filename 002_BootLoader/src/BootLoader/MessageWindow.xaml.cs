/*
 * Shows a capped, auto-scrolling log of MessageModel entries and can export it as CSV. Callers
 * feed entries through AutoScroll, which discards them while LogFrameEnable is false, otherwise
 * appends them, trims the oldest ones beyond 10000 and scrolls to the newest. Window_Loaded binds
 * the operation grid to this window and the list view to MessageList. Closing the window runs
 * CloseAction.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using DevBMSStudio.Common;

namespace BootLoader
{
    public partial class MessageWindow : Window, INotifyPropertyChanged
    {
        //日志发送关闭事件
        public Action CloseAction;
        public ObservableCollection<MessageModel> MessageList = new ObservableCollection<MessageModel>();
        public event PropertyChangedEventHandler PropertyChanged;

        public MessageWindow()
        {
            InitializeComponent();
        }

       public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            operationGrid.DataContext = this;
            MessageListView.ItemsSource = MessageList;
            RollCheckBox.IsChecked = true;
        }

        /// <summary>
        /// While false, AutoScroll drops incoming entries instead of queuing them.
        /// </summary>
        private bool logFrameEnable = true;
        public bool LogFrameEnable
        {
            get { return logFrameEnable; }
            set
            {
                logFrameEnable = value;
                // Notifies bindings on operationGrid, whose DataContext is this window, so bound
                // controls follow the change.
                OnPropertyChanged(new PropertyChangedEventArgs("LogFrameEnable"));
            }
        }

        public void AutoScroll(MessageModel model)
        {
            if (!LogFrameEnable)
            {
                return;
            }
            MessageList.Add(model);

            // The count is read once before trimming, so the loop removes exactly the excess from
            // the front. For example, at 10003 entries it removes index 0 three times, keeping the
            // newest 10000.
            int count = MessageList.Count;
            if (count > 10000)
            {
                for (int i = 0; i < count - 10000; i++)
                {
                    MessageList.RemoveAt(0);
                }
            }
            // Skips scrolling when the list view shows no items, so indexing the last item cannot
            // fail.
            if (MessageListView.Items.Count!=0)
            {
                MessageListView.ScrollIntoView(MessageListView.Items[MessageListView.Items.Count - 1]);
            }
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            if (MessageList.Count==0)
            {
                return;
            }
            // Column names come from the same resource keys used below as row indexers, so each
            // row cell lands in its matching column.
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add((string)Application.Current.Resources["UIMessageDirection"]);
            dt.Columns.Add((string)Application.Current.Resources["UIMessageTime"]);
            dt.Columns.Add((string)Application.Current.Resources["UIMessageLength"]);
            dt.Columns.Add((string)Application.Current.Resources["UIMessageContent"]);
            dt.Columns.Add((string)Application.Current.Resources["UIMessageRemark"]);
            foreach (MessageModel model in MessageList)
            {
                System.Data.DataRow dr = dt.NewRow();
                dr[(string)Application.Current.Resources["UIMessageDirection"]] = model.MessageDirection;
                dr[(string)Application.Current.Resources["UIMessageTime"]] = model.MessageTime;
                dr[(string)Application.Current.Resources["UIMessageLength"]] = model.DataLen;
                dr[(string)Application.Current.Resources["UIMessageContent"]] = model.Data;
                dr[(string)Application.Current.Resources["UIMessageRemark"]] = model.Mark;
                dt.Rows.Add(dr);
            }
            CSVFileHelper.SaveFileCSV((string)Application.Current.Resources["UIMessageTitle"], dt, true);
        }

        private void clearButton_Click(object sender, RoutedEventArgs e)
        {
            MessageList.Clear();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Does nothing when no close action has been assigned.
            CloseAction?.Invoke();
        }
    }
}
