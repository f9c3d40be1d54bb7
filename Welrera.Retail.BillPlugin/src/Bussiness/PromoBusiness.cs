/*
 * Converts bill lines into promotion engine entities and applies the engine's answer back onto
 * those lines. It also copies promotion rules into DTOs for local storage. The intended order is
 * VmToPromoPtype before the engine call and ParseResult after it. ParseResult matches lines by Id,
 * SkuId and Index, so the converted Index must survive the round trip. Whenever a price or
 * discount changes, ChangePtypeDiscount recomputes the discounted unit price and the line total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.ErpPromo.Entity;
using Welrera.Retail.Entity.ErpPromo;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.BillPlugin.Bussiness
{
    public class PromoBusiness
    {
        /// <summary>
        /// 调用中台前转换为中台需要的实体
        /// </summary>
        /// <param name="PTypeModelList"></param>
        /// <returns></returns>
        public List<PromoPtypeEntity> VmToPromoPtype(IList<PtypeShowEntity> PTypeModelList)
        {
            // A null input yields an empty list, not null.
            List<PromoPtypeEntity> resultList = new List<PromoPtypeEntity>();
            if (PTypeModelList == null)
            {
                return resultList;
            }
            foreach (PtypeShowEntity item in PTypeModelList)
            {
                // Id is converted with Convert.ToUInt64, so a non-numeric Id throws
                // FormatException. An empty SkuId becomes 0, which is the value ParseResult
                // expects when it compares an empty SkuId as "0".
                resultList.Add(new PromoPtypeEntity
                {
                    Id = Convert.ToUInt64(item.Id),
                    Count = item.Count,
                    Discount = item.Discount,
                    Price = item.Price,
                    SalePrice = item.SalePrice,
                    SkuId = string.IsNullOrEmpty(item.SkuId) ? 0 : Convert.ToUInt64(item.SkuId),
                    JPrice = item.JPrice,
                    Unit = item.Unit,
                    Index = item.Index,
                    UnitRate = item.UnitRate
                });
            }
            return resultList;
        }

        /// <summary>
        /// 同步策略到本地用
        /// </summary>
        /// <param name="rules"></param>
        /// <returns></returns>
        public List<PromotionRuleDto> PromoRuleToDto(IList<RetailPromotionRuleShowEntity> rules)
        {
            List<PromotionRuleDto> resultList = new List<PromotionRuleDto>();
            if (rules == null)
            {
                return resultList;
            }
            // Each rule is copied field by field, and its child lists become new DTO lists.
            foreach (RetailPromotionRuleShowEntity item in rules)
            {
                var ruleDto = new PromotionRuleDto
                {
                    Id = item.Id,
                    IsAllPtype = item.IsAllPtype,
                    CanVipDiscount = item.CanVipDiscount,
                    IsVipMember = item.IsVipMember,
                    RuleName = item.RuleName,
                    Rulesort = item.Rulesort,
                    RuleType = item.RuleType,
                    UserCode = item.UserCode,
                    WayType = item.WayType,
                    Comment = item.Comment,
                    TypeName = item.TypeName,
                    LimitPtypeCount = item.LimitPtypeCount,
                    ModifyTime = item.ModifyTime
                };
                // Both child lists are always created, so a rule with no products or ways still
                // gets empty, non-null lists.
                ruleDto.PromotionPtypes = new List<PromotionPtypeDto>();
                ruleDto.PromotionWay = new List<PromotionWayDto>();
                // PromotionPtypes and PromotionWay are read with Any() directly, so they must be
                // non-null on every rule.
                if (item.PromotionPtypes.Any())
                {
                    foreach (var items in item.PromotionPtypes)
                    {
                        ruleDto.PromotionPtypes.Add(new PromotionPtypeDto
                        {
                            Id = items.Id,
                            OptimalPrice = items.OptimalPrice,
                            PtypeId = items.PtypeId,
                            RuleId = items.RuleId
                        });
                    }
                }
                if (item.PromotionWay.Any())
                {
                    foreach (var items in item.PromotionWay)
                    {
                        ruleDto.PromotionWay.Add(new PromotionWayDto
                        {
                            Id = items.Id,
                            Ruleid = items.Ruleid,
                            Discount = items.Discount,
                            LimitTotalNum = items.LimitTotalNum,
                            LimitTotalPrice = items.LimitTotalPrice,
                            Message = items.Message,
                            Preference = items.Preference
                        });
                    }
                }
                resultList.Add(ruleDto);
            }
            return resultList;
        }

        /// <summary>
        /// 商品折扣改变时，重新计算价格含税价、合计
        /// </summary>
        /// <param name="pEntity"></param>
        private void ChangePtypeDiscount(PtypeShowEntity pEntity)
        {
            // Example: Price 12.5 and Discount 0.8 give JPrice 10 (formatted to 4 decimals). Count
            // 3 then gives LightTotal 30 (formatted to 2 decimals). LightTotal is computed from
            // the new JPrice, so the two steps must stay in this order.
            pEntity.JPrice = StringUtils.GetDecimalFormat((pEntity.Price * pEntity.Discount), 4);//折后单价
            pEntity.LightTotal = StringUtils.GetDecimalFormat((pEntity.JPrice * pEntity.Count), 2);//合计
        }

        /// <summary>
        /// 中台返回后商品基础属性赋值，并返回商品列表
        /// </summary>
        /// <param name="PromoPtypeList"></param>
        /// <param name="PtypeModelList"></param>
        /// <returns></returns>
        public IList<PtypeShowEntity> ParseResult(IList<PromoPtypeEntity> PromoPtypeList, IList<PtypeShowEntity> PtypeModelList)
        {

            // Every engine line is compared with every bill line, and all matches are updated in
            // place. The list returned is the same list that was passed in.
            foreach (PromoPtypeEntity item1 in PromoPtypeList)
            {
                foreach (PtypeShowEntity item2 in PtypeModelList)
                {
                    // Matching is by string form; a line whose SkuId is empty or null is compared
                    // as "0", because the engine side reports 0 for it.
                    if (item1.Id.ToString() == item2.Id && item1.SkuId.ToString() == (string.IsNullOrEmpty(item2.SkuId) ? "0" : item2.SkuId) && item1.Index == item2.Index)
                    {
                        item2.PromoName = item1.Comment;
                        // A special price replaces the unit price and resets the discount to 1, so
                        // the recalculation gives JPrice = Price and a total of Price × Count.
                        if (item1.IsSpecial)
                        {
                            item2.Price = item1.Price;//设置单价
                            item2.JPrice = item1.Price;//设置折后单价
                            item2.Discount = 1;//设置折扣
                            item2.IsSpecialPrice = true;//设置特价
                            this.ChangePtypeDiscount(item2);
                        }
                        else
                        {
                            item2.IsSpecialPrice = false;//设置特价
                        }
                        // The promo discount is applied after any special price. Example: a
                        // special price of 20 with an engine discount of 0.9 ends at JPrice 18.
                        if (item1.IsPromo)
                        {
                            item2.IsPromo = item1.IsPromo;
                            // The line is recalculated only when the discount actually differs.
                            if (item2.Discount != item1.Discount)
                            {
                                item2.Discount = item1.Discount;//设置折扣
                                this.ChangePtypeDiscount(item2);
                            }
                        }
                    }
                }
            }
            return PtypeModelList;
        }

    }
}
