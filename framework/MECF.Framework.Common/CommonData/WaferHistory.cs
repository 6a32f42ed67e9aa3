using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MECF.Framework.Common.CommonData
{
    /// <summary>
    /// A node of a tree, known by its ID.
    /// </summary>
    public interface ITreeItem<T>
    {
        string ID { get; set; }
    }

    public enum WaferHistoryItemType
    {
        None,
        Lot,
        Wafer,
        Recipe,
    }

    /// <summary>
    /// A node of the wafer history: a lot, a wafer or a recipe run.
    /// </summary>
    public class WaferHistoryItem : ITreeItem<WaferHistoryItem>
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public WaferHistoryItemType Type { get; set; }
    }

    public class WaferHistoryLot : WaferHistoryItem
    {
        public string LotID { get; set; }
        public int WaferCount { get; set; }
        public string InputPort { get; set; }
    }

    public class WaferHistoryWafer : WaferHistoryItem
    {
        public string LotID { get; set; }
        public string SlotID { get; set; }
        public string Sequence { get; set; }
        public string Status { get; set; }
    }

    public class WaferHistoryRecipe : WaferHistoryItem
    {
        public string Recipe { get; set; }
        public string Chamber { get; set; }
        public string SettingTime { get; set; }
        public string ActualTime { get; set; }

        /// <summary>
        /// The seconds from start to end, empty until the run has ended.
        /// </summary>
        public string Duration
        {
            get { return EndTime > StartTime ? (EndTime - StartTime).TotalSeconds.ToString() : ""; }
        }

        public List<RecipeStep> Steps { get; set; }
        public List<RecipeStepFdcData> Fdcs { get; set; }
    }

    /// <summary>
    /// A wafer's move from one place to the next.
    /// </summary>
    public class WaferHistoryMovement
    {
        public string Source { get; set; }
        public string Destination { get; set; }
        public string InTime { get; set; }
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

    /// <summary>
    /// What one parameter did during one step, from step_fdc_data.
    /// </summary>
    public class RecipeStepFdcData
    {
        public int StepNumber { get; set; }
        public string Name { get; set; }
        public int SampleCount { get; set; }
        public float SetPoint { get; set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float StdValue { get; set; }
        public float MeanValue { get; set; }
    }

    /// <summary>
    /// A row of process_data.
    /// </summary>
    [DataContract]
    public class HistoryProcessData
    {
        [DataMember] public string Guid { get; set; }
        [DataMember] public string WaferDataGuid { get; set; }
        [DataMember] public string ProcessIn { get; set; }
        [DataMember] public string RecipeName { get; set; }
        [DataMember] public string ProcessStatus { get; set; }
        [DataMember] public int? SlotId { get; set; }
        [DataMember] public string LotId { get; set; }
        [DataMember] public DateTime? ProcessBeginTime { get; set; }
        [DataMember] public DateTime? ProcessEndTime { get; set; }
    }

    /// <summary>
    /// A row of carrier_data.
    /// </summary>
    [DataContract]
    public class HistoryCarrierData
    {
        [DataMember] public string Guid { get; set; }
        [DataMember] public string CarrierId { get; set; }
        [DataMember] public string Station { get; set; }
        [DataMember] public DateTime? LoadTime { get; set; }
        [DataMember] public DateTime? UnloadTime { get; set; }
    }
}
