using System.Runtime.Serialization;

namespace Torrozo.Core.Common
{
    public enum WaferStatus
    {
        None,
        Idle,
        Created,
        WaitProcess,
        InProcess_PRE,
        Skipped,
        Aborted,
        Stopped,
    }

    public enum EnumWaferProcessStatus
    {
        Idle,
        WaitProcess,
        Process,
        Finish,
        Abort,
    }

    /// <summary>
    /// The RT's record of the wafer in one slot of a module.
    /// </summary>
    [DataContract]
    public class WaferInfo
    {
        [DataMember]
        public string WaferID { get; set; }

        [DataMember]
        public string WaferOrigin { get; set; }

        [DataMember]
        public WaferStatus Status { get; set; }

        [DataMember]
        public EnumWaferProcessStatus ProcessState { get; set; }

        /// <summary>
        /// The process job the wafer is assigned to, null when none.
        /// </summary>
        [DataMember]
        public string ProcessJob { get; set; }
    }
}
