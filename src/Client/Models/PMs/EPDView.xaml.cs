/*
 * Shows the endpoint-detection screen and creates its own EPDViewModel as DataContext rather than
 * taking one from outside.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.PMs
{
    public partial class EPDView : UserControl
    {
        private EPDViewModel _viewModel = null;

        public EPDView()
        {
            InitializeComponent();
            DataContext = _viewModel = new EPDViewModel();
        }
    }
}
