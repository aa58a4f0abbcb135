using System.Windows.Controls;

namespace FdiTestApp.MainWindow.FdiSelector
{
    /// <summary>
    /// Interaction logic for FdiSelectorView.xaml
    /// </summary>
    public partial class FdiSelectorView : UserControl
    {
        public FdiSelectorView()
        {
            // Builds the combo box whose selection is bound to SelectedFdiDefinition.
            InitializeComponent();
        }
    }
}
