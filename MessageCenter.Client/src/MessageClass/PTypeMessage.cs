/*
 * Handles PTypeSync pushes: after base setup, syncs PTypeBiz and then PTypePropValueBiz through
 * the shared factory, both with the flag false.
 */
using Welrera.Retail.Services.Core.Biz;

namespace MessageCenter.Client.MessageClass
{
   public class PTypeMessage : BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            PTypeBiz pType = new PTypeBiz(base.CompanyId, base.Token, null);
            fac.SyncData(pType, false);
            PTypePropValueBiz pTypeProValue = new PTypePropValueBiz(base.CompanyId, base.Token, null);
            fac.SyncData(pTypeProValue, false);
        }
    }
}
