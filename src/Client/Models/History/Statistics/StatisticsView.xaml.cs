/*
 * Code-behind for the statistics history screen, which only loads the XAML markup.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.History.Statistics
{
    /// <summary>
    /// StatisticsView.xaml 的交互逻辑
    /// </summary>
    public partial class StatisticsView : UserControl
    {
        public StatisticsView()
        {
            InitializeComponent();
        }
    }
}
