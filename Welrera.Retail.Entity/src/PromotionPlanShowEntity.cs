namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 促销商品明细（开单展示）
    /// </summary>
    public class PromotionPlanShowEntity : PromotionPlanEntity
    {
    }
}
