/*
 * Describes one IO point that the RT sends to the client: its provider, name, index, address, and
 * its current value as a bool or a short.
 */
using System.Runtime.Serialization;

namespace MECF.Framework.Common.IOCore
{
    /// <summary>
    /// One IO point as the RT publishes it.
    /// </summary>
    [DataContract]
    public class NotifiableIoItem
    {
        [DataMember]
        public string Provider { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public bool BoolValue { get; set; }

        [DataMember]
        public short ShortValue { get; set; }
    }
}
