/*
 * Wraps a delegate pair as a WPF ICommand whose Execute runs the action either on the UI
 * dispatcher or on a thread-pool task, and either queued or blocking the caller. Execute picks the
 * path from IsExecutedOnUiThread and IsAsynchronous, and every path ends in DoExcecute. DoExcecute
 * toggles the wait cursor around the action and logs any exception through the IFdiService logger
 * instead of letting it escape. Instances come from CreateCommand, and the defaults are queued
 * UI-thread execution without the wait cursor.
 */
using System;
using System.Windows;
using System.Windows.Input;

using FdiTestApp.Model.FdiServiceModel;
using System.Threading.Tasks;
using System.Threading;

namespace FdiTestApp.Common
{
    public class Command : ICommand
    {
        protected Action<object> execute;
        protected Func<bool> canExecute;

        public string Name { get; set; }

        public event EventHandler CanExecuteChanged;

        public bool IsExecutedOnUiThread { get; set; }

        public bool IsAsynchronous { get; set; }

        public bool ShowWaitCursor { get; set; }

        bool ICommand.CanExecute(object parameter)
        {
            // canExecute is never null for instances from CreateCommand, which substitutes an
            // always-true predicate.
            return canExecute();
        }

        public void RaiseCanExecuteChanged()
        {
            // BeginInvoke lets any thread signal, while subscribers still receive the event on the
            // UI thread.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                    CanExecuteChanged?.Invoke(this, EventArgs.Empty)));
        }

        public virtual void Execute(object parameter)
        {
            if (IsExecutedOnUiThread)
            {
                if (IsAsynchronous)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action<object>(DoExcecute), parameter);
                }
                else
                {
                    // Blocks until the UI thread has run the action; on the UI thread itself,
                    // Dispatcher.Invoke runs it directly.
                    Application.Current.Dispatcher.Invoke(new Action<object>(DoExcecute), parameter);
                }
            }
            else
            {
                // TaskScheduler.Default forces the thread pool even when the caller runs inside a
                // task on another scheduler.
                Task theDoExecute = Task.Factory.StartNew(() => DoExcecute(parameter), CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);

                if(!IsAsynchronous)
                {
                    // DoExcecute catches the action's exceptions, so Wait only blocks and does not
                    // rethrow them.
                    theDoExecute.Wait();
                }
            }
        }

        protected virtual void DoExcecute(object parameter)
        {
            if (ShowWaitCursor)
            {
                SetCursor();
            }
            try
            {
                execute(parameter);
            }
            catch (Exception ex)
            {
                // Failures stop here: the caller of Execute never sees them, and with a null
                // Logger nothing is recorded.
                var theFdiService = ServiceLocator.GetService<IFdiService>();
                theFdiService.Logger?.LogError("[TestApp] Command execution exception", ex);
            }
            finally
            {
                if (ShowWaitCursor)
                {
                    UnsetCursor();
                }
            }
        }

        public static Command CreateCommand(Action<object> execute, Func<bool> canExecute = null)
        {
            if (canExecute == null)
            {
                canExecute = new Func<bool>(() => { return true; });
            }
            return new Command(execute, canExecute);
        }

        internal Command(Action<object> execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;

            IsAsynchronous = true;
            IsExecutedOnUiThread = true;
            ShowWaitCursor = false;
        }

        protected void SetCursor()
        {
            SetOverrideCursor(Cursors.Wait);
        }

        protected void UnsetCursor()
        {
            SetOverrideCursor(null);
        }

        /// <summary>
        /// Set in place on the UI thread. From the thread pool the change is queued, not invoked:
        /// the UI thread may be blocked waiting for this command.
        /// </summary>
        private static void SetOverrideCursor(Cursor cursor)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                Mouse.OverrideCursor = cursor;
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Mouse.OverrideCursor = cursor;
                }));
            }
        }
    }
}
