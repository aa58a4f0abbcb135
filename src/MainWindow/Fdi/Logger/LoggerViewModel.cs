/*
 * Mirrors the FDI logger's messages into an observable collection for the log view. It copies the
 * existing history at construction and appends later messages on the UI thread.
 */
namespace FdiTestApp.MainWindow.Fdi.Logger
{
    using Common;
    using Model.FdiServiceModel.LoggerModel;
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;

    public class LoggerViewModel : ViewModelBase
    {
        public ObservableCollection<LogMessage> LogMessages { get; } = new ObservableCollection<LogMessage>();

        public event EventHandler LogMessageAdded;

        public LoggerViewModel()
        {
            FdiService.Logger.LogMessageAdded += this.Logger_LogMessageAdded;
            foreach (var logMessage in FdiService.Logger.LogMessages)
            {
                LogMessages.Add(logMessage);
            }
        }

        private void Logger_LogMessageAdded(object sender, EventArgs<LogMessage> e)
        {
            if (Application.Current != null)
            {
                // The logger raises its event on the caller's thread, so the add is queued to the
                // dispatcher at Background priority. With no Application.Current, the message
                // stays only in FdiLogger.LogMessages.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    LogMessages.Add(e.Data);
                    // Raised after the add so LoggerView can scroll to the new last item.
                    this.LogMessageAdded?.Invoke(this, EventArgs.Empty);
                }));
            }
        }
    }
}
