using System;

namespace MECF.Framework.Common.CommonData
{
    /// <summary>
    /// A node of the wafer history: a lot, a wafer or a recipe run.
    /// </summary>
    public class WaferHistoryItem
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }

    public class WaferHistoryWafer : WaferHistoryItem
    {
        public string SlotID { get; set; }
    }

    /// <summary>
    /// One step of a recipe run, from recipe_step_data.
    /// </summary>
    public class RecipeStep
    {
        public int No { get; set; }
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string ActualTime { get; set; }
        public string SettingTime { get; set; }
    }
}
