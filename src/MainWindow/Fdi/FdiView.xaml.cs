namespace FdiTestApp.MainWindow.Fdi
{
    /// <summary>
    /// Interaction logic for FdiView.xaml
    /// </summary>
    public partial class FdiView
    {
        /// <summary>
        /// Hosts the panels of the open provider.
        /// </summary>
        public FdiView()
        {
            this.InitializeComponent();
        }
    }
}
