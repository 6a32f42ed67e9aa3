/*
 * Code-behind whose constructor only builds the sequence dialog's XAML-defined layout.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Operate.WaferAssociation
{
    public partial class SequenceDialogView : UserControl
    {
        public SequenceDialogView()
        {
            InitializeComponent();
        }
    }
}
