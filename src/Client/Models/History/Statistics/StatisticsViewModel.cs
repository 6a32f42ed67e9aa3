/*
 * Reloads on every activation the rows of stats_rf_pump_data, sorted by name, into StatsData,
 * clearing what the earlier showing held.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using MECF.Framework.Common.DataCenter;
using OpenSEMI.ClientBase;

namespace VirgoUI.Client.Models.History.Statistics
{
    /// <summary>
    /// The maintenance statistics of the RF generators and pumps, read on each showing.
    /// </summary>
    public class StatisticsViewModel : BaseModel
    {
        public StatisticsViewModel()
        {
            DisplayName = "Statistics";
            StatsData = new ObservableCollection<StatsDataListItemRFAndPump>();
        }

        public ObservableCollection<StatsDataListItemRFAndPump> StatsData { get; private set; }

        protected override void OnActivate()
        {
            base.OnActivate();
            StatsData.Clear();
            var rows = QueryDataClient.Instance.Service.QueryData("SELECT * FROM \"stats_rf_pump_data\" order by \"name\" ASC;");
            // LastPMTime is empty unless the column holds a DateTime. The set point starts equal
            // to the stored interval and is marked saved. AlarmEnable is true only for a stored
            // bool true, so a null column gives false.
            foreach (DataRow row in rows.Rows)
                StatsData.Add(new StatsDataListItemRFAndPump
                {
                    Name = row["name"].ToString(),
                    Description = row["description"].ToString(),
                    LastPMTime = row["last_pm_time"] is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss") : "",
                    fromLastPM = row["from_last_pm"].ToString(),
                    Total = row["total"].ToString(),
                    PMInterval = row["pm_interval"].ToString(),
                    PMIntervalSetPoint = row["pm_interval"].ToString(),
                    AlarmEnable = row["enable_alarm"] is bool enable && enable,
                    PMIntervalTextSaved = true,
                });
        }
    }
}
