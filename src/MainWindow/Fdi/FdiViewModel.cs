/*
 * Groups the view models shown for an opened FDI and creates each child when this object is
 * constructed. MainWindowViewModel builds a new instance whenever an FDI opens, so children that
 * read FdiService in their constructors attach to the current FDI.
 */
using FdiTestApp.MainWindow.Fdi.Datasets;
using FdiTestApp.MainWindow.Fdi.About;
using FdiTestApp.MainWindow.Fdi.HealthCheck;
using FdiTestApp.MainWindow.Fdi.Logger;

using FdiTestApp.Common;
using FdiTestApp.MainWindow.FdiSelector;

namespace FdiTestApp.MainWindow.Fdi
{
    public class FdiViewModel : ViewModelBase
    {
        public LoggerViewModel Logger { get; } = new LoggerViewModel();

        public FdiHealthCheckViewModel HealthCheck { get; } = new FdiHealthCheckViewModel();

        public FdiAboutViewModel About { get; } = new FdiAboutViewModel();

        public DatasetsViewModel Datasets { get; } = new DatasetsViewModel();

        /// <summary>
        /// A separate instance from MainWindowViewModel.FdiSelector.
        /// </summary>
        public FdiSelectorViewModel FdiXmlInfo { get; } = new FdiSelectorViewModel();
    }
}
