/*
 * Clone relies on MemberwiseClone, so the copy is shallow and reference-type members stay shared.
 * CloneEntity casts the result back to PromotionDlyShowEntity.
 */
using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 订单促销明细
    /// </summary>
    public class PromotionDlyShowEntity : PromotiondlyEntity, ICloneable
    {
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public PromotionDlyShowEntity CloneEntity()
        {
            return this.Clone() as PromotionDlyShowEntity;
        }
    }
}
