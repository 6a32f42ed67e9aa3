using System.Windows.Controls;

namespace VirgoUI.Client.Models.PMs
{
    /// <summary>
    /// Interaction logic for PmIoView.xaml
    /// </summary>
    public partial class PmIoView : UserControl
    {
        public PmIoView()
        {
            InitializeComponent();
        }
    }
}
