namespace FdiTestApp.MainWindow.Fdi.Logger
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LoggerView.xaml
    /// </summary>
    public partial class LoggerView : UserControl
    {
        public LoggerView()
        {
            InitializeComponent();
            this.DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Subscribes whenever a LoggerViewModel becomes the data context, and unsubscribes from the
        /// previous one; other context types are ignored.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldViewModel = e.OldValue as LoggerViewModel;
            if (oldViewModel != null)
            {
                oldViewModel.LogMessageAdded -= this.LogCollectionChanged;
            }

            if (this.DataContext != null)
            {
                var viewModel = this.DataContext as LoggerViewModel;
                if (viewModel != null)
                {
                    viewModel.LogMessageAdded += this.LogCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Scrolling is queued so the list has added the new item before it scrolls to the last
        /// entry.
        /// </summary>
        private void LogCollectionChanged(object sender, EventArgs e)
        {
            // We have to wait for some time to get the ScrollViewer
            this.Dispatcher.BeginInvoke(new Action(() => 
            {
                this.LogList.ScrollIntoView(this.LogList.Items.GetItemAt(this.LogList.Items.Count - 1));
            }));
        }
    }
}
