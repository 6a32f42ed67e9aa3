/*
 * Slot control with no behaviour beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace VirgoUI.Controls.Parts
{
    public partial class Slot : UserControl
    {
        public Slot()
        {
            InitializeComponent();
        }
    }
}
