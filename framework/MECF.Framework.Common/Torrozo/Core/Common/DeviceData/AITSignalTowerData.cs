using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// The signal tower: which lamps are on and whether the buzzer sounds.
    /// </summary>
    [DataContract]
    public class AITSignalTowerData
    {
        [DataMember]
        public bool IsRedLightOn { get; set; }

        [DataMember]
        public bool IsYellowLightOn { get; set; }

        [DataMember]
        public bool IsGreenLightOn { get; set; }

        [DataMember]
        public bool IsBuzzerOn { get; set; }
    }
}
