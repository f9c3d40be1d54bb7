using System;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// A fresh local database for a test: a temporary SQLite file made from BFRetailInit.sql (the client's schema
    /// and seed rows, copied beside the test assembly).
    /// </summary>
    public static class TestDb
    {
        /// <summary>
        /// Creates the database and returns its connection string.
        /// </summary>
        public static string Create()
        {
            string dir = Path.GetDirectoryName(typeof(TestDb).Assembly.Location);
            string script = File.ReadAllText(Path.Combine(dir, "BFRetailInit.sql"));
            string file = Path.Combine(Path.GetTempPath(), "BFRetail_" + Guid.NewGuid().ToString("N") + ".db");
            string connString = "Data Source=" + file + ";";
            using (var conn = new SQLiteConnection(connString))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(script, conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            return connString;
        }

        /// <summary>
        /// A free port on 127.0.0.1 for a server a test starts.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
