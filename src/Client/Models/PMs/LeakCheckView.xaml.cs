/*
 * Shows the leak-check screen. The constructor creates a fresh LeakCheckViewModel and sets it as
 * DataContext, so each view instance has its own.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.PMs
{
    /// <summary>
    /// LeakCheckView.xaml 的交互逻辑
    /// </summary>
    public partial class LeakCheckView : UserControl
    {
        private LeakCheckViewModel _viewModel = null;
        public LeakCheckView()
        {
            InitializeComponent();
            DataContext = _viewModel = new LeakCheckViewModel();
        }
    }
}
