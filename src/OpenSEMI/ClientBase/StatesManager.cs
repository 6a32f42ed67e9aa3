/*
 * Lists status keys and, once started, polls the RT for them through StatesImp. Each poll replaces
 * States with a new key-to-text map. Register adds only keys not yet listed and creates the job at
 * most once.
 */
using System.Collections.Generic;
using System.Linq;
using MECF.Framework.Common.DataCenter;
using Torrozo.Core.Util;
using VirgoUI.Client.Models.Sys;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// Keeps the text of the registered status keys, polled from the RT every second once started.
    /// </summary>
    public class StatesManager
    {
        private readonly List<string> _keys = new List<string>();
        private PeriodicJob _job;

        public StatesManager()
        {
            States = new Dictionary<string, string>();
        }

        public Dictionary<string, string> States { get; private set; }

        public void Register(List<string> keys, bool start)
        {
            lock (_keys)
                _keys.AddRange(keys.FindAll(k => !_keys.Contains(k)));
            // Without start the keys are only stored; polling begins with the first call that
            // passes true.
            if (start && _job == null)
                _job = new PeriodicJob(1000, Poll, "StatesManager", true, true);
        }

        private bool Poll()
        {
            List<string> keys;
            // The copy lets Register add keys while the RT call runs.
            lock (_keys)
                keys = new List<string>(_keys);
            var states = new StatesImp(QueryDataClient.Instance.Service).GetStates(keys);
            // A null reply keeps the previous States.
            if (states != null)
                States = states.ToDictionary(s => s.Key, s => s.DisplayValue);
            return true;
        }
    }
}
