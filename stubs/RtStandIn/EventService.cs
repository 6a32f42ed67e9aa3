/*
 * Returns the state's events after skipping the first afterId + 1 of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Torrozo.Core.RT.Event;
using Torrozo.Core.WCF;

namespace RtStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class EventService : IEventService
    {
        private readonly RtState _state;

        public EventService(RtState state)
        {
            _state = state;
        }

        public List<EventItem> GetEvents(int afterId)
        {
            lock (_state)
                return _state.Events.Skip(afterId + 1).ToList();
        }
    }
}
