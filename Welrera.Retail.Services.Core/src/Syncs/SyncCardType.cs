/*
 * Each run syncs CardTypeBiz data through SyncFactory, using the factory's companyId and
 * authToken. The interval is SyncConfigHelper.SyncTime_CardType minutes multiplied by 60: a
 * setting of 5 makes SyncThread wait 300 seconds between runs.
 */
using System;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncCardType : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new CardTypeBiz(fac.companyId, fac.authToken, null));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get
            {
                return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_CardType;
            }
        }

        public int TimeOut
        {
            get { return 1000; }
        }



        public SyncType Type
        {
            get { return SyncType.CardType; }
        }
    }
}
