/*
 * Code-behind for the health-check user control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace FdiTestApp.MainWindow.Fdi.HealthCheck
{
    /// <summary>
    /// Interaction logic for FdiHealthCheckView.xaml
    /// </summary>
    public partial class FdiHealthCheckView : UserControl
    {
        public FdiHealthCheckView()
        {
            InitializeComponent();
        }
    }
}
