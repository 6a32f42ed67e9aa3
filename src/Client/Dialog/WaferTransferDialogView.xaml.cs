using System.Windows.Controls;

namespace VirgoUI.Client.Dialog
{
    public partial class WaferTransferDialogView : UserControl
    {
        public WaferTransferDialogView()
        {
            InitializeComponent();
        }
    }
}
