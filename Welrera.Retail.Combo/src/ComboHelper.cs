/*
 * Builds the rows for combo (套餐) sales from ordinary product rows. SplitPtypeList folds input rows
 * into per-product totals (整单) and per-SKU totals (原单). GetNewPtypeShowEntityByCombo turns a combo
 * definition and the per-SKU list into one combo row with priced detail rows. When more than one
 * combo is sold, it calls AlterMergeComboCount to scale those details. RebuildByAddList refills
 * the caller's row list, renumbers it and returns the row index to keep selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Combo
{
    public class ComboHelper
    {
        /// <summary>
        /// 拆分原单与整单
        /// </summary>
        /// <param name="inPromoList">传入的需要拆分的列表</param>
        /// <param name="splitList">[输出]原单列表</param>
        /// <param name="mergeList">[输出]整单列表</param>
        public static void SplitPtypeList(List<PtypeShowEntity> inPromoList, List<PtypeShowEntity> splitList, List<PtypeShowEntity> mergeList)
        {
            //先把 输入的参则根据商品Id进行分组（整单）
            foreach (var item in inPromoList)
            {
                //生成一个副本,对象是整单对象
                var merge = item.DeepClone();
                //查询最原本的整单个数
                var mergeSum = inPromoList.Where(x => x.Id.ToString() == item.Id && x.Unit == item.Unit).ToList();//包含参与促销的与未参加促销的

                // The item always matches its own key, so the total includes its own count. For
                // example, rows (Id 1, box, SKU s1, 2) and (Id 1, box, SKU s2, 3) give a 整单 count
                // of 5 and 原单 counts of 2 and 3.
                if (mergeSum != null && mergeSum.Any())
                {
                    var count = mergeSum.Sum(x => x.Count);
                    merge.Count = count;
                    merge.PromoVchCode = string.Empty;
                    merge.PromoName = merge.PromoName;
                }

                // Only the first item of each Id and Unit key is added; later duplicates
                // are skipped because their counts are already in the total.
                if (mergeList.Count(x =>
                    x.Id == item.Id && x.Unit == item.Unit) == 0)
                {
                    mergeList.Add(merge);
                }

                //再生成原单对象
                var split = merge.DeepClone();
                //查询最原本的原单个数（单个商品）
                var splitSum = inPromoList.Where(x => x.Id.ToString() == item.Id && x.SkuId == item.SkuId && x.Unit == item.Unit).ToList();
                if (splitSum != null && splitSum.Any())
                {
                    var count = splitSum.Sum(x => x.Count);
                    //将商品的引起的所有对象，变成 单个对象
                    split.UniqueNoList = splitSum.Select(e => e.UniqueNo).Any() ? splitSum.Select(e => e.UniqueNo).ToList() : null;
                    split.Count = count;
                    split.PromoVchCode = string.Empty;
                    split.PromoName = merge.PromoName;
                }
                // As with the 整单 list, only the first row of each Id, SkuId and Unit key is added.
                if (splitList.Count(x =>
                    x.Id == item.Id && x.SkuId == item.SkuId && x.Unit == item.Unit) == 0)
                {
                    splitList.Add(split);//实际参与组合的单品集合
                }

            }
        }

        public static PtypeShowEntity GetNewPtypeShowEntityByCombo(PTypeComboEntity combo, int comboCount, List<PtypeShowEntity> splitList)
        {
            // The header row is priced at the combo's TotalPrice per set, with LightTotal covering
            // all sets. For example, TotalPrice 30 and comboCount 2 give 60. PromoVchCode carries
            // the combo ID so the detail rows can be linked back to it.
            PtypeShowEntity entity = new PtypeShowEntity { PromoName = combo.ComboName, FullName = combo.ComboName, IsCombos = true, Count = comboCount, Brand = "套餐", Id = Cuid.NewCuid(), Discount = 1, Price = combo.TotalPrice, P_BarCode = combo.ComboCode, VisBtn = System.Windows.Visibility.Visible, SalePrice = combo.TotalPrice, LightTotal = combo.TotalPrice * comboCount, JPrice = combo.TotalPrice, PromoVchCode = combo.ID, OldPrice = combo.TotalPrice, OldDiscount = 1, Merged = true };

            // Convert.ToUInt64 throws unless combo.ID is a numeric string within ulong range.
            var comboEntity = new ComboShowEntity { PromoName = combo.ComboName, Count = comboCount, Discount = 1, MCode = combo.ComboCode, Id = Convert.ToUInt64(combo.ID) };
            foreach (var item in combo.Details)
            {
                var itemEntity = new List<PtypeShowEntity>();
                // This check covers all details, not just the current one, so a single detail
                // without a SKU switches every detail to matching by product and unit.
                var hasNoSku = combo.Details.Any(x => x.SkuID == "0" || string.IsNullOrEmpty(x.SkuID));
                if (hasNoSku)//按照单位计算
                {
                    //当为原单的时候 按照单位筛选
                    itemEntity =
                        splitList.Where(e => e.Id == item.PTypeID.ToString() && e.Unit == item.Unit).ToList().DeepClone();
                }
                else
                {
                    //否则 按照Skuid 筛选
                    itemEntity =
                        splitList.Where(e => e.Id == item.PTypeID.ToString() && e.SkuId == item.SkuID && e.Unit == item.Unit).ToList().DeepClone();
                }

                // Each matching row is a deep copy, so splitList stays unchanged. Several matches,
                // such as two SKUs under unit matching, each become a detail carrying the full Qty
                // and Total of the combo line.
                foreach (var ptype in itemEntity)
                {
                    ptype.Price = item.Price;
                    ptype.OriginPrice = item.Price;
                    ptype.OldPrice = item.Price;
                    ptype.SalePrice = item.Price;
                    ptype.JPrice = item.Price;
                    ptype.Count = item.Qty;
                    ptype.Discount = 1;
                    ptype.LightTotal = item.Total;
                    ptype.PromoName = combo.ComboName;
                    ptype.PromoVchCode = combo.ID;
                    ptype.IsCombos = true;
                    ptype.PromoVchCode = combo.ID;
                    ptype.Snno = string.Empty;
                    ptype.IsGift = ptype.IsGiveaway = item.IsGift;
                    if (ptype.IsGift)
                    {
                        ptype.PromoName = ptype.PromoName + "[赠品]";
                    }
                    comboEntity.OriginalPTypeComboDetailEntities.Add(ptype);
                }
            }
            // Both properties now point to the same list; AlterMergeComboCount separates them when
            // it scales the list.
            comboEntity.PTypeComboDetailEntities = comboEntity.OriginalPTypeComboDetailEntities;
            entity.ComboEntity = comboEntity;
            // With one set, the details keep their per-set quantities and totals.
            if (comboCount > 1)
                AlterMergeComboCount(entity);
            return entity;
        }

        /// <summary>
        /// 达到促销条件后重建数据！返回选中行的新序号
        /// </summary>
        public static int RebuildByAddList(IList<PtypeShowEntity> ptypeEntityList, List<PtypeShowEntity> addList, List<PtypeShowEntity> notPromoList, int Gobindex)
        {
            // 将原商品列表临时保存
            var tempptypelist = ptypeEntityList.DeepClone();
            // The caller's list is emptied and refilled in place, with addList rows first and then
            // notPromoList rows.
            ptypeEntityList.Clear();

            foreach (var entity in addList)
            {
                ptypeEntityList.Add(entity);
            }

            foreach (var entity in notPromoList)
            {
                ptypeEntityList.Add(entity);
            }

            // The lookup uses the Index values the rows carried before renumbering, so Gobindex is
            // matched against the old numbering.
            var entityIndexafter =
                  ptypeEntityList.Where(x => x.Index == Gobindex).FirstOrDefault();
            //给商品重置id
            int i = 1;
            // Rows are numbered 1 to n in their new order.
            foreach (var item in ptypeEntityList)
            {
                item.Index = i;
                i++;
            }

            PtypeShowEntity entityIndexbefore = null;
            if (entityIndexafter != null)
            {
                entityIndexbefore = ptypeEntityList.Where(x => x.Index == entityIndexafter.Index).FirstOrDefault();
            }

            foreach (var item in ptypeEntityList)
            {
                // Count and prices pass through StringUtils.GetDecimalFormat with 4 places on
                // every row.
                item.Count = StringUtils.GetDecimalFormat(item.Count, 4);
                item.SalePrice = StringUtils.GetDecimalFormat(item.SalePrice, 4);
                item.Price = StringUtils.GetDecimalFormat(item.Price, 4);
                // If the previously selected row is not a combo, the new position is returned; for
                // example, a row that had Index 3 and now sits second returns 2. Otherwise the old
                // Gobindex is returned unchanged.
                if (item == entityIndexbefore)
                {
                    if (!entityIndexbefore.IsCombos)
                    {
                        //重置当前商品
                        Gobindex = item.Index;
                    }
                }
            }
            return Gobindex;
        }

        /// <summary>
        /// 单笔组合促销的时候
        /// </summary>
        /// <param name="arg"></param>
        public static void AlterMergeComboCount(PtypeShowEntity arg)
        {
            // arg.Count is the number of sets, and each detail's Count is treated as the quantity
            // per set.
            decimal beforecount = arg.Count;
            arg.lightTotal = StringUtils.GetDecimalFormat(arg.Count * arg.JPrice, 4);
            if (arg.ComboEntity != null)
            {
                arg.ComboEntity.Count = arg.Count;
                // This unscaled snapshot is restored at the end so that a later call scales from
                // per-set quantities again instead of compounding.
                var beforelist = arg.ComboEntity.OriginalPTypeComboDetailEntities.DeepClone();
                if (arg.ComboEntity.OriginalPTypeComboDetailEntities != null)
                {
                    foreach (var item in arg.ComboEntity.OriginalPTypeComboDetailEntities)
                    {
                        // For example, 2 sets with 3 items per set give Count 6 and LightTotal
                        // JPrice × 6.
                        item.Count = beforecount * item.Count;
                        item.LightTotal = StringUtils.GetDecimalFormat(item.JPrice * item.Count, 4);
                    }
                }
                
                // The scaled list becomes the visible details, while Original keeps the per-set
                // copy taken before scaling.
                arg.ComboEntity.PTypeComboDetailEntities = arg.ComboEntity.OriginalPTypeComboDetailEntities;
                arg.ComboEntity.OriginalPTypeComboDetailEntities = beforelist;
            }
        }

    }
}
