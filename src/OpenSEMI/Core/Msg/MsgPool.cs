using Torrozo.Core.Util;

namespace OpenSEMI.Core.Msg
{
    public static class MsgPool
    {
        /// <summary>
        /// Ends the client's polling threads before it closes.
        /// </summary>
        public static void TerminateAll(bool wait)
        {
            PeriodicJob.StopAll();
        }
    }
}
