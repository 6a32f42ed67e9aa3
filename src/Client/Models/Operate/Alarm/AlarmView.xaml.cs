/*
 * Code-behind of the alarm view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Operate.Alarm
{
    public partial class AlarmView : UserControl
    {
        public AlarmView()
        {
            InitializeComponent();
        }
    }
}
