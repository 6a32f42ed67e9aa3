/*
 * Code-behind of the logoff dialog's view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace OpenSEMI.ClientBase
{
    public partial class LogoffView : UserControl
    {
        public LogoffView()
        {
            InitializeComponent();
        }
    }
}
