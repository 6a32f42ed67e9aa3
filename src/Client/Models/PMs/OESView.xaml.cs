/*
 * Shows the optical-emission screen and creates its own OESViewModel as DataContext rather than
 * taking one from outside.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.PMs
{
    public partial class OESView : UserControl
    {
        private OESViewModel _viewModel = null;

        public OESView()
        {
            InitializeComponent();
            DataContext = _viewModel = new OESViewModel();
        }
    }
}
