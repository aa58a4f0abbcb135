/*
 * Holds the main window state: it owns the FDI selector and rebuilds FdiViewModel whenever
 * FdiService reports a newly opened FDI. It also turns unhandled exceptions from the dispatcher
 * and the app domain into a log entry plus an error dialog.
 */
namespace FdiTestApp.MainWindow
{
    using Common;
    using Fdi;
    using System;
    using System.Windows;
    using FdiSelector;

    public class MainWindowViewModel : ViewModelBase
    {
        public FdiSelectorViewModel FdiSelector { get; }

        /// <summary>
        /// Computed from FdiService, so FdiService_FdiChanged must raise its change notification
        /// explicitly.
        /// </summary>
        public bool IsFdiopen => FdiService.Fdi != null;

        private FdiViewModel fdiViewModel;
        public FdiViewModel FdiViewModel
        {
            get
            {
                return fdiViewModel;
            }
            private set
            {
                this.fdiViewModel = value;
                this.OnPropertyChanged(nameof(FdiViewModel));
            }
        }
        public MainWindowViewModel()
        {
            AppDomain.CurrentDomain.UnhandledException += this.CurrentDomain_UnhandledException;
            // Application.Current must be non-null when this constructor runs.
            Application.Current.DispatcherUnhandledException += this.Current_DispatcherUnhandledException;

            this.FdiSelector = new FdiSelectorViewModel();

            FdiService.FdiChanged += this.FdiService_FdiChanged;
        }

        private void Current_DispatcherUnhandledException(
            object sender, 
            System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            HandleUnhandledException(e.Exception);
            // Marking the exception handled keeps the application running after the dialog.
            e.Handled = true;
        }

        private void HandleUnhandledException(Exception ex)
        {
            // Exceptions can be reported on worker threads, so the method re-enters itself
            // synchronously on the UI thread. Logging and the dialog then run there.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(
                    new Action(() => { HandleUnhandledException(ex); }),
                    System.Windows.Threading.DispatcherPriority.Normal,
                    null);
                return;
            }

            this.FdiService.Logger?.LogError("Unhandled exception: ", ex);
            MessageBox.Show(ex.Message, "Unhandled Exception", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            HandleUnhandledException(e.ExceptionObject as Exception);
        }

        private void FdiService_FdiChanged(object sender, EventArgs e)
        {
            // When the FDI closes or fails to open, the previous FdiViewModel is kept and only
            // IsFdiopen changes.
            if (FdiService.Fdi != null)
            {
                this.FdiViewModel = new FdiViewModel();
            }

            this.OnPropertyChanged(nameof(IsFdiopen));
        }
    }
}
