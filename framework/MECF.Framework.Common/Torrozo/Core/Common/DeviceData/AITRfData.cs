using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// The state of an RF generator; Module and DeviceName name its operations and config keys.
    /// </summary>
    [DataContract]
    public class AITRfData
    {
        [DataMember]
        public string Module { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public bool IsRfOn { get; set; }

        [DataMember]
        public float ForwardPower { get; set; }
    }

    public enum AITRfOperation
    {
        SetPower,
        RFONOFF,
    }
}
