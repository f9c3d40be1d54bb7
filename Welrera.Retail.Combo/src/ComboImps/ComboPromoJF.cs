/*
 * Replaces the cart lines that fill a home-textile combo with one combo line plus leftover lines.
 * OperateOrderPtype first picks the cart lines that match the combo's details. It merges them into
 * one summed line per product, SKU and unit, and finds how many whole combos fit.
 * ExecuteNormalCombo then builds the combo line through GetNewPtypeShowEntityByCombo and adds a
 * leftover line for any surplus quantity. The cart is then rebuilt from those results plus the
 * untouched lines, renumbered, and rounded. Gobindex is the one piece of state kept between calls,
 * and it tracks which line should stay selected.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Entity;
using System.Windows;
using Welrera.Retail.Entity.Enum;

using GalaSoft.MvvmLight;
using Castle.DynamicProxy;



namespace Welrera.Retail.Combo.ComboImps
{
    public class ComboPromoJF : ICombo
    {
        #region ICombo 成员

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // The display name is fixed and does not depend on any combo data.
            get { return "家纺套餐"; }
        }

        /// <summary>
        /// This is the Index of the line to keep in focus. OperateOrderPtype uses it to find that
        /// line before renumbering, then writes back the new Index when that line is not a combo
        /// line.
        /// </summary>
        public int Gobindex { get; set; }

        #endregion

        #region IBusinessPlugin 成员

        /// <summary>
        /// 类型
        /// </summary>
        public BusinessPluginType Type
        {
            get { return BusinessPluginType.ComboPromoFactory; }
        }
        public void Init(ViewModelBase viewModel)
        {


        }

        public PTypeComboTypeEnum PromoType
        {
            // OperateOrderPtype returns without changes for any combo whose ComboType differs from
            // this value.
            get { return PTypeComboTypeEnum.JF; }
        }
        #endregion
        /// <summary>
        /// The AlterCount branch takes no action, so every intercepted call proceeds unchanged.
        /// </summary>
        public void Intercept(IInvocation invocation)
        {
            if (invocation.Method.Name == "AlterCount")
            {
                if (invocation.GetArgumentValue(0).ToString() == "数量")
                {

                }
            }

            invocation.Proceed();
        }


        /// <summary>
        /// 处理购物明细中的家纺套餐
        /// </summary>
        /// <returns></returns>
        public void OperateOrderPtype(PTypeComboEntity promo, IList<PtypeShowEntity> ptypeEntityList)
        {
            // A missing combo, a combo without details, or an empty cart leaves the list
            // untouched.
            if (promo == null || promo.Details == null || !promo.Details.Any())
            {
                return;
            }
            if (promo.ComboType != (int)PromoType)
            {
                return;
            }
            if (ptypeEntityList == null || !ptypeEntityList.Any())
            {
                return;
            }

            var addList = new List<PtypeShowEntity>();

            //获取到所有商品明细中和购物明细重叠的商品。
            var mergeList = ptypeEntityList.Where((e => promo.Details.Count(x => x.PTypeID.ToString() == e.Id.ToString()
                && x.Unit == e.Unit && x.SkuID == e.SkuId && !e.IsBarcodeScale
                && ((e.PromoVchCode == promo.ID.ToString() || string.IsNullOrEmpty(e.PromoVchCode))
                            || (e.IsCombos == false && !string.IsNullOrEmpty(e.PromoVchCode)))) > 0)).ToList();

            //剩余的
            var splitList = ptypeEntityList.Where((e => promo.Details.Count(x => x.PTypeID.ToString() == e.Id.ToString()
                && x.Unit == e.Unit && x.SkuID == e.SkuId && !e.IsBarcodeScale && ((e.PromoVchCode == promo.ID.ToString() || string.IsNullOrEmpty(e.PromoVchCode))
                            || (e.IsCombos == false && !string.IsNullOrEmpty(e.PromoVchCode)))) == 0)).ToList();

            Boolean pass = false;

            int combocount;
            var mList = new List<PtypeShowEntity>();

            // This collapses mergeList into one clone per product, SKU and unit. The clone holds
            // the summed Count and has its promo code cleared so the counting filter accepts it.
            foreach (var entity in mergeList)

            {
                var item = entity.DeepClone();

                var list = mergeList.Where(x => x.Id.ToString() == entity.Id && x.Unit == entity.Unit && x.SkuId == entity.SkuId).ToList();

                if (list != null && list.Any())
                {
                    var sum = list.Sum(x => x.Count);

                    item.Count = sum;

                    item.PromoVchCode = string.Empty;
                    item.PromoName = item.PromoName;
                }
                // When a product appears on several lines, only the first clone is kept, and it
                // already carries the total.
                if (mList.Count(x => x.Id == entity.Id && x.SkuId == entity.SkuId && x.Unit == entity.Unit) == 0)
                {
                    mList.Add(item);
                }
            }

            // If any detail is short of its quantity, the method stops here and the cart stays as
            // it was.
            pass = GetNormalComoboCount(mList, promo, out combocount);

            if (pass == false)
            {
                return;
            }

            ExecuteNormalCombo(ptypeEntityList, mList, addList, promo, combocount);

            //复制
            var oldTempList = ptypeEntityList.DeepClone();

            // The rebuilt order is leftover lines first, then the combo line, then the lines that
            // never matched the combo.
            ptypeEntityList.Clear();

            //从新添加商品明细列表
            foreach (var newEntity in addList)
            {
                ptypeEntityList.Add(newEntity);
            }

            foreach (var newEntity in splitList)
            {
                ptypeEntityList.Add(newEntity);
            }

            // The focused line must be found before renumbering. Leftover lines carry Index 0 and
            // the new combo line has its own Index, so only lines from splitList can match.
            var entityIndexafter = ptypeEntityList.Where(x => x.Index == Gobindex).FirstOrDefault();

            int nIndex = 1;

            foreach (var item in ptypeEntityList)
            {
                item.Index = nIndex;
                nIndex++;
            }

            PtypeShowEntity GoToEntity=null;
            // This is the same object as entityIndexafter, looked up again so its new Index can be
            // read.
            var entityIndexbefore = ptypeEntityList.Where(x => x == entityIndexafter).FirstOrDefault();

            if (entityIndexafter!=null)
            {
                GoToEntity = ptypeEntityList.Where(x => x.Index == entityIndexbefore.Index).FirstOrDefault();
            }

            foreach (var item in ptypeEntityList)
            {
                // Count, SalePrice and Price are rounded to four decimal places on every line
                // after the rebuild.
                item.Count = StringUtils.GetDecimalFormat(item.Count, 4);
                item.SalePrice = StringUtils.GetDecimalFormat(item.SalePrice, 4);
                item.Price = StringUtils.GetDecimalFormat(item.Price, 4);
                item.lightTotal = StringUtils.GetDecimalFormat(item.LightTotal * item.Count, 4);

                // Focus follows the tracked line to its new position unless that line is a combo
                // line.
                if (item==GoToEntity)
                {
                    if (GoToEntity.IsCombos==false)
                    {
                        Gobindex = item.Index;
                    }

                }

            }

        }

        /// <summary>
        /// For each entry carrying UniqueNoList, this copies the combo fields onto every cart line
        /// whose UniqueNo appears there. First throws if no cart line has that UniqueNo.
        /// </summary>
        private void FillComboInfo(IList<PtypeShowEntity> ptypeEntityList, List<PtypeShowEntity> addList)
        {
            if (addList != null && addList.Any())
            {
                foreach (var item in addList)
                {
                    if (item.UniqueNoList != null && item.UniqueNoList.Any())
                    {
                        foreach (var uniqueNo in item.UniqueNoList)
                        {
                            var pEntity = ptypeEntityList.Where(e => e.UniqueNo == uniqueNo).First();
                            //记录使用的套餐id
                            pEntity.PromoVchCode = item.PromoVchCode;

                            pEntity.IsCombos = item.IsCombos;
                            pEntity.Price = item.Price;
                            pEntity.JPrice = item.JPrice;
                            pEntity.PromoName = item.PromoName;
                            pEntity.Discount = item.Discount;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This builds the leftover line. For example, with sum 5 and totalCount 4 the clone gets
        /// Count 1, drops the combo tie, and is priced at SalePrice.
        /// </summary>
        private PtypeShowEntity GetSplitEntity(PtypeShowEntity entity, decimal totalCount, decimal sum)
        {
            var splitPtypeEntity = entity.DeepClone();
            splitPtypeEntity.Index = 0;
            splitPtypeEntity.IsCombos = false;
            splitPtypeEntity.Count = sum - totalCount;
            splitPtypeEntity.PromoName = string.Empty;
            splitPtypeEntity.PromoVchCode = string.Empty;
            //逻辑需要
            splitPtypeEntity.Price = splitPtypeEntity.SalePrice;
            //逻辑需要
            splitPtypeEntity.JPrice = splitPtypeEntity.SalePrice;

            // Barcode-scale items take OldPrice instead of SalePrice.
            if (splitPtypeEntity.IsBarcodeScale)
            {
                splitPtypeEntity.Price = splitPtypeEntity.OldPrice;
            }
            //逻辑需要特价
            splitPtypeEntity.LightTotal = splitPtypeEntity.Count * splitPtypeEntity.SalePrice;


            // Because IsCombos is false and JPrice equals SalePrice, this gives 1.00 whenever
            // SalePrice is positive.
            splitPtypeEntity.Discount = GetDiscount(splitPtypeEntity);

            return splitPtypeEntity;
        }

        /// <summary>
        /// This is the ratio of JPrice to SalePrice, rounded to two places. For example, JPrice 45
        /// with SalePrice 50 gives 0.90. Combo lines and a zero price give 1.
        /// </summary>
        private decimal GetDiscount(PtypeShowEntity addEntity)
        {

            if (addEntity.SalePrice > 0 && addEntity.IsCombos == false)
            {
                return StringUtils.GetDecimalFormat(addEntity.JPrice / addEntity.SalePrice, 2);
            }
            return 1;
        }

        /// <summary>
        /// 获取普通套餐数量
        /// </summary>
        /// <param name="mergeList"></param>
        /// <param name="promo"></param>
        /// <param name="combocount"></param>
        /// <returns></returns>
        private bool GetNormalComoboCount(List<PtypeShowEntity> mergeList, PTypeComboEntity promo, out int combocount)
        {
            combocount = 0;
            var flag = false;
            // combocount becomes the smallest whole multiple over all details. For example, detail
            // A needs 2 of 5 in the cart (2 combos) and detail B needs 1 of 3 (3 combos), so
            // combocount is 2. The first detail that is short returns false.
            foreach (var plan in promo.Details)
            {

                // The line with the largest Count among matching free or same-combo lines decides
                // how many times this detail fits.
                var mergeEntity = mergeList.Where
                    (e => e.Id == plan.PTypeID.ToString() && e.Unit == plan.Unit && e.SkuId == plan.SkuID
                    && (string.IsNullOrEmpty(e.PromoVchCode) || e.PromoVchCode == promo.ID.ToString()))
                    .OrderByDescending(x => x.Count).FirstOrDefault();


                //如果得到该明细的购物类型的中最大的可能的数量还小于明细的需求，则不符合
                if (mergeEntity == null || mergeEntity.Count < plan.Qty)
                {
                    flag = false;
                    break;
                }

                //通过
                flag = true;

                //计算出该商品最多能参加套餐的数量
                if (combocount == 0)
                {
                    combocount = (int)(mergeEntity.Count / plan.Qty);
                }
                else
                {
                    //获取该套餐中各个商品里购物车中的数量与该商品倍数最小的值赋给 combocount
                    if (combocount > (int)(mergeEntity.Count / plan.Qty))
                    {
                        combocount = (int)(mergeEntity.Count / plan.Qty);
                    }
                }

            }
            return flag;
        }

        /// <summary>
        /// The list passed as splitList is the merged list, holding one summed line per product
        /// key. The combo line is appended to addList last, after any leftover lines.
        /// </summary>
        private void ExecuteNormalCombo(IList<PtypeShowEntity> ptypeEntityList, List<PtypeShowEntity> splitList, List<PtypeShowEntity> addList, PTypeComboEntity promo, int combocount)
        {
            #region 套餐条目生成

            //套餐条目
            PtypeShowEntity newEntity = GetNewPtypeShowEntityByCombo(promo, combocount, splitList);

            #endregion

            #region 处理明细中条目

            // Combo lines sort first, then larger counts, then non-giveaways. With merged input
            // there is at most one entry per detail.
            foreach (var pComboDetal in promo.Details)
            {
                //找出所有的该商品的条目
                var entityList =
                    splitList.Where
                    (
                        e => e.Id == pComboDetal.PTypeID.ToString()
                        && e.SkuId == pComboDetal.SkuID
                        && e.Unit == pComboDetal.Unit
                        &&
                        (
                            !(string.IsNullOrEmpty(e.PromoVchCode) == false && e.IsCombos == true)
                    || e.PromoVchCode == promo.ID.ToString()
                        )
                    ).OrderByDescending(x => x.IsCombos).ThenByDescending(x => x.Count).ThenBy(x => x.IsGiveaway).ToList();
                //有的话
                if (entityList != null && entityList.Any())
                {
                    //本次需要的该商品的总数
                    decimal totalPTypeCount = (pComboDetal.Qty * combocount);
                    int i = 0;
                    //已经生成的该商品条目中的数量
                    decimal sum = 0;
                    // Counts accumulate until the need (Qty × combocount) is met. For example, Qty
                    // 2 and combocount 2 need 4; a summed 5 leaves a surplus of 1.
                    for (i = 0; i < entityList.Count; i++)
                    {
                        sum += entityList[i].Count;
                        //如果已经满足总数，多余的拆分
                        if (sum >= totalPTypeCount)
                        {
                            //拆分的数量
                            decimal splitCount = 0;
                            //如果大于
                            if (sum > totalPTypeCount)
                            {
                                splitCount = sum - totalPTypeCount;

                                // The leftover is cloned from the first real cart line of that
                                // product, preferring a non-combo line and falling back to a combo
                                // line.
                                var s = ptypeEntityList.Where(x => !x.IsCombos && x.Id == entityList[i].Id && x.SkuId == entityList[i].SkuId && x.Unit == entityList[i].Unit).FirstOrDefault();
                                if (s == null)
                                {
                                    s = ptypeEntityList.Where(x => x.IsCombos && x.Id == entityList[i].Id && x.SkuId == entityList[i].SkuId && x.Unit == entityList[i].Unit).FirstOrDefault();
                                }
                                else
                                {

                                    // These fields are set before cloning so that GetSplitEntity
                                    // prices the leftover at this line's current Price. The
                                    // original line itself is later removed by the rebuild.
                                    s.OldPrice = s.Price;
                                    s.OldCount = s.Count;
                                    s.IsGiveaway = s.IsGift = false;
                                    s.OldDiscount = s.Discount;
                                    s.SalePrice = s.Price;

                                }
                                //拆分新条目
                                addList.Add(GetSplitEntity(s, totalPTypeCount, sum));
                            }
                            break;
                        }
                    }
                }
            }

            #endregion

            // The combo line goes after the leftovers, which fixes their order in the rebuilt
            // cart.
            addList.Add(newEntity);
        }

        /// <summary>
        /// 生成套餐条目
        /// </summary>
        /// <param name="combo"></param>
        /// <param name="comboCount"></param>
        /// <returns></returns>
        private PtypeShowEntity GetNewPtypeShowEntityByCombo(PTypeComboEntity combo, int comboCount, List<PtypeShowEntity> splitList)
        {
            //套餐条目
            PtypeShowEntity newEntity = new PtypeShowEntity()
            {
                PromoName = combo.ComboName,
                FullName = combo.ComboName,
                IsCombos = true,
                Count = comboCount,
                Brand = "套餐",
                Id = Cuid.NewCuid(),
                Discount = 1m,
                Price = combo.TotalPrice,
                P_BarCode = combo.ComboCode,
                VisBtn = Visibility.Visible,
                SalePrice = combo.TotalPrice,
                LightTotal = combo.TotalPrice * comboCount,
                JPrice = combo.TotalPrice,
                PromoVchCode = combo.ID,
                Merged = true//(UI里历史纪录里显示用)
            };

            // Convert.ToUInt64 throws if combo.ID cannot be read as an unsigned number.
            ComboShowEntity comboEntity = new ComboShowEntity()
            {
                PromoName = combo.ComboName,
                Count = comboCount,
                Discount = 1,
                MCode = combo.ComboCode,
                Id = Convert.ToUInt64(combo.ID)
            };

            //处理套餐条目中明细迭代
            foreach (var item in combo.Details)
            {
                //根据明细找到该商品
                var comboEntityInSplitList = splitList.Where(e => e.Id == item.PTypeID.ToString() && e.SkuId == item.SkuID && e.Unit == item.Unit).First();
                // First cannot fail here for qualifying combos, because GetNormalComoboCount
                // already required a matching line for every detail.
                var entity = comboEntityInSplitList.DeepClone();

                // Each child line is repriced at the detail price. Its Count is comboCount × Qty;
                // for example, Qty 2 with 3 combos gives 6.
                entity.Price = item.Price;
                entity.OriginPrice = item.Price;
                entity.OldPrice = item.Price;
                entity.SalePrice = item.Price;
                entity.JPrice = item.Price;
                //每个销售数量指拆分后数量
                //count为applyCountN指乘上申请的倍数后的数
                entity.Count = (comboCount * item.Qty);
                entity.Discount = 1;
                // The line total comes from the detail's own Total times comboCount, not from
                // Price × Count.
                entity.LightTotal = item.Total * comboCount;
                entity.PromoName = combo.ComboName;
                entity.PromoVchCode = combo.ID;
                entity.IsCombos = true;
                entity.PromoVchCode = combo.ID;
                comboEntity.OriginalPTypeComboDetailEntities.Add(entity);
            }

            //套餐条目集合
            comboEntity.PTypeComboDetailEntities = comboEntity.OriginalPTypeComboDetailEntities;

            // The combo line carries its child lines through ComboEntity.
            newEntity.ComboEntity = comboEntity;

            return newEntity;

        }

    }
}
