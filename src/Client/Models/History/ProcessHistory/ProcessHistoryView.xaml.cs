/*
 * Handles the run list and chart panel: picking a run in the grid hands it to the view model and
 * enables both export buttons, and the export buttons write either the whole run list or the
 * selected run's process data to an .xls workbook. The chart handlers find a line in the view
 * model's chart series by the string in the sender's Tag and change its visibility or stroke
 * colour. The view model is read from DataContext only when the grid selection changes, so every
 * other handler works on the one captured then. Export failures are written to the log and the
 * user sees no message.
 */
using Aitex.Core.UI.Control;
using Aitex.Core.UI.View.Smart;
using ExcelLibrary.SpreadSheet;
using Microsoft.Win32;
using SciChart.Charting;
using SciChart.Charting.Visuals;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drawing = System.Drawing;
using WinForm = System.Windows.Forms;

namespace VirgoUI.Client.Models.History.ProcessHistory
{
    /// <summary>
    /// ProcessHistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessHistoryView : UserControl
    {
        /// <summary>
        /// Assigned only in DataGrid_SelectionChanged; the export and chart handlers all read it
        /// from there.
        /// </summary>
        ProcessHistoryViewModel _viewModel;
        public ProcessHistoryView()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var oSender = dataGrid_RecipeList.SelectedItem as RecipeItem;
            // Refreshing the reference on every selection keeps it matched to whatever DataContext
            // is current.
            _viewModel = (ProcessHistoryViewModel)DataContext;
            _viewModel.UpdateData(oSender);
            // A null selection, such as when the grid is cleared, passes null to UpdateData and
            // disables both exports.
            ButtonExportData.IsEnabled = oSender != null;
            ButtonExportList.IsEnabled = oSender != null;
        }

        private void buttonLotListExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dataLis = _viewModel.Recipes;
                // An empty or missing list writes no file and shows no dialog.
                if (dataLis == null || dataLis.Count == 0) return;
                SaveFileDialog oSave = new SaveFileDialog();
                oSave.DefaultExt = ".xls";
                oSave.Filter = "数据表格文件|*.xls";
                // The suggested name carries the range start date, for example RecipeList20240105
                // for a start of 5 January 2024.
                oSave.FileName = string.Format("RecipeList{0}", _viewModel.StartDateTime.ToString("yyyyMMdd"));
                if (oSave.ShowDialog() != true)
                    return;
                // The old file is removed so that Save writes a new workbook rather than working
                // with the existing file.
                if (File.Exists(oSave.FileName))
                {
                    File.Delete(oSave.FileName);
                }
                var excelFile = new Workbook();
                var sheet1 = new Worksheet(_viewModel.StartDateTime.ToString("yyyyMMdd"));
                // Row 0 holds the headers and data starts at row 1, so run n goes to row n + 1.
                // The WaferID column is filled from RecipeRunGuid.
                int index = 0;
                sheet1.Cells[0, index++] = new Cell("Start");
                sheet1.Cells[0, index++] = new Cell("End");
                sheet1.Cells[0, index++] = new Cell("Chamber");
                sheet1.Cells[0, index++] = new Cell("Guid");
                sheet1.Cells[0, index++] = new Cell("WaferID");
                sheet1.Cells[0, index++] = new Cell("Recipe");
                sheet1.Cells[0, index++] = new Cell("Status");
                for (int runIndex = 0; runIndex < dataLis.Count; runIndex++)
                {
                    int columnIndex = 0;
                    sheet1.Cells[runIndex + 1, columnIndex++] = new Cell(dataLis[runIndex].StartTime);
                    sheet1.Cells[runIndex + 1, columnIndex++] = new Cell(dataLis[runIndex].EndTime);
                    sheet1.Cells[runIndex + 1, columnIndex++] = new Cell(dataLis[runIndex].Chamber);
                    sheet1.Cells[runIndex + 1, columnIndex++] = new Cell(dataLis[runIndex].Guid);
                    sheet1.Cells[runIndex + 1, columnIndex++] = new Cell(dataLis[runIndex].RecipeRunGuid);
                    sheet1.Cells[runIndex + 1, columnIndex++] = new Cell(dataLis[runIndex].Recipe);
                    sheet1.Cells[runIndex + 1, columnIndex++] = new Cell(dataLis[runIndex].Status);
                }
                excelFile.Worksheets.Add(sheet1);
                excelFile.Save(oSave.FileName);
            }
            catch (Exception ex)
            {
                Torrozo.Core.RT.Log.LOG.Error(ex.Message, ex);
            }
        }

        private void buttonLotDetailsExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var oItem = dataGrid_RecipeList.SelectedItem as RecipeItem;
                // The list is re-read here rather than trusting the button state, so an empty
                // selection only shows a prompt.
                if (oItem == null)
                {
                    MessageBox.Show("没有数据，先从列表中选择一个批次");
                    return;
                }
                SaveFileDialog oSave = new SaveFileDialog();
                oSave.DefaultExt = ".xls";
                oSave.Filter = "数据表格文件|*.xls";
                oSave.FileName = string.Format("{0}-{1}", _viewModel.StartDateTime.ToString("yyyyMMdd"), oItem.Recipe);
                if (oSave.ShowDialog() != true)
                    return;
                if (File.Exists(oSave.FileName))
                {
                    File.Delete(oSave.FileName);
                }
                var excelFile = new Workbook();
                var sheet1 = new Worksheet(oItem.Recipe);
                // Pivots the flat samples into a table: each new timestamp gets the next row, with
                // the time in column 0, and each new parameter name gets the next column, with the
                // name in row 0.
                var dic = new Dictionary<string, int>();
                var dataTime = new Dictionary<DateTime, int>();
                int column = 0;
                int row = 0;
                // For samples (t1,A,1), (t1,B,2) and (t2,A,3), t1 becomes row 1, t2 row 2, A
                // column 1 and B column 2, giving cell [1,1]=1, [1,2]=2 and [2,1]=3. Rows and
                // columns follow first appearance, not sorted order.
                foreach (var d in _viewModel.ProcessData)
                {
                    if (!dataTime.ContainsKey(d.dateTime))
                    {
                        row++;
                        dataTime[d.dateTime] = row;
                        sheet1.Cells[row, 0] = new Cell(d.dateTime);
                    }
                    if (!dic.ContainsKey(d.dbName))
                    {
                        column++;
                        dic[d.dbName] = column;
                        sheet1.Cells[0, column] = new Cell(d.dbName);


                    }
                    // A repeated timestamp and name pair overwrites the earlier value, so the last
                    // sample wins.
                    sheet1.Cells[dataTime[d.dateTime], dic[d.dbName]] = new Cell(d.value);
                }
                excelFile.Worksheets.Add(sheet1);
                excelFile.Save(oSave.FileName);
            }
            catch (Exception ex)
            {
                Torrozo.Core.RT.Log.LOG.Error(ex.Message, ex);
            }
        }

        //显示曲线
        private void OnChangeDrawingItemVisibility(object sender, RoutedEventArgs e)
        {
            var oCheckBox = (CheckBox)sender;

            // A checkbox in the indeterminate state, where IsChecked is null, leaves the line
            // unchanged.
            if (oCheckBox != null && oCheckBox.IsChecked.HasValue)
            {
                var dataId = (string)oCheckBox.Tag;
                // Every series is cast to SmartDataLine to compare its UniqueId with the Tag, so
                // all series in the chart must be of that type. A Tag that matches nothing does
                // nothing.
                var currentSeries = _viewModel.ProcessChartData.RenderableSeries.ToList().Find(o => ((SmartDataLine)o).UniqueId == dataId);
                if (currentSeries != null)
                {
                    currentSeries.IsVisible = oCheckBox.IsChecked.Value;
                }

            }
        }

        //选择颜色
        private void OnChangeLineColor(object sender, RoutedEventArgs e)
        {
            var oColor = (Button)sender;

            if (oColor != null)
            {
                var dataId = (string)oColor.Tag;

                var oColorDlg = new WinForm.ColorDialog();

                if (oColorDlg.ShowDialog() == WinForm.DialogResult.OK)
                {
                    // Copies the four ARGB channels one by one from the Windows Forms colour into
                    // a WPF colour, because the dialog returns a System.Drawing colour.
                    var oFormat = new System.Windows.Media.Color { A = oColorDlg.Color.A, B = oColorDlg.Color.B, G = oColorDlg.Color.G, R = oColorDlg.Color.R };
                    var currentSeries = _viewModel.ProcessChartData.RenderableSeries.ToList().Find(o => ((SmartDataLine)o).UniqueId == dataId);
                    if (currentSeries != null) currentSeries.Stroke = oFormat;
                }
            }
        }
    }
}
