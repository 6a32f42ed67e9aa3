/*
 * Code-behind for a user control that loads its XAML-defined layout when constructed.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Platform.EFEM
{
    /// <summary>
    /// EFEMView.xaml 的交互逻辑
    /// </summary>
    public partial class EFEMView : UserControl
    {
        public EFEMView()
        {
            InitializeComponent();
        }
    }
}
