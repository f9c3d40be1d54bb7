/*
 * Handles PowerForbidSync pushes by syncing ForbidInfoBiz through the shared factory once base
 * setup has checked the company and token.
 */
using Welrera.Retail.Services.Core.Biz;

namespace MessageCenter.Client.MessageClass
{
    public class PowerForbidMessage : BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            ForbidInfoBiz forbid = new ForbidInfoBiz(base.CompanyId, base.Token, null);
            fac.SyncData(forbid, false);
        }
    }
}
