/*
 * Code-behind whose constructor only builds the lot-complete dialog's XAML-defined layout.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Operate.WaferAssociation
{
    public partial class LotCompleteDialogView : UserControl
    {
        public LotCompleteDialogView()
        {
            InitializeComponent();
        }
    }
}
