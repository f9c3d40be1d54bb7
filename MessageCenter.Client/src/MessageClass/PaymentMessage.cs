/*
 * Handles F2FPaySync pushes by syncing PaymentTypeBiz through the shared factory after base setup,
 * with the flag true.
 */
using Welrera.Retail.Services.Core.Biz;

namespace MessageCenter.Client.MessageClass
{
    public class PaymentMessage:BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            PaymentTypeBiz payment = new PaymentTypeBiz(base.CompanyId, base.Token);
            fac.SyncData(payment, true);
        }
    }
}
