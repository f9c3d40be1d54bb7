/*
 * Handles VipSync pushes: after base setup, syncs card types with the flag true, then customers
 * with the flag false, through the shared factory.
 */
using Welrera.Retail.Services.Core.Biz;

namespace MessageCenter.Client.MessageClass
{
    public class VipMessage : BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            CardTypeBiz cardType = new CardTypeBiz(base.CompanyId, base.Token, null);
            fac.SyncData(cardType, true);

            CustomerBiz customer = new CustomerBiz(base.CompanyId, base.Token, null);
            fac.SyncData(customer, false);
        }

    }
}
