/*
 * Code-behind for the main window. It binds a MainWindowViewModel and, on closing, saves the
 * recent dataset list as XML in datasetids.xml under the working directory. When there is nothing
 * to save it deletes that file instead, and it then disposes the open FDI.
 */
using System.Runtime.Serialization;
using System.Threading;

namespace FdiTestApp.MainWindow
{
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using Common;
    using Model.FdiServiceModel;

    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView
    {
        private IFdiService FdiService => ServiceLocator.GetService<IFdiService>();

        /// <summary>
        /// Resolved once when the window is created, so a later change of working directory does
        /// not move the file.
        /// </summary>
        private readonly string datasetIdsFile = Path.Combine(Directory.GetCurrentDirectory(), "datasetids.xml");

        private readonly MainWindowViewModel viewModel = new MainWindowViewModel();

        public MainWindowView()
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }

        private void MainWindowView_OnClosing(object sender, CancelEventArgs e)
        {
            var ids = this.viewModel.FdiViewModel?.Datasets.RecentDatasets;
            // A null FdiViewModel, as when no FDI was opened this session, and an empty list both
            // lead to the delete branch.
            if (ids?.Count > 0)
            {
                Serialize(ids, this.datasetIdsFile);
            }
            else
            {
                if (File.Exists(this.datasetIdsFile))
                {
                    File.Delete(datasetIdsFile);
                }
            }

            this.FdiService.Fdi?.Dispose();
        }

        private void Serialize(object data, string path)
        {
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // DataContractSerializer runs under the invariant culture; the finally block restores
            // the caller's culture even if writing fails.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            try
            {
                var dcSerializer = new DataContractSerializer(data.GetType());
                // FileMode.Create overwrites any earlier file completely.
                using (var stream = new FileStream(path, FileMode.Create))
                using (XmlWriter writer = XmlWriter.Create(stream))
                {
                    dcSerializer.WriteObject(writer, data);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
            }
        }
    }
}
