/*
 * Each run refreshes the auth token by passing a RefreshTokenBiz to SyncFactory. The interval is a
 * fixed 3600 seconds, so SyncThread runs it once an hour, instead of reading a minute value from
 * SyncConfigHelper as the other syncs do.
 */
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using System;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncAuthTokenRefresh : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new RefreshTokenBiz());
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 3600; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.TokenRefresh; }
        }
    }
}
