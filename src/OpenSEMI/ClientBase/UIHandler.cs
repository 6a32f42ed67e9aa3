/*
 * Keeps one refresh action per key; the first Register starts the periodic job. Registering a key
 * again replaces its action. UnRegister removes only the key and leaves the job running, even when
 * no keys remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// Calls the refresh of each page that is shown, every second, on the UI thread.
    /// </summary>
    public class UIHandler
    {
        private readonly Dictionary<string, System.Action> _handlers = new Dictionary<string, System.Action>();
        private PeriodicJob _job;

        public void Register(string key, System.Action refresh)
        {
            lock (_handlers)
                _handlers[key] = refresh;
            if (_job == null)
                _job = new PeriodicJob(1000, Refresh, "UIHandler", true, true);
        }

        public void UnRegister(string key)
        {
            lock (_handlers)
                _handlers.Remove(key);
        }

        private bool Refresh()
        {
            List<System.Action> handlers;
            // The copy lets pages register or unregister while the actions run.
            lock (_handlers)
                handlers = _handlers.Values.ToList();
            foreach (var handler in handlers)
                Execute.OnUIThread(() =>
                {
                    // Each action logs its own exception, so one failing page stops neither the
                    // rest nor the job.
                    try
                    {
                        handler();
                    }
                    catch (Exception ex)
                    {
                        LOG.Write(ex);
                    }
                });
            return true;
        }
    }
}
