using System;
using System.Diagnostics;

namespace Torrozo.Core.RT.Log
{
    /// <summary>
    /// The program's log: each line goes to the trace listeners with its time and level.
    /// </summary>
    public static class LOG
    {
        public static void Info(string message)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} INFO  {1}", DateTime.Now, message));
        }

        public static void Error(string message)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} ERROR {1}", DateTime.Now, message));
        }

        public static void Error(string message, Exception ex)
        {
            Error(message + ": " + ex);
        }

        public static void Write(Exception ex)
        {
            Error(ex.ToString());
        }

        /// <summary>
        /// Logs the exception as it was seen that many frames above the call.
        /// </summary>
        public static void Write(Exception ex, int skipFrames)
        {
            Error(new StackFrame(skipFrames).GetMethod()?.Name + ": " + ex);
        }
    }
}
