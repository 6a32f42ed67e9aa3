/*
 * Code-behind of the shutdown view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace OpenSEMI.ClientBase
{
    public partial class ShutdownView : UserControl
    {
        public ShutdownView()
        {
            InitializeComponent();
        }
    }
}
