/*
 * Handles SystemConfigSync pushes by syncing six configuration sets through the shared factory,
 * one after another and all with the flag true: count-change rules, point rules, scale barcode
 * product types, product properties, login user permissions and system config.
 */
using Welrera.Retail.Services.Core.Biz;

namespace MessageCenter.Client.MessageClass
{
  public class SystemConfigMessage : BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            CountChangeRuleBiz countChangeRule = new CountChangeRuleBiz(base.CompanyId, base.Token);
            // An exception from any sync skips the syncs after it and is logged by the hub's
            // handler task.
            fac.SyncData(countChangeRule, true);

            PointRuleBiz pointRule = new PointRuleBiz(base.CompanyId, base.Token);
            fac.SyncData(pointRule, true);

            BarCodeScalePtypesBiz barCode = new BarCodeScalePtypesBiz(base.CompanyId, base.Token, null);
            fac.SyncData(barCode, true);

            PTypePropBiz pTypeProp = new PTypePropBiz(base.CompanyId, base.Token);
            fac.SyncData(pTypeProp, true);

            LoginUserPermissionsBiz login = new LoginUserPermissionsBiz(base.CompanyId, base.Token);
            fac.SyncData(login, true);

            SysConfigBiz sysConfig = new SysConfigBiz(base.CompanyId, base.Token);
            fac.SyncData(sysConfig, true);


        }
    }
}
