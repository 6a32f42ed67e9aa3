/*
 * Code-behind for the RF calibration user control; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.PMs
{
    /// <summary>
    /// Interaction logic for RFCalibrationView.xaml
    /// </summary>
    public partial class RFCalibrationView : UserControl
    {
        public RFCalibrationView()
        {
            InitializeComponent();         
        }
    }
}
