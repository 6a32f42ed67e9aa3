/*
 * Code-behind for the wafer history view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.DataLog.WaferHistory
{
    /// <summary>
    /// WaferHistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class WaferHistoryView : UserControl
    {
        public WaferHistoryView()
        {
            InitializeComponent();
        }
    }
}
