using Caliburn.Micro;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// How the UI shows a cassette slot.
    /// </summary>
    public enum CassetteSlotMappingForUI
    {
        None,
        ExistWafer,
        Assign,
        InProcess,
        ProcessEnd,
        ProcessAbort,
        CheckWarn,
    }

    /// <summary>
    /// One slot's wafer as the UI shows it; WaferStatus holds a CassetteSlotMappingForUI value.
    /// </summary>
    public class WaferInfo : PropertyChangedBase
    {
        private string _sequenceName = string.Empty;
        private string _waferId;
        private string _sourceName;
        private int _waferStatus;

        /// <summary>
        /// The sequence chosen for the wafer's job.
        /// </summary>
        public string SequenceName
        {
            get { return _sequenceName; }
            set { _sequenceName = value; NotifyOfPropertyChange("SequenceName"); }
        }

        public string ModuleID { get; set; }
        public int SlotID { get; set; }
        public int SlotIndex { get; set; }

        public string WaferID
        {
            get { return _waferId; }
            set { _waferId = value; NotifyOfPropertyChange("WaferID"); }
        }

        public string SourceName
        {
            get { return _sourceName; }
            set { _sourceName = value; NotifyOfPropertyChange("SourceName"); }
        }

        public int WaferStatus
        {
            get { return _waferStatus; }
            set { _waferStatus = value; NotifyOfPropertyChange("WaferStatus"); }
        }
    }
}
