using System;
using System.Collections.Generic;
using MECF.Framework.Common.DataCenter;
using OpenSEMI.ClientBase;
using Torrozo.Core.RT.Event;

namespace VirgoUI.Client.Models.DataLog.Event
{
    /// <summary>
    /// The events that the RT recorded between the two times of the view, from today's start to
    /// now when shown.
    /// </summary>
    public class EventViewModel : BaseModel
    {
        public EventViewModel()
        {
            DisplayName = "Event";
            dataGrid1 = new List<EventItem>();
        }

        /// <summary>
        /// The events shown in the view's grid.
        /// </summary>
        public List<EventItem> dataGrid1 { get; private set; }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            var eventView = (EventView)view;
            eventView.wfTimeFrom.Value = DateTime.Today;
            eventView.wfTimeTo.Value = DateTime.Now;
            Query();
        }

        public void Query()
        {
            var view = (EventView)GetView();
            Query(view.wfTimeFrom.Value, view.wfTimeTo.Value);
        }

        public void Query(DateTime begin, DateTime end)
        {
            dataGrid1 = QueryDataClient.Instance.Service.QueryDBEvent(begin, end);
            NotifyOfPropertyChange("dataGrid1");
        }
    }
}
