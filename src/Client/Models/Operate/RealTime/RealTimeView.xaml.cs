/*
 * Code-behind whose constructor only loads the view's XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Operate.RealTime
{
    public partial class RealTimeView : UserControl
    {
        public RealTimeView()
        {
            InitializeComponent();
        }
    }
}
