/*
 * One row of maintenance statistics for the statistics screen. Every figure is held as text, next
 * to the boolean flags AlarmEnable and PMIntervalTextSaved, and the row derives from
 * NotifiableItem.
 */
using MECF.Framework.Common.CommonData;

namespace VirgoUI.Client.Models.History.Statistics
{
    public class StatsDataListItemRFAndPump : NotifiableItem
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string LastPMTime { get; set; }

        public string fromLastPM { get; set; }

        public string Total { get; set; }

        public string PMInterval { get; set; }

        public string PMIntervalSetPoint { get; set; }

        public bool AlarmEnable { get; set; }

        public bool PMIntervalTextSaved { get; set; }
    }
}
