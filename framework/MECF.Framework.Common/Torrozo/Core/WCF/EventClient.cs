using System;
using System.Collections.Generic;
using System.ServiceModel;
using Torrozo.Core.RT.Event;
using Torrozo.Core.Util;

namespace Torrozo.Core.WCF
{
    [ServiceContract]
    public interface IEventService
    {
        /// <summary>
        /// The events after the one of that Id, oldest first.
        /// </summary>
        [OperationContract]
        List<EventItem> GetEvents(int afterId);
    }

    /// <summary>
    /// Hands on each event that the RT raises after the start, fetched every half second; when the
    /// RT cannot be reached it tells so once and stops.
    /// </summary>
    public class EventClient : RtClient<EventClient, IEventService>
    {
        private PeriodicJob _job;
        private int _lastId = -1;

        public EventClient() : base("EventService")
        {
        }

        public event Action<EventItem> OnEvent;

        public event Action OnDisconnectedWithRT;

        public void Start()
        {
            if (_job == null)
            {
                var held = Service.GetEvents(_lastId);
                if (held.Count > 0)
                    _lastId = held[held.Count - 1].Id;
                _job = new PeriodicJob(500, Poll, "EventClient", true, true);
            }
        }

        private bool Poll()
        {
            List<EventItem> events;
            try
            {
                events = Service.GetEvents(_lastId);
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException)
            {
                OnDisconnectedWithRT?.Invoke();
                return false;
            }
            foreach (var item in events)
            {
                _lastId = item.Id;
                OnEvent?.Invoke(item);
            }
            return true;
        }
    }
}
