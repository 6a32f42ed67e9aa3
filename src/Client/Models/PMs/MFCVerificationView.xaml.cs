/*
 * Code-behind for the MFC verification view, passing two data-grid events on to the view model. A
 * double-click on the history grid selects a history entry, and losing focus clears the selected
 * verification data; if the DataContext is not an MFCVerificationViewModel, both events are
 * ignored.
 */
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.PMs
{
    /// <summary>
    /// MFCVerificationView.xaml 的交互逻辑
    /// </summary>
    public partial class MFCVerificationView : UserControl
    {
        public MFCVerificationView()
        {

            InitializeComponent();

        }


        private void VerificationHistoryDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var vm = this.DataContext as MFCVerificationViewModel;
            if (vm != null) vm.SelectHistory();
        }

        private void VerificationHistoryDataGrid_LoseFocus(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as MFCVerificationViewModel;
            if (vm != null) vm.SelectedVerificationData = null;
        }
    }
}
