/*
 * Runs a callback repeatedly on a dedicated thread. Each job's thread waits on a gate event, calls
 * the callback, sleeps for the interval and then loops. Start opens the gate and Pause closes it.
 * StopAll flags every job ever created and opens its gate, so that each thread exits.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Torrozo.Core.Util
{
    /// <summary>
    /// Runs onTimer on its own thread every interval while started; it stops when onTimer
    /// returns false.
    /// </summary>
    public class PeriodicJob
    {
        private readonly int _interval;
        private readonly Func<bool> _onTimer;
        private static readonly List<PeriodicJob> Jobs = new List<PeriodicJob>();
        private readonly ManualResetEvent _running = new ManualResetEvent(false);
        private volatile bool _stopped;

        public PeriodicJob(int intervalMs, Func<bool> onTimer, string threadName, bool startNow, bool isBackground)
        {
            _interval = intervalMs;
            _onTimer = onTimer;
            lock (Jobs)
                Jobs.Add(this);
            new Thread(Run) { Name = threadName, IsBackground = isBackground }.Start();
            if (startNow)
                Start();
        }

        public void Start()
        {
            _running.Set();
        }

        public void Pause()
        {
            _running.Reset();
        }

        /// <summary>
        /// Ends every job of the process.
        /// </summary>
        public static void StopAll()
        {
            lock (Jobs)
                foreach (var job in Jobs)
                {
                    job._stopped = true;
                    job._running.Set();
                }
        }

        private void Run()
        {
            while (true)
            {
                _running.WaitOne();
                // The stop flag is checked after the gate opens, so a paused job still ends on
                // StopAll. A false from onTimer ends the thread, and Start cannot revive it.
                if (_stopped || !_onTimer())
                    return;
                // The sleep follows the callback, so the period is the callback's running time
                // plus the interval.
                Thread.Sleep(_interval);
            }
        }
    }
}
