using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// A cylinder such as a slit door: its open and close sensors.
    /// </summary>
    [DataContract]
    public class AITCylinderData
    {
        [DataMember]
        public bool OpenFeedback { get; set; }

        [DataMember]
        public bool CloseFeedback { get; set; }
    }
}
