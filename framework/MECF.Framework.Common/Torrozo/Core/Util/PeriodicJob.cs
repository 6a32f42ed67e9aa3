using System;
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
        private readonly ManualResetEvent _running = new ManualResetEvent(false);

        public PeriodicJob(int intervalMs, Func<bool> onTimer, string threadName, bool startNow, bool isBackground)
        {
            _interval = intervalMs;
            _onTimer = onTimer;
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

        private void Run()
        {
            while (true)
            {
                _running.WaitOne();
                if (!_onTimer())
                    return;
                Thread.Sleep(_interval);
            }
        }
    }
}
