using System.Windows.Controls;

namespace FdiTestApp.MainWindow.Fdi.Datasets.Dataset
{
    /// <summary>
    /// Interaction logic for DatasetView.xaml
    /// </summary>
    public partial class DatasetView : UserControl
    {
        /// <summary>
        /// Shows the active dataset: its commands, progress, acquisition parameters and results.
        /// </summary>
        public DatasetView()
        {
            InitializeComponent();
        }
    }
}
