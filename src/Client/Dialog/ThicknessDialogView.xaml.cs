using System.Windows.Controls;

namespace VirgoUI.Client.Dialog
{
    public partial class ThicknessDialogView : UserControl
    {
        public ThicknessDialogView()
        {
            InitializeComponent();
        }
    }
}
