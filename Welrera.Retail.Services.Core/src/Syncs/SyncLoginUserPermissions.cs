/*
 * Each run syncs LoginUserPermissionsBiz data and then ForbidInfoBiz data through one SyncFactory,
 * in that order. The interval is SyncConfigHelper.SyncTime_Permissions minutes multiplied by 60.
 * SyncSysConfig also syncs LoginUserPermissionsBiz, but passes true to SyncData.
 */
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using System;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncLoginUserPermissions : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new LoginUserPermissionsBiz(fac.companyId, fac.authToken));
            fac.SyncData(new ForbidInfoBiz(fac.companyId,fac.authToken,null));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_Permissions; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.LoginUserPermissions; }
        }
    }
}
