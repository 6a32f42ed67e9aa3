/*
 * Code-behind for the role screen; its constructor only loads the XAML layout of tree, fields and
 * permission list.
 */
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Utility.RolePage
{
    /// <summary>
    /// RoleView.xaml 的交互逻辑
    /// </summary>
    public partial class RoleView : UserControl
    {
        public RoleView()
        {
            InitializeComponent();
        }
    }
}
