/*
 * Holds one chamber's clean settings as plain auto-properties that the clean view model fills and
 * edits. Because the setters raise nothing, whoever changes a value must call
 * InvokePropertyChanged with the property name.
 */
using MECF.Framework.Common.CommonData;

namespace VirgoUI.Client.Models.Recipe.Clean
{
    public class CleanItem : NotifiableItem
    {
        public CleanItem()
        {

        }

        public string ChamberModule { get; set; }
        public string ModuleName { get; set; }
        /*Idle Purge*/
        public bool IdlePurgeIsEnable { get; set; }
        public string IdlePurgeRecipe { get; set; }
        public int IdlePurgeIdleTimeSetPoint { get; set; }
        public int IdlePurgeNextRunTime { get; set; }
        /// <summary>
        /// Set true after the idle purge time is written, and the view model also starts it as
        /// true.
        /// </summary>
        public bool IdlePurgeIsSaved { get; set; }

        /*Idle clean*/
        public bool IdleCleanIsEnable { get; set; }
        public string IdleCleanRecipe { get; set; }
        public int IdleCleanIdleTimeSetPoint { get; set; }
        public int IdleCleanNextRunTime { get; set; }
        public bool IdleCleanIsSaved { get; set; }

        /*Job Clean*/
        public bool JobCleanIsEnable { get; set; }
        public string PreJobRecipe { get; set; }
        public string CompleteJobRecipe { get; set; }
        public bool PreJobIsEnable { get; set; }
        public bool CompleteJobIsEnable { get; set; }

        /*pre job idle time setting*/
        public bool PreJobIdleTimeIsSaved { get; set; }
        /// <summary>
        /// Mirrors the JobClean.IdleCleanTime config key, not an IdleClean one.
        /// </summary>
        public int PreJobIdleTimeSetPoint { get; set; }
    }
}
