using System.Windows.Controls;

namespace VirgoUI.Client.Models.DataLog.WaferHistory
{
    public partial class WaferHistoryDBView : UserControl
    {
        public WaferHistoryDBView()
        {
            InitializeComponent();
        }
    }
}
