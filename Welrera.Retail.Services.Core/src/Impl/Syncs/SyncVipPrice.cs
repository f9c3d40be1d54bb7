/*
 * Reports the VIP price sync's settings through ISync: its SyncType, an interval in seconds
 * derived from SyncConfigHelper minutes, and a fixed timeout value.
 */
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using System;

namespace Welrera.Retail.Services.Core.Impl.Syncs
{
    partial class SyncVipPrice : ISync
    {
        public void IncrementSync()
        {
            SyncFactory syncFactory = new SyncFactory();
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Converts the configured minutes to seconds. The default of 10 minutes gives 600 seconds.
        /// </summary>
        public int TimeSencond
        {
            get { return 60 * SyncConfigHelper.SyncTime_VipPrice; }
        }

        public int TimeOut
        {
            // This is a constant, unlike the interval, which follows configuration.
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.VipPrice; }
        }

    }
}
