/*
 * Provides the CustomerAdd sync type, with an interval of SyncConfigHelper.SyncTime_CustomerAdd
 * minutes that the factor 60 turns into seconds. Its IncrementSync creates a SyncFactory and makes
 * no further call on it.
 */
using System;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncCustomerAdd : ISync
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
            get { return SyncType.CustomerAdd; }
        }
    }
}
