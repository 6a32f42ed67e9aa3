/*
 * Keeps the alarm list current from the subscribed System.AlarmEvent value. Each update runs on
 * the UI thread, where events are sorted newest first and mapped to display items with a label and
 * colour by level. The bound list is replaced only when its contents change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Torrozo.Core.RT.Event;
using Torrozo.Core.UI.View.Common;
using Torrozo.Core.Utilities;
using VirgoUI.Client.Models.Sys;

namespace VirgoUI.Client.Models.Operate.Alarm
{
    class AlarmViewModel : UiViewModelBase
    {
        [IgnorePropertyChange]
        public List<AlarmItem> AlarmEvents { get; set; }

        string AlarmEventParam = "System.AlarmEvent";

        public AlarmViewModel()
        {
            Subscribe(AlarmEventParam);
        }

        protected override void InvokeBeforeUpdateProperty(Dictionary<string, object> data)
        {
            // Invoke runs synchronously on the UI thread, so the list the view binds to is only
            // rebuilt there.
            Application.Current.Dispatcher.Invoke(() =>
            {
                UpdateAlarmEvent((List<EventItem>)data[AlarmEventParam]);
            });
        }

        #region update realttime data
        public void UpdateAlarmEvent(List<EventItem> evItems)
        {
            var tmp = from ev in evItems orderby ev.OccuringTime descending select ev;
            List<AlarmItem> alarmEvents = new List<AlarmItem>();
            foreach (EventItem ev in tmp)
            {
                // Critical maps to "Alarm", Info to "Info", and every other level, Error included,
                // to "Warning". OccuringTime keeps only the time of day.
                AlarmItem ai = new AlarmItem()
                {
                    Type = ev.Level == EventLevel.Critical ? "Alarm" : ev.Level == EventLevel.Info ? "Info" : "Warning",
                    OccuringTime = ev.OccuringTime.ToString("HH:mm:ss"),
                    Description = ev.Description,
                    EventEnum = ev.EventEnum,
                    EventId = ev.Id,
                    Explaination = ev.Explaination,
                    Solution = ev.Solution,
                };
                // Colour is chosen separately from the label: Critical is red, Error yellow and
                // anything else white, so an Error item reads "Warning" in yellow.
                switch (ev.Level)
                {
                    case EventLevel.Critical:
                        ai.TextColor = Brushes.Red;
                        break;
                    case EventLevel.Error:
                        ai.TextColor = Brushes.Yellow;
                        break;
                    default:
                        ai.TextColor = Brushes.White;
                        break;
                }
                alarmEvents.Add(ai);
            }
            // When there is no previous list or the count differs, the new list replaces it
            // outright. With equal counts, the items are compared pairwise with IsEqualTo, and the
            // old instance is kept when all of them match.
            if (AlarmEvents == null || alarmEvents.Count != AlarmEvents.Count)
            {
                AlarmEvents = alarmEvents;
            }
            else
            {
                bool isEquals = true;
                if (alarmEvents.Count == AlarmEvents.Count)
                {
                    for (var i = 0; i < alarmEvents.Count; ++i)
                    {
                        if (!alarmEvents[i].IsEqualTo(AlarmEvents[i]))
                        {
                            isEquals = false;
                            break;
                        }
                    }
                }
                if (!isEquals)
                    AlarmEvents = alarmEvents;
            }
            // This is raised on every update, even when the list instance was kept.
            NotifyOfPropertyChange("AlarmEvents");
        }
    }
    #endregion
}
