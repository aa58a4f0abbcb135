/*
 * Code-behind for the datasets user control; its constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace FdiTestApp.MainWindow.Fdi.Datasets
{
    /// <summary>
    /// Interaction logic for DatasetsView.xaml
    /// </summary>
    public partial class DatasetsView : UserControl
    {
        public DatasetsView()
        {
            InitializeComponent();
        }
    }
}
