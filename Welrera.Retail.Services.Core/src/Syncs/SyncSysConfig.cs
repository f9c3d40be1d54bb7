/*
 * Each run syncs, in order, SysConfigBiz data, login-user permissions with SyncData's extra true
 * argument, BarCodeScalePtypesBiz data and PtypeLimitScopeBiz data. The permissions step takes its
 * company ID and token directly from CurrentAuthHelper.CurrentUser instead of from the factory.
 * The interval is SyncTime_SysConfig minutes multiplied by 60.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using System;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncSysConfig : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new SysConfigBiz(fac.companyId, fac.authToken));
            fac.SyncData(new LoginUserPermissionsBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken), true);
            fac.SyncData(new BarCodeScalePtypesBiz(fac.companyId, fac.authToken, null));
            fac.SyncData(new PtypeLimitScopeBiz(fac.companyId, fac.authToken, null));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_SysConfig; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.SysConfig; }
        }
    }
}
