using System.Windows.Media;

namespace Torrozo.Core.UI.View.Common
{
    /// <summary>
    /// An alarm as the alarm list shows it.
    /// </summary>
    public class AlarmItem
    {
        public string Type { get; set; }
        public string OccuringTime { get; set; }
        public string Description { get; set; }
        public string EventEnum { get; set; }
        public int EventId { get; set; }
        public string Explaination { get; set; }
        public string Solution { get; set; }
        public Brush TextColor { get; set; }

        /// <summary>
        /// Whether the other item shows the same alarm at the same time.
        /// </summary>
        public bool IsEqualTo(AlarmItem other)
        {
            return other != null && EventId == other.EventId && OccuringTime == other.OccuringTime && Type == other.Type && Description == other.Description;
        }
    }
}
