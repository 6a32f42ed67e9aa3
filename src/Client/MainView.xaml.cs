using System.Windows;

namespace VirgoUI.Client
{
    public partial class MainView : Window
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
