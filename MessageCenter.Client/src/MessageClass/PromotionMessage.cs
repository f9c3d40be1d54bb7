/*
 * Handles PromotionSync pushes. It builds promotion and combo-promotion biz objects, with the
 * promotion one scoped to this POS's store, then syncs promotions before combos.
 */
using Welrera.Retail.Services.Core.Biz;

namespace MessageCenter.Client.MessageClass
{
  public class PromotionMessage : BaseMessage
    {
        public override void StartSync()
        {
           
            //初始化
            base.StartSync();
            PromotionBiz promotion = new PromotionBiz(base.CompanyId, base.Token, storeId, null);
            //组合促销             
            PTypeComboBiz pTypeCombo = new PTypeComboBiz(base.CompanyId, base.Token,null);

            fac.SyncData(promotion, true);
            fac.SyncData(pTypeCombo, false);
        }
    }
}
