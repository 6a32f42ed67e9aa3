/*
 * Describes one gas line row, pairing an MFC and a valve by name with their device data; its
 * auto-properties raise no change notifications.
 */
using Torrozo.Core.Common.DeviceData;
using Caliburn.Micro;

namespace VirgoUI.Client.Models.PMs
{
    public class GaslineItem : PropertyChangedBase
    {
        public byte Index { get; set; }
        public string Display { get; set; }
        public string MfcName { get; set; }
        public AITMfcData MfcData { get; set; }
        public string ValveName { get; set; }
        public AITValveData ValveData { get; set; }
    }
}
