/*
 * Code-behind for the event log view; it only loads the XAML with its date pickers and grid.
 */
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.DataLog.Event
{
    /// <summary>
    /// EventView.xaml 的交互逻辑
    /// </summary>
    public partial class EventView : UserControl
    {
        public EventView()
        {
            InitializeComponent();
        }
    }
}
