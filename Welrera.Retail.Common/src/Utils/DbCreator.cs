/*
 * Opens SQLite connections, from a given string or the SqlConfiguration config entry, and returns
 * them open; callers must dispose them.
 */
using Dapper.Contrib.Extensions;
using System.Configuration;
using System.Data;
using System.Data.SQLite;

namespace Welrera.Retail.Common.Utils
{
    public class DbCreator
    {
        public static string connString = string.Empty;
        public static IDbConnection GetOpenConn()
        {
            // Config is read once; assigning connString beforehand skips it.
            if (string.IsNullOrEmpty(connString))		{            
				connString=ConfigurationManager.ConnectionStrings["SqlConfiguration"].ConnectionString;
            }
            IDbConnection conn = new SQLiteConnection(connString);
            conn.Open();
            return conn;
        }
        public static IDbConnection GetOpenConn(string connString)
        {
            IDbConnection conn = new SQLiteConnection(connString);
            conn.Open();
            return conn;
        }

    }
}
