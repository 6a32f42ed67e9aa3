/*
 * Code-behind for the PM overview control; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace VirgoUI.Client.Models.PMs
{
    /// <summary>
    /// Interaction logic for PmOverviewView.xaml
    /// </summary>
    public partial class PmOverviewView : UserControl
    {
        public PmOverviewView()
        {
            InitializeComponent();
        }
    }
}
