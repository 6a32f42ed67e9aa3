/*
 * The RT stand-in: a plain replacement for the tool's real-time controller, which this repository
 * does not hold. It hosts the RT service contracts on the endpoints that the program's client
 * config names, keeps config, data and IO values in memory (seeded from RtSettings.xml), applies
 * the operations it receives to that state, records each operation as an event, and keeps recipes
 * as files in a folder. It drives no device.
 */
using System;
using System.Threading;

namespace RtStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = RtServer.Start(AppDomain.CurrentDomain.BaseDirectory);
            Console.WriteLine("RT stand-in running; Ctrl+C stops it.");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Close();
        }
    }
}
