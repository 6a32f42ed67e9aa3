/*
 * Holds one parameter for a data-bound view: a fixed name, display text and type, plus live values
 * that raise change notifications so bound controls refresh. PMTemplateSelector reads Type to
 * choose how each parameter is rendered.
 */
using System;
using Caliburn.Micro;
using System.Collections.Generic;

namespace VirgoUI.Client.Models.PMs
{
    public class PMParameter : PropertyChangedBase
    {
        /// <summary>
        /// These three are plain auto-properties with no change notification, so a view bound to
        /// them will not update if they change after binding.
        /// </summary>
        public string Name { get; set; }
        public string Display { get; set; }
        public ParameterType Type { get; set; }

        private string _Feedback;

        public string Feedback
        {
            get
            {
                return _Feedback;
            }
            set
            {
                // The notification is raised on every assignment, even when the new value equals
                // the old one.
                _Feedback = value;
                NotifyOfPropertyChange(() => Feedback);
            }
        }

        private string _Setpoint;

        public string Setpoint
        {
            get
            {
                return _Setpoint;
            }
            set
            {
                _Setpoint = value;
                NotifyOfPropertyChange(() => Setpoint);
            }
        }

        private bool _SetpointSaved;

        public bool SetpointSaved
        {
            get
            {
                return _SetpointSaved;
            }
            set
            {
                _SetpointSaved = value;
                NotifyOfPropertyChange(() => SetpointSaved);
            }
        }

        private bool _SetpointEnabled;

        public bool SetpointEnabled
        {
            get
            {
                return _SetpointEnabled;
            }
            set
            {
                _SetpointEnabled = value;
                NotifyOfPropertyChange(() => SetpointEnabled);
            }
        }

        private List<string> _Selections;

        public List<string> Selections
        {
            get
            {
                return _Selections;
            }
            set
            {
                // Only replacing the whole list notifies; adding to or removing from the current
                // list in place raises nothing, because List<string> is not observable.
                _Selections = value;
                NotifyOfPropertyChange(() => Selections);
            }
        }
    }
}
