/*
 * Each run passes data through one SyncFactory in a fixed order: customers, added customers,
 * edited customers, VIP consumption, orders and retail bill drafts. The interval is
 * SyncTime_OrderAdd minutes multiplied by 60. Nothing here catches exceptions, so a failing step
 * skips the remaining steps until the next run.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using System;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncOrderAdd : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new CustomerBiz(fac.companyId, fac.authToken, null));
            fac.SyncData(new CustomerAddBiz(fac.companyId, null));
            fac.SyncData(new CustomerEditBiz(fac.companyId, CurrentAuthHelper.CurrentUser.UserID, null));
            fac.SyncData(new VipMemberConsumeBiz(fac.companyId, fac.authToken));

            // This separate VipMemberConsumeBiz instance uploads the orders' VIP data directly,
            // after the factory sync of VIP consumption and before OrderAddBiz runs.
            new VipMemberConsumeBiz(fac.companyId, fac.authToken).UploadOrdersVipData();
            fac.SyncData(new OrderAddBiz(fac.companyId, fac.loginUserId));
            fac.SyncData(new RetailBillDraftBiz(fac.companyId,fac.loginUserId));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_OrderAdd; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.OrdersAdd; }
        }
    }
}
