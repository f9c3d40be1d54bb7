/*
 * Applies a normal combo promotion to a cashier line list in place. OperateOrderPtype picks the
 * lines that match the promo's details and totals them per product, SKU and unit. It then asks
 * GetNormalComoboCount how many whole combos fit. If at least one fits, ExecuteNormalCombo
 * collects the leftover quantities plus one new combo line, ComboHelper rebuilds the list from
 * them and the unmatched lines, and MergeComboCount folds repeated lines of this promo into one.
 * Intercept passes every intercepted call on unchanged through Proceed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Combo;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;

using GalaSoft.MvvmLight;

namespace Welrera.Retail.Combo.ComboImps
{
    /// <summary>
    ///     普通套餐
    /// </summary>
    public class ComboPromo : ICombo
    {
        #region ICombo 成员

        public string Name
        {
            get { return "普通套餐"; }
        }

        /// <summary>
        /// Carried across calls: OperateOrderPtype passes it to ComboHelper.RebuildByAddList and
        /// stores the value that call returns.
        /// </summary>
        public int Gobindex { get; set; }

        public BusinessPluginType Type
        {
            get { return BusinessPluginType.F2Help; }
        }

        public PTypeComboTypeEnum PromoType
        {
            // OperateOrderPtype handles only promos whose ComboType equals this value cast to int.
            get { return PTypeComboTypeEnum.CCC; }
        }

        public void Init(ViewModelBase viewModel)
        {
        }

        public void Intercept(Castle.DynamicProxy.IInvocation invocation)
        {
            if (invocation.Method.Name == "AlterCount")
            {
                if (invocation.GetArgumentValue(0).ToString() == "数量")
                {
                }
            }
            // Proceed runs the intercepted method in every case, so this interceptor does not
            // alter calls.
            invocation.Proceed();
        }

        public void OperateOrderPtype(PTypeComboEntity promo, IList<PtypeShowEntity> ptypeEntityList)
        {
            // The list stays unchanged when the promo is null or has no details, when it belongs
            // to another combo type, or when the list is null or empty.
            if (promo == null || promo.Details == null || !promo.Details.Any())
            {
                return;
            }

            if (promo.ComboType != (int) PromoType)
            {
                return;
            }

            if (ptypeEntityList == null || !ptypeEntityList.Any())
            {
                return;
            }

            //需要组合的商品
            List<PtypeShowEntity> mergeList = new List<PtypeShowEntity>();
            //不满足套餐的商品
            List<PtypeShowEntity> noMergeList = new List<PtypeShowEntity>();
            // 收银列表中受控的菜品
            List<PtypeShowEntity> noPromoSPTypes = ptypeEntityList.Where(e => 
                                promo.Details.Count(x => x.PTypeID.ToString() == e.Id
                                  && x.SkuID == e.SkuId
                                  && x.Unit == e.Unit
                                  && e.IsBarcodeScale == false
                                  && (e.PromoVchCode == promo.ID.ToString() || string.IsNullOrEmpty(e.PromoVchCode) || (e.IsCombos == false && !string.IsNullOrEmpty(e.PromoVchCode))
                                      )) > 0).ToList();
            // 收银列表中未参加活动的菜品
            List<PtypeShowEntity> noVouchPtypes = ptypeEntityList.Where(e => 
                                promo.Details.Count(x => x.PTypeID.ToString() == e.Id
                                  && x.SkuID == e.SkuId
                                  && x.Unit == e.Unit
                                  && e.IsBarcodeScale == false
                                  && (e.PromoVchCode == promo.ID.ToString() || string.IsNullOrEmpty(e.PromoVchCode) || (e.IsCombos == false && !string.IsNullOrEmpty(e.PromoVchCode))
                                      )) == 0).ToList();
            // 将受控菜品按活动菜品明细分类（商品ID，单位，商品，条码属性相同的菜品归到一组）
            foreach (var entity in noPromoSPTypes)
            {
                // Candidate lines match a detail on product ID, SKU and unit and are not
                // barcode-scale. Their promo code must be this promo's ID, empty, or set on a
                // non-combo line; all other lines are kept as noVouchPtypes for the rebuild. Each
                // candidate key gets a clone whose Count is the sum over every candidate with that
                // key, with promo code and name cleared. For example, lines of 2 and 3 for one key
                // give an entry of 5.
                var plantypeEntity = entity.DeepClone();
                List<PtypeShowEntity> mergePTypes =
                    noPromoSPTypes.Where(x => x.Id == entity.Id && x.Unit == entity.Unit && x.SkuId == entity.SkuId).ToList();
                if (mergePTypes != null && mergePTypes.Any())
                {
                    //计算数量
                    decimal total = mergePTypes.Sum(x => x.Count);

                    plantypeEntity.Count = total;

                    plantypeEntity.PromoVchCode = string.Empty;
                    plantypeEntity.PromoName = string.Empty;
                }



                // Only the first candidate of each key is added, so repeated lines of a key yield
                // a single aggregated entry.
                if (noMergeList.Count(x => x.Id == entity.Id && x.SkuId == entity.SkuId && x.Unit == entity.Unit) == 0)
                {
                    noMergeList.Add(plantypeEntity);
                }
            }

            bool isCombo = false;

            #region 计算满足套餐的组合数量

            //满足当前套餐的组合数量
            int combocount;
            // combocount receives how many whole combos the aggregated quantities allow; if none
            // fit, the list is left as it was.
            isCombo = GetNormalComoboCount(noMergeList, promo, out combocount);

            if (!isCombo)
            {
                return;
            }
            #endregion

            #region 执行要增加的商品
            // mergeList receives the uncombined remainders of the matched lines, followed by the
            // new combo line.
            ExecuteNormalCombo(ptypeEntityList, noMergeList, mergeList, promo, combocount);

            #endregion
            #region 重新构造列表
            // The remainders, the lines that matched no detail and the current index go to
            // ComboHelper.RebuildByAddList, whose result becomes the next Gobindex.
            Gobindex = ComboHelper.RebuildByAddList(ptypeEntityList, mergeList, noVouchPtypes, Gobindex);

            #endregion

            //合并购买数量
            MergeComboCount(ptypeEntityList, promo);
        }

        #endregion

        /// <summary>
        ///     获取满足组合的数量
        /// </summary>
        private bool GetNormalComoboCount(List<PtypeShowEntity> mergeList, PTypeComboEntity promo, out int combocount)
        {
            // For each detail, the largest matching aggregated entry is used; a missing entry or
            // one below Qty ends the check with false. Otherwise combocount is the smallest
            // truncated Count / Qty across details. For example, details A×2 and B×1 with entries
            // A=5 and B=3 give quotients 2 and 3, so combocount is 2.
            combocount = 0;
            //是否满足条件
            bool isCombos = false;

            //计算满足套餐的组合数量
            foreach (PTypeComboDetailEntity plan in promo.Details)
            {
                PtypeShowEntity entityDetal = mergeList.Where(e => e.Id == plan.PTypeID.ToString() && 
                    e.Unit == plan.Unit 
                    && e.SkuId == plan.SkuID 
                    && (string.IsNullOrEmpty(e.PromoVchCode) || e.PromoVchCode == promo.ID.ToString()))
                    .OrderByDescending(x => x.Count)
                    .FirstOrDefault();

                //是否满足当前组合
                if (entityDetal == null || entityDetal.Count < plan.Qty)
                {
                    isCombos = false;
                    break;
                }

                //如果满足当前组合，计算满足的组合数
                isCombos = true;
                // A passing entry has Count ≥ Qty, so every quotient is at least 1 and zero only
                // marks the first detail.
                if (combocount == 0)
                {
                    combocount = (int) (entityDetal.Count/plan.Qty);
                }
                else
                {
                    if (combocount > (int) (entityDetal.Count/plan.Qty))
                    {
                        combocount = (int) (entityDetal.Count/plan.Qty);
                    }
                }
            }
            return isCombos;
        }

        /// <summary>
        ///     执行增加商品
        /// </summary>
        private void ExecuteNormalCombo(IList<PtypeShowEntity> ptypeEntityList, List<PtypeShowEntity> mergeList, List<PtypeShowEntity> addList, PTypeComboEntity promo,
            int combocount)
        {
            //增加套餐菜品
            PtypeShowEntity entityAdd = ComboHelper.GetNewPtypeShowEntityByCombo(promo, combocount, mergeList);

            #region 重新构造参加套餐的数量为组合的数量
            // For each detail, matching original lines are ordered combo lines first, then by
            // larger Count, then non-giveaway before giveaway. They are consumed in that order
            // until Qty × combocount is reached. Fully consumed lines stay out of addList; the
            // line that overshoots adds a clone holding only the excess, and every later line is
            // added whole.
            foreach (var pComboDetal in promo.Details)
            {
                //满足组合中的商品
                var plans = ptypeEntityList.Where(e => e.Id == pComboDetal.PTypeID.ToString()
                && e.SkuId == pComboDetal.SkuID
                && e.Unit == pComboDetal.Unit
                && e.IsBarcodeScale == false
                && (string.IsNullOrEmpty(e.PromoVchCode) || !e.IsCombos || e.PromoVchCode == promo.ID.ToString()))
                .OrderByDescending(x => x.IsCombos)
                .ThenByDescending(x => x.Count)
                .ThenBy(x => x.IsGiveaway).ToList();

                //需要组合几个的商品数量
                if (plans != null && plans.Any())
                {
                    decimal needCombocount = pComboDetal.Qty*combocount;
                    int totalcount = 0;
                    decimal leadToCountTotal = 0;
                    for (totalcount = 0; totalcount < plans.Count; totalcount++)
                    {
                        leadToCountTotal += plans[totalcount].Count;
                        decimal differenceQty = 0;
                        //大于需要套餐的商品数量则退出
                        if (leadToCountTotal >= needCombocount)
                        {
                            //大于、拆单并退出
                            if (leadToCountTotal > needCombocount)
                            {
                                differenceQty = leadToCountTotal - needCombocount;
                                //拆分一下
                                var plantypeEntity = plans[totalcount].DeepClone();
                                plantypeEntity.Count = differenceQty;
                                addList.Add(plantypeEntity);

                                if (plans.Count > totalcount)
                                {
                                    totalcount++;
                                    for (; totalcount < plans.Count; totalcount++)
                                    {
                                        addList.Add(plans[totalcount]);
                                    }
                                }
                                break;
                            }
                            //等于、退出并且将剩下的商品加到列表中
                            if (plans.Count > totalcount + 1)
                            {
                                // On an exact match the remaining lines are added untouched, and
                                // totalcount ends at plans.Count, which also ends the outer loop.
                                totalcount++;
                                for (; totalcount < plans.Count; totalcount++)
                                {
                                    addList.Add(plans[totalcount]);
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            //加入套餐商品
            addList.Add(entityAdd);
        }

        /// <summary>
        /// 合并购买数量
        /// </summary>
        private void MergeComboCount(IList<PtypeShowEntity> ptypeEntityList, PTypeComboEntity promo)
        {
            // Collects merged lines carrying this promo's ID. With two or more, the first in list
            // order keeps the summed count and the others are removed from the list.
            List<PtypeShowEntity> ptypeShows =
                ptypeEntityList.Where(x => x.PromoVchCode == promo.ID && x.Merged).ToList();
            if (ptypeShows != null && ptypeShows.Count > 1)
            {
                PtypeShowEntity firstMergeObj =
                    ptypeEntityList.First(x => x.PromoVchCode == promo.ID && x.Merged);
                decimal sumCount = ptypeShows.Sum(x => x.Count);
                // The total is computed from the first line's count after it is raised to the
                // summed count.
                firstMergeObj.Count = sumCount;
                firstMergeObj.lightTotal = StringUtils.GetDecimalFormat(firstMergeObj.Count*firstMergeObj.JPrice, 4);
                //不是指创建出来的组合
                if (firstMergeObj.ComboEntity != null)
                {
                    // The per-combo details are cloned before scaling so the unscaled originals
                    // can be restored afterwards.
                    IList<PtypeShowEntity> cachePlanList =
                        firstMergeObj.ComboEntity.OriginalPTypeComboDetailEntities.DeepClone();

                    firstMergeObj.ComboEntity.Count = sumCount;
                    firstMergeObj.Count = sumCount;
                    if (firstMergeObj.ComboEntity.OriginalPTypeComboDetailEntities != null)
                    {
                        foreach (PtypeShowEntity newPlan in firstMergeObj.ComboEntity.OriginalPTypeComboDetailEntities)
                        {
                            // Each original detail count is multiplied by the merged count; for
                            // example, a per-combo count of 2 becomes 6 when sumCount is 3.
                            newPlan.Count = sumCount*newPlan.Count;
                            newPlan.LightTotal = StringUtils.GetDecimalFormat(newPlan.JPrice*newPlan.Count, 4);
                        }
                    }
                    // The scaled details become the current ones, and the pre-scaling clone is put
                    // back as the originals, so a later merge scales from per-combo counts again.
                    firstMergeObj.ComboEntity.PTypeComboDetailEntities = firstMergeObj.ComboEntity.OriginalPTypeComboDetailEntities;
                    firstMergeObj.ComboEntity.OriginalPTypeComboDetailEntities = cachePlanList;
                }

                List<PtypeShowEntity> maybeRemoveList =
                       ptypeShows.Where(x => x != firstMergeObj).ToList();
                foreach (PtypeShowEntity ptypeObj in maybeRemoveList)
                {
                    ptypeEntityList.Remove(ptypeObj);
                }
            }
        }
    }
}
