/*
 * Holds one statistics row as plain strings and flags for display and editing.
 */
using MECF.Framework.Common.CommonData;

namespace VirgoUI.Client.Models.History.Statistics
{
    /// <summary>
    /// One row of the stats_data table, with the set points being edited.
    /// </summary>
    public class StatsDataListItem : NotifiableItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// These are auto-properties, so setting them does not itself call any change notice; the
        /// *SetPoint and *TextSaved members hold edit state beside the stored values.
        /// </summary>
        public string Value { get; set; }
        public string Total { get; set; }
        public bool IsVisible { get; set; }
        public bool WarningEnable { get; set; }
        public string WarningValue { get; set; }
        public string WarningValueSetPoint { get; set; }
        public bool WarningTextSaved { get; set; }
        public bool AlarmEnable { get; set; }
        public string AlarmValue { get; set; }
        public string AlarmValueSetPoint { get; set; }
        public bool AlarmTextSaved { get; set; }
    }
}
