/*
 * Exposes the current FDI's health status and hint for binding. It reads both values straight from
 * FdiService.Fdi.HealthCheck and raises PropertyChanged when that object reports a change.
 */
namespace FdiTestApp.MainWindow.Fdi.HealthCheck
{
    using Common;
    using global::Fdi.Interface.HealthCheck;
    using System;

    public class FdiHealthCheckViewModel : ViewModelBase
    {
        public HealthStatus Status
        {
            get { return FdiService.Fdi.HealthCheck.Status; }
        }

        public string Hint
        {
            get { return FdiService.Fdi.HealthCheck.Hint; }
        }

        public FdiHealthCheckViewModel()
        {
            // FdiService.Fdi must be non-null here; MainWindowViewModel only creates the parent
            // FdiViewModel after an FDI has opened.
            FdiService.Fdi.HealthCheck.StatusChanged += this.HealthCheck_StatusChanged;
            FdiService.Fdi.HealthCheck.HintChanged += this.HealthCheck_HintChanged;
        }

        private void HealthCheck_HintChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Hint));
        }

        private void HealthCheck_StatusChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Status));
        }
    }
}
