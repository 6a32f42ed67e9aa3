/*
 * Carries RT events and log lines to the client. Each item has a type, such as an alarm raised or
 * cleared, a severity level, and texts that describe it and its solution.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.RT.Event
{
    public enum EventType
    {
        Log,
        Message,
        AdcEvent,
        AlarmOccurred,
        AlarmCleared,
    }

    public enum EventLevel
    {
        Info,
        Warning,
        Error,
        Critical,
        Fatal,
        Complete,
    }

    /// <summary>
    /// An event or log line of the RT.
    /// </summary>
    [DataContract]
    public class EventItem
    {
        /// <summary>
        /// EventClient keeps the Id of the last item it handed on and asks GetEvents for the items
        /// after it.
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public DateTime OccuringTime { get; set; }

        [DataMember]
        public EventType Type { get; set; }

        [DataMember]
        public EventLevel Level { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Explaination { get; set; }

        [DataMember]
        public string EventEnum { get; set; }

        [DataMember]
        public string Solution { get; set; }
    }
}
