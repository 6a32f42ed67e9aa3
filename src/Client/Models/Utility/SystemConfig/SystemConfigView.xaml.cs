/*
 * Code-behind for the system configuration view; it only builds the layout defined in markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Utility.SystemConfig
{
    /// <summary>
    /// Interaction logic for SystemConfigView.xaml
    /// </summary>
    public partial class SystemConfigView
    {
        public SystemConfigView()
        {
            InitializeComponent();
        }     
    }
}
