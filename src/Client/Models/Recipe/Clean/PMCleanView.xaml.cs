/*
 * Code-behind for the PM clean screen; it only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Recipe.Clean
{
    /// <summary>
    /// PMCleanView.xaml 的交互逻辑
    /// </summary>
    public partial class PMCleanView : UserControl
    {
        public PMCleanView()
        {
            this.InitializeComponent();
        }
	}
}
