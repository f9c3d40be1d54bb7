// Stand-in for the message hub: console start of HubServer.
using System;
using System.Threading;

namespace MessageHub
{
    /// <summary>
    /// Runs HubServer until Ctrl+C, with defaults for missing arguments; the Ctrl+C is cancelled so
    /// Stop runs before exit.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// MessageHub.exe [prefix] [appKey] [appSecretKey]; stops on Ctrl+C.
        /// </summary>
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8088/";
            string appKey = args.Length > 1 ? args[1] : "appkey";
            string appSecretKey = args.Length > 2 ? args[2] : "appsecretkey";
            var server = new HubServer(prefix, appKey, appSecretKey);
            server.Start();
            Console.WriteLine("MessageHub stand-in on " + prefix + "signalr; push with POST " + prefix + "push?pos=<PosID>&type=<MessageType>");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }
}
