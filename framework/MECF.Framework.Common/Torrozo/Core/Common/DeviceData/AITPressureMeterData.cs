using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// A pressure gauge's reading and its unit.
    /// </summary>
    [DataContract]
    public class AITPressureMeterData
    {
        [DataMember]
        public double FeedBack { get; set; }

        [DataMember]
        public string Unit { get; set; }
    }
}
