/*
 * Backs a wafer-history browser that reads lot, wafer, movement, recipe, step and FDC records from
 * the data service with SQL and exposes them as bindable collections plus a lazily expanded tree.
 * QueryLots builds the tree's root from a date range and keyword read off the view. Expanding a
 * node calls LoadSubItem, and selecting one calls SelectionChanged. Both dispatch on the item's
 * Type to the Query* methods, which also refill the shared Wafers, Recipes, Movements and Recipe
 * properties as a side effect. OnViewLoaded must run before QueryLots because the view reference
 * is set there. OnActivate polls gas-name configuration that QueryRecipe later uses to relabel FDC
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Torrozo.Core.Util;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.DataCenter;
using OpenSEMI.ClientBase;
using OpenSEMI.ClientBase.Command;
using VirgoUI.Client.Models.DataLog.WaferHistory;

namespace VirgoUI.Client.Models.DataLog.WaferHistory
{
    public class WaferHistoryDBViewModel : BaseModel
    {
        /// <summary>
        /// Tree bound to the view; QueryLots clears it and adds a single "Lots" root each time it
        /// runs.
        /// </summary>
        private ObservableCollection<LazyTreeItem<WaferHistoryItem>> _historyData;
        private WaferHistoryItem _selectedItem;

        private ObservableCollection<WaferHistoryLot> _lots = new ObservableCollection<WaferHistoryLot>();
        private ObservableCollection<WaferHistoryWafer> _wafers = new ObservableCollection<WaferHistoryWafer>();
        private ObservableCollection<WaferHistoryMovement> _movements = new ObservableCollection<WaferHistoryMovement>();
        public ObservableCollection<WaferHistoryRecipe> _recipes = new ObservableCollection<WaferHistoryRecipe>();
        private WaferHistoryRecipe _recipe;
        private DateTime _searchBeginTime;
        private DateTime _searchEndTime;
        private string keyWord;
        private WaferHistoryDBView view;
        /// <summary>
        /// Values polled in OnActivate for the keys of _mapGasNameKey; QueryRecipe reads them to
        /// rename FDC parameters, and it stays empty until activation.
        /// </summary>
        private Dictionary<string, object> _mapGasNameValue = new Dictionary<string, object>();
        /// <summary>
        /// Maps each configuration key whose value is a gas name to the IO name that appears inside
        /// FDC parameter names for that MFC channel, covering channels 1 to 5 on both PMA and PMB.
        /// </summary>
        private readonly Dictionary<string, string> _mapGasNameKey = new Dictionary<string, string>
        {
            {"PMA.MfcGas1.GasName","PMA.IoMfc.MfcGas1"},
            {"PMA.MfcGas2.GasName","PMA.IoMfc.MfcGas2"},
            {"PMA.MfcGas3.GasName","PMA.IoMfc.MfcGas3"},
            {"PMA.MfcGas4.GasName","PMA.IoMfc.MfcGas4"},
            {"PMA.MfcGas5.GasName","PMA.IoMfc.MfcGas5"},

            {"PMB.MfcGas1.GasName","PMB.IoMfc.MfcGas1"},
            {"PMB.MfcGas2.GasName","PMB.IoMfc.MfcGas2"},
            {"PMB.MfcGas3.GasName","PMB.IoMfc.MfcGas3"},
            {"PMB.MfcGas4.GasName","PMB.IoMfc.MfcGas4"},
            {"PMB.MfcGas5.GasName","PMB.IoMfc.MfcGas5"},
        };

        /// <summary>
        /// Wires the three commands to their handlers and starts with an empty tree and a one-day
        /// search window; no query runs until the view loads.
        /// </summary>
        public WaferHistoryDBViewModel()
        {
            SelectionChangedCommand = new BaseCommand<WaferHistoryItem>(SelectionChanged);
            QueryCommand = new BaseCommand<object>(QueryLots);
            ToChartCommand = new BaseCommand<object>(GoToChart);
            HistoryData = new ObservableCollection<LazyTreeItem<WaferHistoryItem>>();
            InitTime();
        }

        public ObservableCollection<LazyTreeItem<WaferHistoryItem>> HistoryData
        {
            get => _historyData;
            set
            {
                _historyData = value;
                NotifyOfPropertyChange("HistoryData");
            }
        }

        public WaferHistoryItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                NotifyOfPropertyChange("SelectedItem");
            }
        }
        public ObservableCollection<WaferHistoryLot> Lots { get => _lots; set { _lots = value; NotifyOfPropertyChange("Lots"); } }
        public ObservableCollection<WaferHistoryWafer> Wafers { get => _wafers; set { _wafers = value; NotifyOfPropertyChange("Wafers"); } }
        public ObservableCollection<WaferHistoryMovement> Movements { get => _movements; set { _movements = value; NotifyOfPropertyChange("Movements"); } }
        public WaferHistoryRecipe Recipe { get => _recipe; set { _recipe = value; NotifyOfPropertyChange("Recipe"); } }
        public ObservableCollection<WaferHistoryRecipe> Recipes { get => _recipes; set { _recipes = value; NotifyOfPropertyChange("Recipes"); } }

        public DateTime SearchBeginTime { get => _searchBeginTime; set { _searchBeginTime = value; NotifyOfPropertyChange("SearchBeginTime"); } }
        public DateTime SearchEndTime { get => _searchEndTime; set { _searchEndTime = value; NotifyOfPropertyChange("SearchEndTime"); } }
        public string KeyWord { get => keyWord; set { keyWord = value; NotifyOfPropertyChange("KeyWord"); } }
        public ICommand SelectionChangedCommand { get; set; }
        public ICommand QueryCommand { get; set; }
        public ICommand ToChartCommand { get; set; }

        /// <summary>
        /// Sets the default window to the whole current local day, from midnight to the next
        /// midnight.
        /// </summary>
        private void InitTime()
        {
            SearchBeginTime = DateTime.Now.Date;
            SearchEndTime = DateTime.Now.Date.AddDays(1).Date;
        }
        /// <summary>
        /// The command argument is ignored; the range comes from the view's two time pickers, so
        /// the view must already be loaded.
        /// </summary>
        private void QueryLots(object e)
        {
            SearchBeginTime = view.wfTimeFrom.Value;
            SearchEndTime = view.wfTimeTo.Value;
            // Equal begin and end times are accepted; only a reversed range is rejected, and that
            // happens before any query or tree change.
            if (SearchBeginTime > SearchEndTime)
            {
                System.Windows.Forms.MessageBox.Show("Time range invalid, start time should be early than end time");
                return;
            }
            // Lots is replaced with a new collection rather than refilled, so bindings get a
            // single property-change notification.
            Lots = new ObservableCollection<WaferHistoryLot>(QueryLot(SearchBeginTime, SearchEndTime, KeyWord));
            HistoryData.Clear();
            WaferHistoryItem item = new WaferHistoryItem { Name = "Lots" };
            // Every child is a lazy node whose loader is LoadSubItem, so wafer queries run only
            // when a lot is expanded.
            LazyTreeItem<WaferHistoryItem> root = new LazyTreeItem<WaferHistoryItem>(item, x => LoadSubItem(x));
            root.SubItems = new ObservableCollection<LazyTreeItem<WaferHistoryItem>>(Lots.Select(x => new LazyTreeItem<WaferHistoryItem>(new WaferHistoryItem
            {
                ID = x.ID,
                Name = x.Name,
                StartTime = x.StartTime,
                EndTime = x.EndTime,
                Type = WaferHistoryItemType.Lot
            }, c => LoadSubItem(c))));

            root.IsExpanded = true;
            HistoryData.Add(root);
            // Selects the root item, which has only a Name, so the wafer, recipe and movement
            // lists keep their previous contents.
            SelectedItem = item;
        }

        /// <summary>
        /// Dispatches on the runtime type of the argument: lots expand their tree node, wafers open
        /// the process-history page, and a recipe name or start time is looked up in _recipes to
        /// open that page for its time span.
        /// </summary>
        private void GoToChart(object o)
        {
            WaferHistoryItem whItem = o as WaferHistoryItem;
            // The lot branch uses whItem, cast from the same argument, so it depends on o also
            // being usable as a WaferHistoryItem.
            WaferHistoryLot lot = o as WaferHistoryLot;
            if (lot != null)
            {
                whItem.Type = WaferHistoryItemType.Lot;
                // Running SelectionChanged first loads the lot's wafers; the search below then
                // expands the matching child node of a root by display name.
                SelectionChanged(whItem);
                WaferHistoryItem whfItem = null;
                foreach (LazyTreeItem<WaferHistoryItem> w in HistoryData)
                {
                    foreach (LazyTreeItem<WaferHistoryItem> s in w.SubItems)
                    {
                        WaferHistoryItem t = s.Data;
                        if (t != null && t.Name != null && t.Name == whItem.Name)
                        {
                            whfItem = t;
                            s.IsExpanded = true;
                            break;
                        }
                    }
                    if (whfItem != null) break;
                }
            }
            else
            {
                WaferHistoryWafer whw = o as WaferHistoryWafer;
                if (whw != null)
                {
                    whItem.Type = WaferHistoryItemType.Wafer;
                    BaseApp.Instance.SwitchPage("DataLog", "ProcessHistory", whw);
                }
                else if (o is WaferHistoryRecipe)
                {
                    whItem.Type = WaferHistoryItemType.Recipe;
                }
                else
                {
                    String name = o as String;
                    if (name != null)
                    {
                        // Only the first recipe with this name in the current Recipes list is
                        // used, so with duplicate names the earliest loaded one is chosen.
                        WaferHistoryRecipe whr = _recipes.FirstOrDefault(t => t.Recipe == name);
                        if (whr == null)
                            return;
                        // A fresh wafer object carries only the recipe's start and end times,
                        // which is all the process-history page receives here.
                        WaferHistoryWafer recipeWafer = new WaferHistoryWafer();
                        recipeWafer.StartTime = whr.StartTime;
                        recipeWafer.EndTime = whr.EndTime;
                        BaseApp.Instance.SwitchPage("DataLog", "ProcessHistory", recipeWafer);
                    }
                    else
                    {
                        DateTime? startTime = null;
                        if (o is DateTime)
                        {
                            startTime = (DateTime)o;
                            // Matches on an exact start time, including milliseconds; a DateTime
                            // that is not in Recipes makes the method return without switching
                            // pages.
                            WaferHistoryRecipe whr = _recipes.FirstOrDefault(t => t.StartTime.CompareTo(startTime) == 0);
                            if (whr == null)
                                return;
                            WaferHistoryWafer recipeWafer = new WaferHistoryWafer();
                            recipeWafer.StartTime = whr.StartTime;
                            recipeWafer.EndTime = whr.EndTime;
                            BaseApp.Instance.SwitchPage("DataLog", "ProcessHistory", recipeWafer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns lots whose start_time falls in [from, to], inclusive, ordered by start time; the
        /// list is empty when the query returns null or no rows.
        /// </summary>
        public List<WaferHistoryLot> QueryLot(DateTime from, DateTime to, string key)
        {
            var whLots = new List<WaferHistoryLot>();
            string sql = $"SELECT * FROM \"lot_data\" where \"start_time\" >= '{from:yyyy/MM/dd HH:mm:ss.fff}' and \"start_time\" <= '{to:yyyy/MM/dd HH:mm:ss.fff}' ";
            // The keyword is matched as a case-insensitive substring: both sides are lowercased,
            // and single quotes are doubled so they stay inside the SQL literal.
            if (!string.IsNullOrWhiteSpace(key))
                sql += " and lower(\"name\") like '%" + key.ToLower().Replace("'", "''") + "%'";
            // No space is added before "order by", so this relies on the trailing space of the
            // preceding SQL text.
            sql += "order by \"start_time\" ASC;";

            DataTable dtLotData = QueryDataClient.Instance.Service.QueryData(sql);
            if (dtLotData != null && dtLotData.Rows.Count > 0)
            {
                for (int i = 0; i < dtLotData.Rows.Count; i++)
                {
                    WaferHistoryLot whItem = new WaferHistoryLot();
                    string lotID = dtLotData.Rows[i]["name"].ToString();
                    string time = "";
                    // Unboxing requires total_wafer_count to come back as exactly an int; another
                    // numeric type would throw here.
                    whItem.WaferCount = (int)dtLotData.Rows[i]["total_wafer_count"];
                    whItem.ID = dtLotData.Rows[i]["guid"].ToString();
                    if (!dtLotData.Rows[i]["start_time"].Equals(DBNull.Value))
                    {
                        whItem.StartTime = (DateTime)dtLotData.Rows[i]["start_time"];
                        time = whItem.StartTime.ToString("yyyy-MM-dd HH:mm:ss");
                    }

                    if (!dtLotData.Rows[i]["end_time"].Equals(DBNull.Value))
                    {
                        whItem.EndTime = (DateTime)dtLotData.Rows[i]["end_time"];
                    }
                    whItem.InputPort = dtLotData.Rows[i]["input_port"].ToString();
                    // Display name is the lot name, a dash, then the start time as yyyy-MM-dd
                    // HH:mm:ss; with a null start_time the name ends in a bare dash.
                    whItem.Name = $"{lotID}-{time}";
                    whItem.LotID = lotID ?? "";

                    whLots.Add(whItem);
                }
            }
            return whLots;
        }
        /// <summary>
        /// Loads the wafers of one lot by its guid and also refills Wafers. For each wafer it
        /// derives a visit window from its move history.
        /// </summary>
        public List<WaferHistoryWafer> QueryLotWafer(WaferHistoryItem whItem)
        {
            var list = new List<WaferHistoryWafer>();
            // The LEFT JOIN to process_data can return one row per process record, so a single
            // wafer guid may appear on several rows.
            string sql = $"SELECT wafer_data.*,lot_wafer_data.*,process_data.process_status as status FROM wafer_data " +
                $"LEFT JOIN lot_wafer_data ON lot_wafer_data.wafer_data_guid = wafer_data.guid " +
                $"LEFT JOIN process_data ON process_data.wafer_data_guid = wafer_data.guid " +
                $"where lot_wafer_data.lot_data_guid = '{whItem.ID}' order by wafer_data.create_time ASC";


            Wafers.Clear();
            DataTable dtLotData = QueryDataClient.Instance.Service.QueryData(sql);
            // Per wafer guid, this holds the move-history row where the next visit starts, so
            // repeated rows for the same wafer take successive visits.
            Dictionary<string, int> ids = new Dictionary<string, int>();
            // Names already added; a later row with the same station-slot-wafer name is dropped
            // from the result, though its row offset still advances.
            List<string> lstName = new List<string>();
            if (dtLotData != null && dtLotData.Rows.Count > 0)
            {
                for (int i = 0; i < dtLotData.Rows.Count; i++)
                {
                    WaferHistoryWafer w = new WaferHistoryWafer();
                    w.ID = dtLotData.Rows[i]["guid"].ToString();
                    if (!ids.ContainsKey(w.ID))
                    {
                        ids.Add(w.ID, 0);
                    }
                    string createSation = dtLotData.Rows[i]["create_station"].ToString();
                    string createSlot = dtLotData.Rows[i]["create_slot"].ToString();
                    w.LotID = dtLotData.Rows[i]["lot_id"].ToString();
                    w.SlotID = dtLotData.Rows[i]["create_slot"].ToString();
                    string waferID = dtLotData.Rows[i]["wafer_id"].ToString();
                    w.Sequence = dtLotData.Rows[i]["sequence_name"].ToString();
                    w.Status = dtLotData.Rows[i]["status"].ToString();

                    // Move history is limited to the lot's time span and to the first 1000
                    // arrivals in time order.
                    sql = $"SELECT * FROM \"wafer_move_history\" where \"wafer_data_guid\" = '{w.ID}' and " +
                        $" \"arrive_time\" >= '{whItem.StartTime:yyyy/MM/dd HH:mm:ss.fff}' and \"arrive_time\" <= '{whItem.EndTime:yyyy/MM/dd HH:mm:ss.fff}' order by \"arrive_time\" ASC limit 1000;";

                    DataTable dtWafer = QueryDataClient.Instance.Service.QueryData(sql);
                    // A window is taken from move history only with at least two moves and an
                    // offset still inside the table; otherwise the wafer's create and delete times
                    // are used.
                    if (dtWafer != null && dtWafer.Rows.Count >= 2 && dtWafer.Rows.Count > ids[w.ID])
                    {

                        // The start is the arrival at the current offset, and the end is the first
                        // arrival at a station beginning with "LP" from that offset on. Example:
                        // moves LP1, PMA, LP1. The first row gives start = end = row 0 and offset
                        // 1. A second row for the same guid gives start row 1, end row 2 and
                        // offset 3.
                        w.StartTime = (DateTime)dtWafer.Rows[ids[w.ID]]["arrive_time"];
                        for (int rl = ids[w.ID]; rl < dtWafer.Rows.Count; rl++)
                        {
                            string locationID = dtWafer.Rows[rl]["station"].ToString();
                            if (locationID.StartsWith("LP"))
                            {
                                w.EndTime = (DateTime)dtWafer.Rows[rl]["arrive_time"];
                                // Advancing past the load-port row makes the next row for this
                                // wafer begin its window after it; if no LP row is found, EndTime
                                // stays unset and the offset does not move.
                                ids[w.ID] = rl + 1;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (!dtLotData.Rows[i]["create_time"].Equals(DBNull.Value))
                        {
                            w.StartTime = (DateTime)dtLotData.Rows[i]["create_time"];
                        }
                        if (!dtLotData.Rows[i]["delete_time"].Equals(DBNull.Value))
                            w.EndTime = (DateTime)dtLotData.Rows[i]["delete_time"];
                    }
                    w.Name = createSation + " - " + createSlot + " - " + waferID;
                    w.Type = WaferHistoryItemType.Wafer;
                    if (!lstName.Contains(w.Name))
                    {
                        Wafers.Add(w);
                        list.Add(w);
                        lstName.Add(w.Name);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Lists process records for one wafer whose begin time lies inside the wafer's window, in
        /// time order, and refills Recipes with the same objects.
        /// </summary>
        public List<WaferHistoryRecipe> QueryWaferRecipe(WaferHistoryItem whItem)
        {
            var list = new List<WaferHistoryRecipe>();
            // No space is put between the closing quote and "and"; the SQL relies on the quote
            // ending the token.
            string sql = $"SELECT * FROM \"process_data\" where \"wafer_data_guid\" = '{whItem.ID}'" +
                $"and  \"process_begin_time\" >= '{whItem.StartTime:yyyy/MM/dd HH:mm:ss.fff}' and \"process_begin_time\" <= '{whItem.EndTime:yyyy/MM/dd HH:mm:ss.fff}' " +
                $"order by \"process_begin_time\" ASC;";

            Recipes.Clear();
            DataTable dtLotData = QueryDataClient.Instance.Service.QueryData(sql);
            if (dtLotData != null && dtLotData.Rows.Count > 0)
            {
                for (int i = 0; i < dtLotData.Rows.Count; i++)
                {
                    WaferHistoryRecipe w = new WaferHistoryRecipe();
                    w.ID = dtLotData.Rows[i]["guid"].ToString();
                    string recipeName = dtLotData.Rows[i]["recipe_name"].ToString();
                    if (!dtLotData.Rows[i]["process_begin_time"].Equals(DBNull.Value))
                        w.StartTime = (DateTime)dtLotData.Rows[i]["process_begin_time"];
                    // process_end_time and recipe_setting_time are read only if the result has
                    // such a column, so tables without them still load.
                    if (dtLotData.Rows[i].Table.Columns.Contains("process_end_time") && !dtLotData.Rows[i]["process_end_time"].Equals(DBNull.Value))
                        w.EndTime = (DateTime)dtLotData.Rows[i]["process_end_time"];
                    if (dtLotData.Rows[i].Table.Columns.Contains("recipe_setting_time") && !dtLotData.Rows[i]["recipe_setting_time"].Equals(DBNull.Value))
                        w.SettingTime = dtLotData.Rows[i]["recipe_setting_time"].ToString();
                    // Duration is read after both times are set, so ActualTime reflects the times
                    // assigned just above.
                    w.ActualTime = w.Duration;
                    w.Recipe = recipeName;
                    w.Chamber = dtLotData.Rows[i]["process_in"].ToString();
                    w.Name = recipeName;
                    w.Type = WaferHistoryItemType.Recipe;

                    Recipes.Add(w);
                    list.Add(w);
                }
            }
            return list;
        }

        /// <summary>
        /// Turns the time-ordered move list into hops between consecutive rows, so N arrivals give
        /// N-1 movements and a single arrival gives none.
        /// </summary>
        public List<WaferHistoryMovement> QueryWaferMovement(WaferHistoryItem whItem)
        {
            var list = new List<WaferHistoryMovement>();
            string sql = $"SELECT * FROM \"wafer_move_history\" where \"wafer_data_guid\" = '{whItem.ID}'" +
                $"and  \"arrive_time\" >= '{whItem.StartTime:yyyy/MM/dd HH:mm:ss.fff}' and \"arrive_time\" <= '{whItem.EndTime:yyyy/MM/dd HH:mm:ss.fff}' " +
                $"order by \"arrive_time\" ASC limit 1000;";

            Movements.Clear();
            DataTable dtLotData = QueryDataClient.Instance.Service.QueryData(sql);
            if (dtLotData != null && dtLotData.Rows.Count > 0)
            {
                for (int i = 0; i < dtLotData.Rows.Count - 1; i++)
                {
                    WaferHistoryMovement w = new WaferHistoryMovement();
                    w.Source = $"station : {dtLotData.Rows[i]["station"]} slot : {dtLotData.Rows[i]["slot"]}";
                    w.Destination = $"station : {dtLotData.Rows[i + 1]["station"]} slot : {dtLotData.Rows[i + 1]["slot"]}";
                    // The hop time is the arrival at the source row, formatted by the value's own
                    // ToString.
                    w.InTime = dtLotData.Rows[i]["arrive_time"].ToString();
                    list.Add(w);
                    Movements.Add(w);
                }
            }
            return list;
        }

        /// <summary>
        /// Loads one process record by its guid, then its steps and FDC statistics within the
        /// item's window, and stores the combined result in Recipe.
        /// </summary>
        public WaferHistoryRecipe QueryRecipe(WaferHistoryItem whItem)
        {
            var waferRecipe = new WaferHistoryRecipe();
            string sql = $"SELECT * FROM \"process_data\" where \"guid\" = '{whItem.ID}'" +
                $"and  \"process_begin_time\" >= '{whItem.StartTime:yyyy/MM/dd HH:mm:ss.fff}' and \"process_begin_time\" <= '{whItem.EndTime:yyyy/MM/dd HH:mm:ss.fff}';";

            DataTable dtLotData = QueryDataClient.Instance.Service.QueryData(sql);

            // If several rows match, the last one wins; if none do, an empty recipe is still
            // returned with the step and FDC lists attached.
            if (dtLotData != null && dtLotData.Rows.Count > 0)
            {
                for (int i = 0; i < dtLotData.Rows.Count; i++)
                {
                    WaferHistoryRecipe w = new WaferHistoryRecipe();
                    w.ID = dtLotData.Rows[i]["guid"].ToString();
                    string recipeName = dtLotData.Rows[i]["recipe_name"].ToString();
                    if (!dtLotData.Rows[i]["process_begin_time"].Equals(DBNull.Value))
                        w.StartTime = (DateTime)dtLotData.Rows[i]["process_begin_time"];
                    if (!dtLotData.Rows[i]["process_end_time"].Equals(DBNull.Value))
                        w.EndTime = (DateTime)dtLotData.Rows[i]["process_end_time"];
                    if (dtLotData.Rows[i].Table.Columns.Contains("recipe_setting_time") && !dtLotData.Rows[i]["recipe_setting_time"].Equals(DBNull.Value))
                        w.SettingTime = dtLotData.Rows[i]["recipe_setting_time"].ToString();
                    w.ActualTime = w.Duration;
                    w.Recipe = recipeName;
                    w.Chamber = dtLotData.Rows[i]["process_in"].ToString();
                    w.Name = recipeName;
                    w.Type = WaferHistoryItemType.Recipe;

                    waferRecipe = w;
                }
            }

            // Steps are keyed by the same guid as the process record and ordered by step number.
            sql = $"SELECT * FROM \"recipe_step_data\" where \"process_data_guid\" = '{whItem.ID}' and " +
                $" \"step_begin_time\" >= '{whItem.StartTime:yyyy/MM/dd HH:mm:ss.fff}' and \"step_begin_time\" <= '{whItem.EndTime:yyyy/MM/dd HH:mm:ss.fff}' " +
                $"order by step_number ASC;";

            dtLotData = QueryDataClient.Instance.Service.QueryData(sql);
            var steps = new List<RecipeStep>();
            if (dtLotData != null && dtLotData.Rows.Count > 0)
            {
                for (int i = 0; i < dtLotData.Rows.Count; i++)
                {
                    var rs = new RecipeStep();
                    // step_number is parsed from its text form, so any numeric column type works,
                    // but a null value would fail to parse.
                    rs.No = int.Parse(dtLotData.Rows[i]["step_number"].ToString());
                    rs.Name = dtLotData.Rows[i]["step_name"].ToString();
                    if (!dtLotData.Rows[i]["step_begin_time"].Equals(DBNull.Value))
                        rs.StartTime = (DateTime)dtLotData.Rows[i]["step_begin_time"];
                    if (!dtLotData.Rows[i]["step_end_time"].Equals(DBNull.Value))
                        rs.EndTime = (DateTime)dtLotData.Rows[i]["step_end_time"];
                    // Actual time is the span in seconds as text, for example begin 10:00:00 and
                    // end 10:00:30 give "30". It is empty when the end is not after the begin,
                    // which includes a missing end left at its default.
                    rs.ActualTime = rs.EndTime.CompareTo(rs.StartTime) <= 0 ? "" : (rs.EndTime.Subtract(rs.StartTime).TotalSeconds.ToString());
                    rs.SettingTime = dtLotData.Rows[i]["step_time"].ToString();

                    steps.Add(rs);
                }
            }

            sql = $"SELECT * FROM \"step_fdc_data\" where \"process_data_guid\" = '{whItem.ID}' and " +
                $" \"create_time\" >= '{whItem.StartTime:yyyy/MM/dd HH:mm:ss.fff}' and \"create_time\" <= '{whItem.EndTime:yyyy/MM/dd HH:mm:ss.fff}'" +
                $"order by step_number ASC;";

            dtLotData = QueryDataClient.Instance.Service.QueryData(sql);
            var fdcDatas = new List<RecipeStepFdcData>();
            if (dtLotData != null && dtLotData.Rows.Count > 0)
            {
                for (int i = 0; i < dtLotData.Rows.Count; i++)
                {
                    var fdc = new RecipeStepFdcData();
                    fdc.StepNumber = int.Parse(dtLotData.Rows[i]["step_number"].ToString());
                    fdc.Name = dtLotData.Rows[i]["parameter_name"].ToString();
                    // Replaces each IO name inside a parameter name with the gas name polled for
                    // its key. For example, a name containing PMB.IoMfc.MfcGas2 gets the value
                    // polled for PMB.MfcGas2.GasName; names with no polled value are left
                    // unchanged.
                    foreach (var kv in _mapGasNameKey)
                    {
                        if (fdc.Name.Contains(kv.Value) && _mapGasNameValue.ContainsKey(kv.Key))
                            fdc.Name = fdc.Name.Replace(kv.Value, (string)_mapGasNameValue[kv.Key]);
                    }
                    if (!dtLotData.Rows[i]["sample_count"].Equals(DBNull.Value))
                        fdc.SampleCount = (int)dtLotData.Rows[i]["sample_count"];
                    if (!dtLotData.Rows[i]["setpoint"].Equals(DBNull.Value))
                        fdc.SetPoint = (float)dtLotData.Rows[i]["setpoint"];
                    if (!dtLotData.Rows[i]["min_value"].Equals(DBNull.Value))
                        fdc.MinValue = (float)dtLotData.Rows[i]["min_value"];
                    if (!dtLotData.Rows[i]["max_value"].Equals(DBNull.Value))
                        fdc.MaxValue = (float)dtLotData.Rows[i]["max_value"];
                    if (!dtLotData.Rows[i]["std_value"].Equals(DBNull.Value))
                        fdc.StdValue = (float)dtLotData.Rows[i]["std_value"];
                    if (!dtLotData.Rows[i]["mean_value"].Equals(DBNull.Value))
                        fdc.MeanValue = (float)dtLotData.Rows[i]["mean_value"];

                    fdcDatas.Add(fdc);
                }
            }
            // Steps and FDC rows are attached even if the process query found nothing, and
            // assigning Recipe notifies the view.
            waferRecipe.Steps = steps;
            waferRecipe.Fdcs = fdcDatas;
            Recipe = waferRecipe;
            return waferRecipe;
        }


        /// <summary>
        /// Refreshes the detail lists for the chosen node: a lot refreshes Wafers, a wafer
        /// refreshes Recipes and Movements, and a recipe refreshes Recipe. SelectedItem is updated
        /// in every case.
        /// </summary>
        private void SelectionChanged(WaferHistoryItem item)
        {
            switch (item.Type)
            {
                case WaferHistoryItemType.Lot:
                    QueryLotWafer(item);
                    break;
                case WaferHistoryItemType.Wafer:
                    QueryWaferRecipe(item);
                    QueryWaferMovement(item);
                    break;
                case WaferHistoryItemType.Recipe:
                    QueryRecipe(item);
                    break;
            }
            SelectedItem = item;
        }



        /// <summary>
        /// Loader given to each lazy tree node: lots yield wafer nodes and wafers yield recipe
        /// nodes, each sorted by start time and each wired to this method again. Every other type
        /// yields an empty list, so recipe nodes are leaves.
        /// </summary>
        protected List<LazyTreeItem<WaferHistoryItem>> LoadSubItem(WaferHistoryItem item)
        {
            switch (item.Type)
            {
                case WaferHistoryItemType.Lot:
                    // QueryLotWafer also replaces the Wafers list, so expanding a lot changes the
                    // flat wafer view as well.
                    var wafers = QueryLotWafer(item);
                    return wafers.Select(x => new LazyTreeItem<WaferHistoryItem>(x, y => LoadSubItem(y))).OrderBy(s => s.Data.StartTime).ToList();
                case WaferHistoryItemType.Wafer:
                    var recipes = QueryWaferRecipe(item);
                    return recipes.Select(x => new LazyTreeItem<WaferHistoryItem>(x, y => LoadSubItem(y))).OrderBy(s => s.Data.StartTime).ToList();
                default:
                    break;
            }
            return new List<LazyTreeItem<WaferHistoryItem>>();
        }

        /// <summary>
        /// Stores the view, pushes the default window into its time pickers, then runs the first
        /// query; this order matters because QueryLots reads the pickers back.
        /// </summary>
        protected override void OnViewLoaded(object _view)
        {
            base.OnViewLoaded(_view);
            view = _view as WaferHistoryDBView;
            view.wfTimeFrom.Value = SearchBeginTime;
            view.wfTimeTo.Value = SearchEndTime;
            QueryLots(new object());
            // Passes on the root selected by QueryLots so the detail panes start in step with the
            // tree.
            SelectionChanged(SelectedItem);
        }

        /// <summary>
        /// Refreshes gas names on every activation, so FDC names reflect configuration at the time
        /// of the last activation.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            _mapGasNameValue = QueryDataClient.Instance.Service.PollConfig(_mapGasNameKey.Keys);
        }
    }
}
