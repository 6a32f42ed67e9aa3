/*
 * Code-behind for the calibration table screen; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.PMs
{
   
    public partial class CalibrationTableView : UserControl
    {
        public CalibrationTableView()
        {
            InitializeComponent();
        }
    }
}
