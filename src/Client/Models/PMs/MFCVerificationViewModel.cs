/*
 * Reads the mfc_verification_data table for the page's chamber and shapes the rows for the view.
 * When the page is activated, each of five MFCs loads its distinct set points and selects one, and
 * each selection runs a second query for that set point's results. QueryHistory groups rows into
 * runs between two times, and SelectHistory then draws the selected run as two chart lines. Every
 * query goes through Query, which binds the chamber name as @p0, so each SQL here numbers its own
 * parameters from @p1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Media;
using Caliburn.Micro;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.DataCenter;
using SciChart.Charting.Visuals.RenderableSeries;
using VirgoUI.Client.Models.Sys;

namespace VirgoUI.Client.Models.PMs
{
    /// <summary>
    /// The MFC verification results of a chamber: for each MFC the set points it was verified at
    /// and the results at the chosen one, and the verification runs between two times, of which
    /// the chosen one is drawn.
    /// </summary>
    public class MFCVerificationViewModel : ModuleUiViewModelBase
    {
        /// <summary>
        /// Selects every column for the chamber and ends on an open AND, so each use appends one
        /// condition, such as the MFC and set point or the run's guid.
        /// </summary>
        private const string Rows = "SELECT * FROM \"mfc_verification_data\" WHERE \"module\" = @p0 AND ";

        /// <summary>
        /// One MFC's set points and the results at the chosen one, newest first.
        /// </summary>
        public class MfcVerification : PropertyChangedBase
        {
            /// <summary>
            /// The owning page, whose Query adds the chamber name to this MFC's queries.
            /// </summary>
            private readonly MFCVerificationViewModel _page;
            private float? _selectedSetpoint;

            public MfcVerification(MFCVerificationViewModel page, string name)
            {
                _page = page;
                Name = name;
                Setpoints = new List<float>();
                Results = new List<MFCVerificationDataListItem>();
            }

            public string Name { get; private set; }
            public List<float> Setpoints { get; private set; }
            public List<MFCVerificationDataListItem> Results { get; private set; }

            public float? SelectedSetpoint
            {
                get { return _selectedSetpoint; }
                set
                {
                    _selectedSetpoint = value;
                    // Each set queries the results again, even when the value has not changed, and
                    // null empties them. The MFC name and set point bind as @p1 and @p2.
                    Results = value == null ? new List<MFCVerificationDataListItem>()
                        : ToItems(_page.Query(Rows + "\"mfc_name\" = @p1 AND \"setpoint\" = @p2 ORDER BY \"create_time\" DESC", Name, value.Value));
                    NotifyOfPropertyChange("SelectedSetpoint");
                    NotifyOfPropertyChange("Results");
                }
            }

            public void Load()
            {
                Setpoints = _page.Query("SELECT DISTINCT \"setpoint\" FROM \"mfc_verification_data\" WHERE \"module\" = @p0 AND \"mfc_name\" = @p1 ORDER BY \"setpoint\"", Name)
                    .Rows.Cast<DataRow>().Select(r => (float)r[0]).ToList();
                NotifyOfPropertyChange("Setpoints");
                // Keeps the earlier choice when the new list still holds it. Otherwise it takes
                // the first, smallest set point, or null for an MFC with no rows. Setting it also
                // loads the results.
                SelectedSetpoint = Setpoints.Contains(_selectedSetpoint ?? float.NaN) ? _selectedSetpoint : Setpoints.Cast<float?>().FirstOrDefault();
            }
        }

        /// <summary>
        /// One verification run of an MFC.
        /// </summary>
        public class VerificationRun
        {
            public string Guid { get; set; }
            public string Mfc { get; set; }
            public DateTime Time { get; set; }
            public bool Result { get; set; }
        }

        public MFCVerificationViewModel()
        {
            DisplayName = "MFC Verification";
            // Five MFCs named MFC1 to MFC5, whose data is read only when the page is activated.
            Mfcs = Enumerable.Range(1, 5).Select(i => new MfcVerification(this, "MFC" + i)).ToList();
            History = new List<VerificationRun>();
            HistorySeries = new ObservableCollection<IRenderableSeries>();
        }

        public List<MfcVerification> Mfcs { get; private set; }

        public List<VerificationRun> History { get; private set; }

        /// <summary>
        /// Changing this does not redraw the chart; SelectHistory must be called.
        /// </summary>
        public VerificationRun SelectedVerificationData { get; set; }

        public ObservableCollection<IRenderableSeries> HistorySeries { get; private set; }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Each activation runs one set point query per MFC, plus one results query for each
            // MFC where a set point ends up chosen.
            Mfcs.ForEach(m => m.Load());
        }

        public void QueryHistory()
        {
            var view = (MFCVerificationView)GetView();
            QueryHistory(view.wfTimeFrom.Value, view.wfTimeTo.Value);
        }

        public void QueryHistory(DateTime from, DateTime to)
        {
            // Returns one row per run and MFC. The run's time is its earliest create_time, and
            // bool_and makes a run pass only when all its rows passed. Both time bounds are
            // inclusive, and the newest run comes first.
            History = Query("SELECT \"verification_guid\", \"mfc_name\", min(\"create_time\") AS \"time\", bool_and(\"result\") AS \"result\" FROM \"mfc_verification_data\" " +
                "WHERE \"module\" = @p0 AND \"create_time\" >= @p1 AND \"create_time\" <= @p2 GROUP BY \"verification_guid\", \"mfc_name\" ORDER BY \"time\" DESC", from, to)
                .Rows.Cast<DataRow>().Select(r => new VerificationRun { Guid = (string)r[0], Mfc = (string)r[1], Time = (DateTime)r[2], Result = (bool)r[3] }).ToList();
            NotifyOfPropertyChange("History");
        }

        /// <summary>
        /// Draws the chosen run: the measured flow and the set point at each set point.
        /// </summary>
        public void SelectHistory()
        {
            if (SelectedVerificationData == null) return;
            // Rows come in rising set point order, so both lines run left to right.
            var items = ToItems(Query(Rows + "\"verification_guid\" = @p1 ORDER BY \"setpoint\"", SelectedVerificationData.Guid));
            var measured = new ChartDataLine(SelectedVerificationData.Mfc, SelectedVerificationData.Mfc + " Flow/SetPoint", Colors.Red);
            var expected = new ChartDataLine(SelectedVerificationData.Mfc, SelectedVerificationData.Mfc + " SetPoint/SetPoint", Colors.Blue);
            foreach (var item in items)
            {
                measured.Append(item.Setpoint, item.CalculateValue);
                // The blue line has y equal to x. A run measuring 98 at set point 100 puts the red
                // point at (100, 98) below the blue one at (100, 100).
                expected.Append(item.Setpoint, item.Setpoint);
            }
            // Clearing first leaves only the selected run on the chart; a run with no rows draws
            // two empty lines.
            HistorySeries.Clear();
            HistorySeries.Add(measured);
            HistorySeries.Add(expected);
        }

        private DataTable Query(string sql, params object[] values)
        {
            // The chamber name goes first, so Query(sql, "MFC1", 50f) sends SystemName, "MFC1" and
            // 50f as @p0, @p1 and @p2.
            return QueryDataClient.Instance.Service.QueryData(sql, new object[] { SystemName }.Concat(values).ToArray());
        }

        private static List<MFCVerificationDataListItem> ToItems(DataTable rows)
        {
            // Columns are read by name, and each cast needs the column to come back as a float or
            // a bool; a database null throws. A passing row shows the text True on LightGreen, a
            // failing one False on Red.
            return rows.Rows.Cast<DataRow>().Select(r => new MFCVerificationDataListItem
            {
                Setpoint = (float)r["setpoint"],
                CalculateValue = (float)r["calculate_value"],
                ElapseTime = (float)r["elapse_time"],
                Deviation = (float)r["deviation"],
                Result = r["result"].ToString(),
                ResultBackground = (bool)r["result"] ? "LightGreen" : "Red",
                Pressure = (float)r["pressure"],
            }).ToList();
        }
    }
}
