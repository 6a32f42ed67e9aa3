/*
 * Code-behind for the FA screen, which only loads its XAML markup.
 */
using System.Windows.Controls;


namespace VirgoUI.Client.Models.Operate.FA
{
    /// <summary>
    /// FAView.xaml 的交互逻辑
    /// </summary>
    public partial class FAView : UserControl
    {
        public FAView()
        {
            InitializeComponent();
        }
    }
}
