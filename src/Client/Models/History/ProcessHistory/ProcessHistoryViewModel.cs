/*
 * Lets the user find recorded process runs and chart or export their sensor data, built as a
 * Caliburn.Micro view model. SearchRecipe builds SQL against process_data from the view's time
 * pickers, the comma-separated module filter and the recipe-name filter, then fills Recipes on the
 * UI dispatcher. SelectData opens a dialog to choose runs and parameters, and QueryData then reads
 * per-day tables through GetDbData to add ChartDataLine series to SelectedData and fit TimeRange
 * and ValueRange. UpdateData instead fills ProcessChartData from the history service and adds step
 * annotations through QueryRecipe. The view field is set in OnViewLoaded, so SearchRecipe and
 * Query need the view loaded first.
 */
using System.Windows;
using Caliburn.Micro;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using VirgoUI.Client.Models.Sys;
using Torrozo.Core.RT.Log;
using Torrozo.Core.UI.ControlDataContext;
using Torrozo.Core.Util;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.ControlDataContext;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.Utilities;
using OpenSEMI.ClientBase;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using System.Windows.Media;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using Action = System.Action;

namespace VirgoUI.Client.Models.History.ProcessHistory
{
    public class ProcessHistoryViewModel : UiViewModelBase
    {
        /// <summary>
        /// Permission level read once in the constructor; both SearchRecipe overloads return
        /// without querying unless it equals MP_READ_WRITE.
        /// </summary>
        private int MenuPermission;

        public ObservableCollection<RecipeItem> Recipes { get; set; }

        /// <summary>
        /// Last result of GetHistoryData, set in UpdateData and handed straight to
        /// ProcessChartData.UpdateData.
        /// </summary>
        public List<HistoryDataItem> ProcessData { get; set; }

        /// <summary>
        /// Chart series built by QueryData, one ChartDataLine per parameter per recipe run, so one
        /// parameter picked for two runs gives two series; Delete, DeleteAll and both exports work
        /// on this list.
        /// </summary>
        public ObservableCollection<IRenderableSeries> SelectedData { get; set; }

        public ObservableCollection<RecipeItem> SelectedRecipes { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public string SelectedValuePM { get; set; }

        public string RecipeName { get; set; }

        private IRange _TimeRange;
        private IRange _ValueRange;
        private AutoRange _autoRangeX;
        private AutoRange _autoRangeY;

        public ProcessDataChartDataItem ProcessChartData { get; set; }

        /// <summary>
        /// Computed from EnableAutoZoom, which is why that setter raises a change notice for this
        /// property as well.
        /// </summary>
        public AutoRange ChartAutoRange => EnableAutoZoom ? AutoRange.Always : AutoRange.Never;

        public AutoRange AutoRangeX
        {
            get => _autoRangeX;
            set { _autoRangeX = value; NotifyOfPropertyChange("AutoRangeX"); }
        }
        public AutoRange AutoRangeY
        {
            get => _autoRangeY;
            set { _autoRangeY = value; NotifyOfPropertyChange("AutoRangeY"); }
        }

        private bool _enableAutoZoom = true;
        public bool EnableAutoZoom
        {
            get => _enableAutoZoom;
            set { _enableAutoZoom = value; NotifyOfPropertyChange("EnableAutoZoom"); NotifyOfPropertyChange("ChartAutoRange"); }
        }

        public IRange TimeRange
        {
            get => _TimeRange;
            set
            {
                _TimeRange = value;
                NotifyOfPropertyChange("TimeRange");
            }
        }

        public IRange ValueRange
        {
            get => _ValueRange;
            set
            {
                _ValueRange = value;
                NotifyOfPropertyChange("ValueRange");
            }
        }

        /// <summary>
        /// The dialog instance is created once and reused; SelectData clears its recipe and
        /// parameter selections before each showing.
        /// </summary>
        private WindowManager wm = new WindowManager();
        private SelectDataViewModel selectDataDlg = new SelectDataViewModel();

        /// <summary>
        /// Defaults the search window to the last two hours and the chart time axis to one minute
        /// before now through 59 minutes after, with both axes auto-ranging once.
        /// </summary>
        public ProcessHistoryViewModel()
        {
            MenuPermission = OpenSEMI.ClientBase.BaseApp.Instance.GetPermission("ProcessHistory");

            DateTime now = DateTime.Now;

            StartDateTime = now.AddHours(-2);

            EndDateTime = now;

            DisplayName = "Process History";

            ProcessChartData = new ProcessDataChartDataItem(60000);
            SelectedData = new ObservableCollection<IRenderableSeries>();

            SelectedRecipes = new ObservableCollection<RecipeItem>();

            Recipes = new ObservableCollection<RecipeItem>();

            TimeRange = new DateRange(DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(59));

            AutoRangeX = AutoRange.Once;
            AutoRangeY = AutoRange.Once;
        }

        public void SelectData()
        {
            selectDataDlg.SelectedRecipes.Clear();
            selectDataDlg.SelectedParameters.Clear();

            var settings = new Dictionary<string, dynamic>()
            {
                { "Title", "Select Recipe Data"}
            };
            // ShowDialog returns a nullable bool, so both false and null count as cancel and leave
            // the existing series untouched.
            var result = wm.ShowDialog(selectDataDlg, null, settings);
            if (result != true) return;

            // Clearing before querying makes each accepted selection replace every series on the
            // chart instead of adding to them.
            SelectedData.Clear();
            // Starting at the opposite extremes lets the first sample value replace both bounds;
            // QueryData passes them by reference into GetDbData, which widens them across all
            // runs.
            double min = double.MaxValue;
            double max = double.MinValue;

            // Time bounds follow the same pattern; a run with no EndTime is treated as ending 10
            // minutes after its start, matching the default window QueryData uses.
            var minTime = DateTime.MaxValue;
            var maxTime = DateTime.MinValue;


            foreach (var recipe in selectDataDlg.SelectedRecipes)
            {
                if (Convert.ToDateTime( recipe.StartTime) < minTime)
                    minTime = Convert.ToDateTime(recipe.StartTime);

                if (!string.IsNullOrEmpty(recipe.EndTime))
                {
                    if (Convert.ToDateTime(recipe.EndTime) > maxTime)
                        maxTime = Convert.ToDateTime(recipe.EndTime);
                }
                else if (Convert.ToDateTime(recipe.StartTime).AddMinutes(10) > maxTime)
                    maxTime = Convert.ToDateTime(recipe.StartTime).AddMinutes(10);
                // Adds this run's series to SelectedData and widens min and max with every value
                // read for it.
                QueryData(recipe, selectDataDlg.SelectedParameters, ref min, ref max);
            }

            // Pads the axes around the data: runs spanning 10:00 to 10:20 give a time range of
            // 09:59 to 10:25, and values from 3 to 40 give a value range of -2 to 45.
            TimeRange = new DateRange(minTime.AddMinutes(-1), maxTime.AddMinutes(5));
            ValueRange = new DoubleRange(min - 5, max + 5);
        }

        /// <summary>
        /// Reads one run's data for the chosen keys over StartTime to EndTime, or StartTime plus 10
        /// minutes when EndTime is empty, and turns each returned key into a ChartDataLine whose
        /// DataSource is the recipe name. A run with no start time shows a message and adds
        /// nothing. When GetDbData returns false, none of its partly filled results are charted.
        /// </summary>
        public void QueryData(RecipeItem recipe, ObservableCollection<string> keys, ref double min, ref double max)
        {
            if (string.IsNullOrEmpty(recipe.StartTime))
            {
                MessageBox.Show("can not query recipe data, did not record " + recipe.Recipe + " start time");
                return;
            }

            DateTime from = Convert.ToDateTime(recipe.StartTime);
            DateTime to = from.AddMinutes(10);

            if (!string.IsNullOrEmpty(recipe.EndTime))
            {
                to = Convert.ToDateTime(recipe.EndTime);
            }

            Dictionary<string, List<Tuple<DateTime, double>>> datas;

            if (GetDbData(recipe.Chamber, from, to, keys, out datas, ref min, ref max))
            {
                foreach (var data in datas)
                {
                    ChartDataLine line = new ChartDataLine(data.Key);
                    line.DataSource = recipe.Recipe;
                    foreach (var item in data.Value)
                    {
                        line.Append(item.Item1, item.Item2);
                    }
                    SelectedData.Add(line);
                }
            }
        }

        /// <summary>
        /// Recorded data sits in one table per day named by the date as yyyyMMdd, a period and the
        /// chamber, so the window is split into calendar days and queried day by day. Each query
        /// selects the time column plus every distinct requested id beginning with the chamber name
        /// and a period; ids for other chambers are skipped and get no entry. Results from all days
        /// accumulate into one list per id, and min and max are widened by every value read.
        /// </summary>
        public bool GetDbData(string chamber, DateTime from, DateTime to, IEnumerable<string> dataIdList,
                              out Dictionary<string, List<Tuple<DateTime, double>>> returnDatas, ref double min, ref double max)
        {
            returnDatas = new Dictionary<string, List<Tuple<DateTime, double>>>();

            // Starts at midnight of the first day and steps a day at a time while before the end:
            // a window from 23:50 on one day to 00:20 the next runs twice, querying 23:50 to
            // 23:59:59.999 and then midnight to 00:20.
            for (DateTime cur = new DateTime(from.Year, from.Month, from.Day); cur < to; cur += new TimeSpan(1, 0, 0, 0))
            {
                DateTime dayStart = cur.Year == from.Year && cur.Month == from.Month && cur.Day == from.Day
                                    ? from : new DateTime(cur.Year, cur.Month, cur.Day, 0, 0, 0, 0);

                // Only the last day ends at the requested end time; earlier days run to the final
                // millisecond before midnight.
                DateTime dayEnd = cur.Date == to.Date ? to : new DateTime(cur.Year, cur.Month, cur.Day, 23, 59, 59, 999);
                try
                {
                    string sql = String.Format("select time AS InternalTimeStamp");
                    foreach (var dataId in dataIdList.Distinct())
                    {
                        // The prefix test keeps the query to columns that belong to this chamber's
                        // table.
                        if (dataId.StartsWith(chamber + "."))
                        {
                            // The list is created only on first sight, so later days append to the
                            // same list instead of replacing it.
                            if (!returnDatas.Keys.Contains(dataId))
                                returnDatas[dataId] = new List<Tuple<DateTime, double>>();
                            // Each id is quoted as an identifier, with embedded double quotes
                            // doubled.
                            sql += "," + string.Format("\"{0}\"", dataId.Replace("\"", "\"\""));
                        }
                    }
                    // The time column holds DateTime ticks, so the bounds are compared as Ticks;
                    // the lower bound is exclusive and the upper inclusive.
                    sql += string.Format(" from \"{0}\" where time > {1} and time <= {2} order by time asc;", (dayStart.ToString("yyyyMMdd") + "." + chamber).Replace("\"", "\"\""), dayStart.Ticks, dayEnd.Ticks);

                    using (DataTable dbData = Singleton<QueryDataClient>.Instance.Service.QueryData(sql))
                    {
                        // An empty or null result skips to the next day; the using block still
                        // disposes the table.
                        if (dbData == null || dbData.Rows.Count == 0) continue;
                        // Column 0 sets this value first, and the later columns of the same row
                        // reuse it as their timestamp.
                        DateTime tick = new DateTime();

                        // Maps column positions back to names, which serve as keys into
                        // returnDatas; a name missing from returnDatas makes the indexer throw,
                        // and the catch below then returns false.
                        Dictionary<int, string> dicColumnDic = new Dictionary<int, string>();
                        for (int i = 0; i < dbData.Columns.Count; i++)
                            dicColumnDic.Add(i, dbData.Columns[i].ColumnName);

                        for (int i = 0; i < dbData.Rows.Count; i++)
                        {
                            DataRow dr = dbData.Rows[i];
                            for (int j = 0; j < dbData.Columns.Count; j++)
                            {
                                if (j == 0)
                                {
                                    // The first column must come back as an Int64 tick count, or
                                    // this cast throws.
                                    Int64 nTicks = (Int64)dr[j];

                                    tick = new DateTime(nTicks);
                                }
                                else
                                {
                                    string dataID = dicColumnDic[j];
                                    double value = 0;
                                    // Nulls become 0 and booleans become 1 or 0, so both still
                                    // count toward min and max; anything else is parsed from its
                                    // string form.
                                    if (dr[j] is DBNull || dr[j] == null)
                                    {
                                        value = 0;
                                    }
                                    else if (dr[j] is bool)
                                    {
                                        value = (bool)dr[j] ? 1 : 0;
                                    }
                                    else
                                    {
                                        value = double.Parse(dr[j].ToString());
                                    }
                               
                                    returnDatas[dataID].Add(Tuple.Create(tick, value));
                                    if (value < min)
                                        min = value;
                                    if (value > max)
                                        max = value;
                                }
                            }
                        }
                        dbData.Clear();
                    }
                }
                catch (Exception err)
                {
                    // The first failing day logs the error and ends the whole call with false, and
                    // later days are not queried.
                    LOG.Write(err);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the range from the view's pickers, so it needs OnViewLoaded to have run; it clears
        /// Recipes and rebuilds them from process_data rows whose begin time lies within the range,
        /// compared as formatted text.
        /// </summary>
        public void SearchRecipe()
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
            {
                return;
            }
            StartDateTime = view.wfTimeFrom.Value;
            EndDateTime = view.wfTimeTo.Value;

            Recipes.Clear();

            try
            {
                String sql = "SELECT * FROM \"process_data\" where \"process_begin_time\" >='" + StartDateTime.ToString("yyyy/MM/dd HH:mm:ss.fff")
                + "' and \"process_begin_time\" <='" + EndDateTime.ToString("yyyy/MM/dd HH:mm:ss.fff") + "' ";
                // Each comma-separated module becomes an OR term on process_in; opening with FALSE
                // lets every term start with OR. Single quotes are doubled inside the literals.
                if (!String.IsNullOrEmpty(SelectedValuePM))
                {
                    string[] values = SelectedValuePM.Split(',');
                    if (values.Length > 0)
                    {
                        sql += " and (FALSE ";
                        foreach (var v in values)
                        {
                            sql += " OR \"process_in\"='" + v.Replace("'", "''") + "' ";
                        }
                        sql += " ) ";
                    }
                }

                if (!string.IsNullOrEmpty(RecipeName))
                {
                    // Case-insensitive substring match: both sides are lowered and the name is
                    // wrapped in percent signs, so percent or underscore typed in RecipeName act
                    // as LIKE wildcards.
                    sql += string.Format(" and lower(\"recipe_name\") like '%{0}%'", RecipeName.ToLower().Replace("'", "''"));
                }
                sql += " order by \"process_begin_time\" ASC;";

                // The query runs on the calling thread, but the rows become items later through
                // BeginInvoke, so Recipes can still be empty when this method returns.
                DataTable dbData = Singleton<QueryDataClient>.Instance.Service.QueryData(sql);

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (dbData == null || dbData.Rows.Count == 0)
                        return;

                    for (int i = 0; i < dbData.Rows.Count; i++)
                    {
                        RecipeItem recipe = new RecipeItem();
                        recipe.Recipe = dbData.Rows[i]["recipe_name"].ToString();
                        recipe.Guid = dbData.Rows[i]["guid"].ToString();
                        recipe.RecipeRunGuid = dbData.Rows[i]["wafer_data_guid"].ToString();
                        recipe.Chamber = dbData.Rows[i]["process_in"].ToString();
                        recipe.Status = dbData.Rows[i]["process_status"].ToString();
                        recipe.SlotID = dbData.Rows[i]["slot_id"].ToString();
                        recipe.LotID = dbData.Rows[i]["lot_id"].ToString();

                        // A DBNull time leaves that field unset; the yyyy-MM-dd HH:mm:ss.fff text
                        // is what SelectData and QueryData later read back with
                        // Convert.ToDateTime.
                        if (!dbData.Rows[i]["process_begin_time"].Equals(DBNull.Value))
                            recipe.StartTime = ((DateTime)dbData.Rows[i]["process_begin_time"]).ToString("yyyy-MM-dd HH:mm:ss.fff");
                        if (!dbData.Rows[i]["process_end_time"].Equals(DBNull.Value))
                            recipe.EndTime = ((DateTime)dbData.Rows[i]["process_end_time"]).ToString("yyyy-MM-dd HH:mm:ss.fff");

                        Recipes.Add(recipe);
                    }
                }));


            }
            catch (Exception err)
            {
                // Catches failures in building or running the query; exceptions thrown later
                // inside the dispatcher callback are not caught here.
                LOG.Write(err);
            }
        }

        /// <summary>
        /// Keeps SelectedRecipes in step with each item's Selected flag. Adding does not check for
        /// duplicates, while removal matches by Guid, so any instance carrying the same Guid is
        /// removed.
        /// </summary>
        public void CheckRecipe(RecipeItem recipe)
        {
            if (recipe.Selected)
            {
                SelectedRecipes.Add(recipe);
            }
            else
            {
                RecipeItem item = SelectedRecipes.FirstOrDefault(t => t.Guid == recipe.Guid);
                if (item != null)
                    SelectedRecipes.Remove(item);
            }
        }

        public void CheckAllRecipe()
        {
        }

        /// <summary>
        /// A null run clears the chart. Otherwise it picks module "A", or "B" when the PMA or PMB
        /// bias RF config is on, loads that module's data elements as chart columns, fetches the
        /// history data and then fills the chart with its info, data and annotations.
        /// </summary>
        public void UpdateData(RecipeItem dataLog)
        {
            if (dataLog == null)
            {
                ProcessChartData.ClearData();

                return;
            }

            List<string> keys = new List<string>();

            // Invoke blocks until the delegate finishes, so keys are filled before GetHistoryData
            // runs below.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                string module = "A";
                if (dataLog.Chamber == "PMA")
                {
                    var bias = Singleton<QueryDataClient>.Instance.Service.GetConfig("PMA.BiasRf.EnableBiasRF");
                    // The config value is cast straight to bool, so a null or non-bool value
                    // throws here; chambers other than PMA and PMB always keep module "A".
                    if (((bool)bias) == true)
                        module = "B";
                }
                else if (dataLog.Chamber == "PMB")
                {
                    var bias = Singleton<QueryDataClient>.Instance.Service.GetConfig("PMB.BiasRf.EnableBiasRF");
                    if (((bool)bias) == true)
                        module = "B";
                }

                Dictionary<string, Tuple<string, string, bool>> dataElements = GetDataElements("zh-CN", module, dataLog.Chamber);
                // The keys of the returned element map become the history query keys.
                keys = new List<string>(dataElements.Keys);
                ProcessChartData.UpdateColumns(dataElements);
            }));

            // Runs on the calling thread between the two dispatcher calls.
            ProcessData = Singleton<QueryDataClient>.Instance.Service.GetHistoryData(keys, dataLog.Guid, "Data");

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ProcessChartData.SetInfo(dataLog.Recipe);
                ProcessChartData.UpdateData(ProcessData);

                // QueryRecipe replaces the whole Annotations collection, so the recipe-end line
                // must be added after it or it would be lost.
                QueryRecipe(dataLog.Guid);

                DateTime endTime;
                // An empty or unparsable EndTime simply adds no end line.
                if (DateTime.TryParse(dataLog.EndTime, out endTime))
                {
                    ProcessChartData.Annotations.Add(VerLine(Brushes.Blue, endTime, Brushes.Blue, "Recipe End"));
                }
            }));
        }

        /// <summary>
        /// Builds a non-editable vertical line at x, stretched to the full chart height, with one
        /// label placed on the axis.
        /// </summary>
        public static VerticalLineAnnotation VerLine(Brush stroke, DateTime x, Brush color, string text)
        {
            AnnotationLabel label = new AnnotationLabel
            {
                LabelPlacement = LabelPlacement.Axis,
                FontSize = 12,
                RotationAngle = 0,
                Foreground = color,
                Text = text
            };
            return new VerticalLineAnnotation
            {
                Stroke = stroke,
                StrokeThickness = 1,
                X1 = x,
                IsEditable = false,
                VerticalAlignment = VerticalAlignment.Stretch,
                AnnotationLabels = new ObservableCollection<AnnotationLabel>
                {
                    label
                }
            };
        }

        /// <summary>
        /// Reads the run's recipe_step_data rows in step_number order and makes one vertical line
        /// per step at its start time, labelled step number then name. A null guid becomes an empty
        /// string literal in the query. The new collection replaces ProcessChartData.Annotations,
        /// which becomes empty when there are no rows.
        /// </summary>
        public void QueryRecipe(string recipeGuid)
        {
            AnnotationCollection annCollection = new AnnotationCollection();

            string sql = "SELECT * FROM \"recipe_step_data\" where \"process_data_guid\" = '" + recipeGuid?.Replace("'", "''") + "' order by step_number ASC;";
            DataTable dbData = Singleton<QueryDataClient>.Instance.Service.QueryData(sql);
            List<RecipeStep> dataList = new List<RecipeStep>();

            if (dbData != null && dbData.Rows.Count > 0)
            {
                for (int i = 0; i < dbData.Rows.Count; i++)
                {
                    RecipeStep step = new RecipeStep();


                    step.No = int.Parse(dbData.Rows[i]["step_number"].ToString());
                    step.Name = dbData.Rows[i]["step_name"].ToString();
                    // A DBNull begin or end time leaves that step field at its default value.
                    if (!dbData.Rows[i]["step_begin_time"].Equals(DBNull.Value))
                        step.StartTime = (DateTime)dbData.Rows[i]["step_begin_time"];

                    if (!dbData.Rows[i]["step_end_time"].Equals(DBNull.Value))
                        step.EndTime = (DateTime)dbData.Rows[i]["step_end_time"];

                    // Seconds between end and start, empty when the end is not after the start:
                    // 10:00:00 to 10:01:30 gives "90".
                    step.ActualTime = step.EndTime.CompareTo(step.StartTime) <= 0 ? "" : step.EndTime.Subtract(step.StartTime).TotalSeconds.ToString();
                    step.SettingTime = dbData.Rows[i]["step_time"].ToString();

                    annCollection.Add(VerLine(Brushes.Blue, step.StartTime, Brushes.Blue, $"{step.No}:{step.Name}"));
                }
            }
            ProcessChartData.Annotations = annCollection;
        }

        public void DeleteAll()
        {
            SelectedData.Clear();
        }

        public void Delete(ChartDataLine cp)
        {
            // Removes only when the line is present; a null or unknown line is ignored.
            if (cp != null && SelectedData.Contains(cp))
            {
                SelectedData.Remove(cp);
            }
        }

        /// <summary>
        /// Merges every series into one sheet keyed by timestamp: column 0 holds the time and each
        /// series gets a column in list order. Series A with points at t1 and t2 and series B at t2
        /// and t3 give rows t1 [a1, 0], t2 [a2, b2], t3 [0, b3], because a series with no point at
        /// a time keeps the array's zero. The code does not sort rows by time; they follow the
        /// dictionary's enumeration.
        /// </summary>
        public void ExportAll()
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = ".xlsx";
                saveFileDialog.Filter = "Excel数据表格文件(*.xlsx)|*.xlsx";
                saveFileDialog.FileName = string.Format("Export_{0:yyyyMMdd_HHmmss}", DateTime.Now);

                if (saveFileDialog.ShowDialog() == true)
                {
                    //save file
                    DataSet ds = new DataSet();
                    ds.Tables.Add(new DataTable(string.Format("Export_{0:yyyyMMdd_HHmmss}", DateTime.Now)));

                    ds.Tables[0].Columns.Add("Time");
                    ds.Tables[0].Columns[0].DataType = typeof(DateTime);

                    Dictionary<DateTime, double[]> mergTime = new Dictionary<DateTime, double[]>();
                    for(int i = 0; i < SelectedData.Count; i++)
                    {
                        // Each series is cast to ChartDataLine; anything else gives null here, and
                        // the resulting exception lands in the catch below.
                        var points = (SelectedData[i] as ChartDataLine).Points;
                        foreach (var item in points)
                        {
                            // The array is sized to the full series count, so every row has one
                            // slot per series.
                            if (!mergTime.ContainsKey(item.Item1))
                                mergTime[item.Item1] = new double[SelectedData.Count];

                            mergTime[item.Item1][i] = item.Item2;
                        }

                        var dataName = (SelectedData[i] as ChartDataLine).DataName;
                        // Repeated names get the 1-based series position appended: two series both
                        // named X become columns X and X (2).
                        ds.Tables[0].Columns.Add(ds.Tables[0].Columns.Contains(dataName) ? $"{dataName} ({i + 1})" : dataName);
                        // Index i+1 is the column just added, because Time occupies column 0.
                        ds.Tables[0].Columns[i+1].DataType = typeof(double);
                    }

                    foreach (var item in mergTime)
                    {
                        DataRow row = ds.Tables[0].NewRow();
                        row[0] = item.Key;
                        for(int i = 0; i < item.Value.Length; i++)
                        {
                            row[i+1] = item.Value[i];
                        }
                        ds.Tables[0].Rows.Add(row);
                    }

                    // The helper reports failure through its return value and message rather than
                    // by throwing.
                    if (!MECF.Framework.Common.Utilities.ExcelHelper.ExportToExcel(saveFileDialog.FileName, ds, out string message))
                    {
                        MessageBox.Show("Export failed, " + message, "Export", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    MessageBox.Show("Export succeed, file save as " + saveFileDialog.FileName, "Export", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception err)
            {
                LOG.Write(err);
                // Any exception during building or writing is logged and shown to the user.
                MessageBox.Show("Write failed," + err.Message, "export failed", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Writes one series as time and value columns in point order; the file name starts with
        /// the series' DataSource, which QueryData sets to the recipe name. A null line throws at
        /// the file name, and the catch reports it.
        /// </summary>
        public void Export(ChartDataLine cp)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = ".xlsx";
                saveFileDialog.Filter = "Excel数据表格文件(*.xlsx)|*.xlsx";
                saveFileDialog.FileName = string.Format("{0}_{1:yyyyMMdd_HHmmss}", cp.DataSource, DateTime.Now);

                if (saveFileDialog.ShowDialog() == true)
                {
                    //save file
                    DataSet ds = new DataSet();
                    ds.Tables.Add(new DataTable(cp.DataName));

                    ds.Tables[0].Columns.Add("Time");
                    ds.Tables[0].Columns[0].DataType = typeof(DateTime);
                    ds.Tables[0].Columns.Add(cp.DataName);
                    ds.Tables[0].Columns[1].DataType = typeof(double);

                    foreach (var item in cp.Points)
                    {
                        DataRow row = ds.Tables[0].NewRow();
                        row[0] = item.Item1;
                        row[1] = item.Item2;
                        ds.Tables[0].Rows.Add(row);
                    }

                    if ( ! MECF.Framework.Common.Utilities.ExcelHelper.ExportToExcel(saveFileDialog.FileName, ds, out string message))
                    {
                        MessageBox.Show("Export failed, " + message, "Export", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    MessageBox.Show("Export succeed, file save as " + saveFileDialog.FileName, "Export", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception err)
            {
                LOG.Write(err);
                MessageBox.Show("Write failed," + err.Message, "export failed", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Set when the view loads; both SearchRecipe overloads and Query read its pickers.
        /// </summary>
        private ProcessHistoryView view;

        /// <summary>
        /// Copies the constructor's default search window into the pickers so the first search uses
        /// it.
        /// </summary>
        protected override void OnViewLoaded(object _view)
        {
            base.OnViewLoaded(_view);
            view = (ProcessHistoryView)_view;
            view.wfTimeFrom.Value = StartDateTime;
            view.wfTimeTo.Value = EndDateTime;
        }

        /// <summary>
        /// Copies the WinForms ColorDialog's ARGB channels one by one into a WPF Color for the
        /// series stroke; a cancelled dialog leaves the stroke unchanged.
        /// </summary>
        public void SelectColor(ChartDataLine cp)
        {
            if (cp == null)
                return;

            System.Windows.Forms.ColorDialog MyDialog = new System.Windows.Forms.ColorDialog();

            if (MyDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                cp.Stroke = new System.Windows.Media.Color
                {
                    A = MyDialog.Color.A,
                    B = MyDialog.Color.B,
                    G = MyDialog.Color.G,
                    R = MyDialog.Color.R
                };
            }
        }

        /// <summary>
        /// Jumps to the run of a wafer record: anything that is not a WaferHistoryWafer is ignored.
        /// On the dispatcher it sets the from picker to the wafer's start, and the to picker to its
        /// end or, when the end is MinValue, to one hour after the start, then runs the private
        /// search.
        /// </summary>
        public void Query(object parameter)
        {
            WaferHistoryWafer waferHistoryRecipe = parameter as WaferHistoryWafer;
            if (waferHistoryRecipe == null)
                return;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (waferHistoryRecipe.StartTime != DateTime.MinValue)
                    view.wfTimeFrom.Value = waferHistoryRecipe.StartTime;

                if (waferHistoryRecipe.EndTime != DateTime.MinValue)
                    view.wfTimeTo.Value = waferHistoryRecipe.EndTime;
                else
                    view.wfTimeTo.Value = waferHistoryRecipe.StartTime.AddHours(1);

                SearchRecipe(waferHistoryRecipe);
            }));
        }

        /// <summary>
        /// Same query as the public SearchRecipe, but it adds at most one row: the first, in
        /// ascending begin-time order, whose begin time exactly equals the wafer's StartTime or
        /// whose SlotID equals the wafer's SlotID. The return inside the dispatcher callback ends
        /// the loop at that match.
        /// </summary>
        private void SearchRecipe(WaferHistoryWafer waferHistoryRecipe)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
            {
                return;
            }
            StartDateTime = view.wfTimeFrom.Value;
            EndDateTime = view.wfTimeTo.Value;

            Recipes.Clear();

            try
            {
                String sql = "SELECT * FROM \"process_data\" where \"process_begin_time\" >='" + StartDateTime.ToString("yyyy/MM/dd HH:mm:ss.fff")
                + "' and \"process_begin_time\" <='" + EndDateTime.ToString("yyyy/MM/dd HH:mm:ss.fff") + "' ";
                if (!String.IsNullOrEmpty(SelectedValuePM))
                {
                    string[] modules = SelectedValuePM.Split(',');
                    if (modules.Length > 0)
                    {
                        sql += " and (FALSE ";
                        foreach (var module in modules)
                        {
                            sql += " OR \"process_in\"='" + module.Replace("'", "''") + "' ";
                        }
                        sql += " ) ";
                    }
                }

                if (!string.IsNullOrEmpty(RecipeName))
                {
                    sql += string.Format(" and lower(\"recipe_name\") like '%{0}%'", RecipeName.ToLower().Replace("'", "''"));
                }
                sql += " order by \"process_begin_time\" ASC;";

                DataTable dbData = Singleton<QueryDataClient>.Instance.Service.QueryData(sql);

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (dbData == null || dbData.Rows.Count == 0)
                        return;

                    foreach (DataRow row in dbData.Rows)
                    {
                        RecipeItem found = new RecipeItem
                        {
                            Recipe = row["recipe_name"].ToString(),
                            Guid = row["guid"].ToString(),
                            RecipeRunGuid = row["wafer_data_guid"].ToString(),
                            Chamber = row["process_in"].ToString(),
                            Status = row["process_status"].ToString(),
                            SlotID = row["slot_id"].ToString(),
                            LotID = row["lot_id"].ToString()
                        };

                        // End time is filled before the begin-time test, because a match is added
                        // and the loop stops right away.
                        if (!row["process_end_time"].Equals(DBNull.Value))
                            found.EndTime = ((DateTime)row["process_end_time"]).ToString("yyyy-MM-dd HH:mm:ss.fff");

                        if (!row["process_begin_time"].Equals(DBNull.Value))
                        {
                            DateTime beginTime = (DateTime)row["process_begin_time"];
                            found.StartTime = beginTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                            // Requires exact DateTime equality, down to the tick, with the wafer
                            // record's start time.
                            if (beginTime == waferHistoryRecipe.StartTime)
                            {
                                Recipes.Add(found);
                                return;
                            }
                        }

                        // Falls back to a slot match, compared as strings, when the begin time
                        // does not match or is null.
                        if (found.SlotID == waferHistoryRecipe.SlotID)
                        {
                            Recipes.Add(found);
                            return;
                        }
                    }
                }));
            }
            catch (Exception err)
            {
                LOG.Write(err);
            }
        }
    }
}
