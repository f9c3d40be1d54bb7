/*
 * Each run syncs LoginStatusBiz data twice through one SyncFactory: first with the value 1, then
 * with 3 and SyncData's extra true argument. Unlike most syncs, its interval is read from the
 * local bf_sysconfig table every time TimeSencond is accessed.
 */
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using System;
using System.Linq;
using Welrera.Retail.Common.Utils;
using Dapper;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncLoginStatus : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new LoginStatusBiz(fac.companyId, fac.authToken, 1));
            fac.SyncData(new LoginStatusBiz(fac.companyId, fac.authToken, 3), true);
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return GetSyncTime(); }
        }


        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.LoginStatus; }
        }

        private int GetSyncTime()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                const string check = @"select configvalue from bf_sysconfig where configname=@configname";
                string result = conn.QueryFirstOrDefault<string>(check, new { configname = "SyncTimeLoginStatus" });
                if (!string.IsNullOrEmpty(result))
                {
                    // The stored value is in minutes, so "5" gives 300 seconds, and a missing or
                    // empty value falls back to 600 seconds. A non-numeric value makes
                    // Convert.ToInt32 throw, which SyncThread catches, logs and follows with a
                    // back-off pause.
                    return Convert.ToInt32(result) * 60;
                }
                return 600;
            }
        }
    }
}
