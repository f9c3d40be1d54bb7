/*
 * Provides the VipMemberConsume sync type. Its IncrementSync creates a SyncFactory and makes no
 * further call on it. Its interval reads the SyncTime_CustomerAdd setting, in minutes multiplied
 * by 60. SyncOrderAdd syncs VIP consumption as part of its own run.
 */
using System;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncVipmemberConsume : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_CustomerAdd; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.VipMemberConsume; }
        }
    }
}
