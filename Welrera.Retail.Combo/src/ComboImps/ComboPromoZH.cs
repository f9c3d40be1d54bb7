/*
 * Applies a fixed product bundle to the cart lines in ptypeEntityList. OperateOrderPtype splits
 * the cart into lines that can join the bundle and the rest. It has ComboHelper fold the eligible
 * lines into per-product totals and per-SKU rows, then asks GetNormalComoboCount how many whole
 * bundles the totals allow. When any detail falls short it returns before writing to the cart.
 * Otherwise ExecuteNormalCombo builds the bundle line plus leftover rows, and
 * ComboHelper.RebuildByAddList replaces the cart contents and renumbers them, carrying the
 * selected-line number in Gobindex through the rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Castle.DynamicProxy;
using GalaSoft.MvvmLight;

namespace Welrera.Retail.Combo.ComboImps
{
    /// <summary>
    /// Gobindex is the only state kept between calls: OperateOrderPtype passes it to
    /// RebuildByAddList and stores the number it returns, which stays the same when the selected
    /// line cannot be found or is a bundle line.
    /// </summary>
    public class ComboPromoZH : ICombo
    {
        #region IBusinessPlugin

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return "商品套餐"; }
        }

        /// <summary>
        /// 当前选中商品的序号
        /// </summary>
        public int Gobindex { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public BusinessPluginType Type
        {
            get { return BusinessPluginType.MAIN; }
        }

        /// <summary>
        /// 套餐枚举类型
        /// </summary>
        public PTypeComboTypeEnum PromoType
        {
            // OperateOrderPtype compares each combo's ComboType with this value and ignores combos
            // of any other type.
            get { return PTypeComboTypeEnum.ZH; }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="viewModel"></param>
        public void Init(ViewModelBase viewModel)
        {
        }

        /// <summary>
        /// 截获加单数量
        /// </summary>
        /// <param name="invocation"></param>
        public void Intercept(IInvocation invocation)
        {
            // Calls are always forwarded to the target; this check does nothing else.
            if (invocation.Method.Name == "AlterCount")
            {
                if (invocation.GetArgumentValue(0).ToString() == "数量")
                {
                }
            }
            invocation.Proceed();
        }

        /// <summary>
        /// 执行商品套餐促销
        /// </summary>
        /// <param name="combo"></param>
        /// <param name="ptypeEntityList"></param>
        public void OperateOrderPtype(PTypeComboEntity combo, IList<PtypeShowEntity> ptypeEntityList)
        {
            // 一、判断当前促销参数的合法性
            if (combo == null || combo.Details == null || !combo.Details.Any())
            {
                // A bundle with no details can never be matched, so the cart is left as it is.
                return;//跳出这个方法
            }

            //二、前判断当前套餐是不是执行器类型
            if (combo.ComboType != (int)PromoType) return;
            // An empty cart or a bundle of another type leaves the list untouched.
            if (ptypeEntityList == null || !ptypeEntityList.Any()) return;

            // The two filters below use the same predicate, one of them negated, so each cart line
            // lands in exactly one of addList and notPromoList. A line stays out of the bundle
            // when it is barcode-scale, matches no detail by product and unit, or is already a
            // bundle line under a different code. mergeList will get one row per product and unit
            // with the summed count, which GetNormalComoboCount reads.
            List<PtypeShowEntity> mergeList = new List<PtypeShowEntity>();
            // splitList will get one row per product, SKU and unit; GetNewPtypeShowEntityByCombo
            // and the greedy pass in ExecuteNormalCombo both draw from it.
            List<PtypeShowEntity> splitList = new List<PtypeShowEntity>();
            // alteredAddList collects the leftover rows and the bundle line that take the place of
            // the eligible lines once the cart is rebuilt.
            List<PtypeShowEntity> alteredAddList = new List<PtypeShowEntity>();

            //符合套餐明细的商品（非称重，未参与其他促销或参与本套餐）
            List<PtypeShowEntity> addList = ptypeEntityList.Where(e => combo.Details.Where(x =>
                x.PTypeID.ToString() == e.Id.ToString() && x.Unit == e.Unit && !e.IsBarcodeScale &&
                (e.PromoVchCode == combo.ID.ToString() || string.IsNullOrEmpty(e.PromoVchCode) ||
                 (!e.IsCombos && !string.IsNullOrEmpty(e.PromoVchCode)))).Count() > 0).ToList();

            // 保存不参与促销的对象 不然 会丢失
            List<PtypeShowEntity> notPromoList = ptypeEntityList.Where(e => combo.Details.Where(x =>
                x.PTypeID.ToString() == e.Id.ToString() && x.Unit == e.Unit && !e.IsBarcodeScale &&
                (e.PromoVchCode == combo.ID.ToString() || string.IsNullOrEmpty(e.PromoVchCode) ||
                 (!e.IsCombos && !string.IsNullOrEmpty(e.PromoVchCode)))).Count() == 0).ToList();

            //三、根据支持组合的商品，拆分原单与整单
            ComboHelper.SplitPtypeList(addList, splitList, mergeList);

            //四、从商品详情获取次数
            bool enough = false;
            int combocount;
            // combocount only carries a usable number when the call returns true.
            enough = GetNormalComoboCount(mergeList, combo, out combocount);

            //检查最小次数是否足够
            if (!enough)
            {
                // Up to here only clones made by SplitPtypeList have been touched, so returning
                // leaves the cart lines as they were.
                return;
            }

            //五、执行组合优惠
            ExecuteNormalCombo(ptypeEntityList, splitList, alteredAddList, combo, combocount);

            //重建列表
            Gobindex = ComboHelper.RebuildByAddList(ptypeEntityList, alteredAddList, notPromoList, Gobindex);
        }


        /// <summary>
        /// 获取折扣，如果优惠后价格为零 或拆分的时候，都是 原价为零，
        /// 售价为零
        /// </summary>
        private decimal GetDiscount(PtypeShowEntity addEntity)
        {
            //当原售价比零大才开始计算 并且不能是组合商品
            if (addEntity.SalePrice > 0 && !addEntity.IsCombos)
                return StringUtils.GetDecimalFormat(addEntity.JPrice / addEntity.SalePrice, 2);
            else
                return 1;
        }




        /// <summary>
        /// 获取普通套餐可购买数量
        /// </summary>
        /// <param name="mergeList"></param>
        /// <param name="promo"></param>
        /// <param name="combocount"></param>
        /// <returns></returns>
        private bool GetNormalComoboCount(List<PtypeShowEntity> mergeList, PTypeComboEntity promo, out int combocount)
        {
            // combocount stays 0 if the first detail already fails.
            combocount = 0;
            //默认不满足
            var enough = false;

            PtypeShowEntity row;
            //在整单里面进行查询
            foreach (var plan in promo.Details)
            {
                //寻找满足优惠条件的商品，按数量排序
                row =
                    mergeList.Where(
                        e =>
                            e.Id == plan.PTypeID.ToString() && e.Unit == plan.Unit &&
                            (string.IsNullOrEmpty(e.PromoVchCode) || e.PromoVchCode == promo.ID.ToString()))
                        .OrderByDescending(x => x.Count)
                        .FirstOrDefault();
                // One missing or short detail item cancels the whole bundle.
                if (null == row || row.Count < plan.Qty)
                {
                    //存在任何一个不满足则退出，不继续执行
                    enough = false;

                    //撤销本套餐已占用的对象
                    foreach (var merge in mergeList)
                    {
                        // Rows marked as part of this bundle are reset to plain sale lines: price
                        // back to SalePrice, or OldPrice for barcode-scale rows, discount 1, no
                        // promotion name, and the line total recomputed as price times count.
                        if (merge.IsCombos && merge.PromoVchCode == promo.ID.ToString())
                        {
                            merge.PromoVchCode = string.Empty;
                            merge.IsCombos = false;
                            merge.Price = merge.SalePrice;
                            if (merge.IsBarcodeScale)
                            {
                                merge.Price = merge.OldPrice;
                            }
                            merge.Discount = 1;
                            merge.JPrice = merge.Price;
                            merge.LightTotal = merge.JPrice * merge.Count;
                            merge.PromoName = string.Empty;
                        }
                    }

                    // The remaining details are not checked once one fails, and enough stays
                    // false.
                    break;
                }
                // enough is true at the end only if every detail passed its check.
                enough = true;
                //第一次赋值
                if (combocount == 0)
                {
                    // Whole bundles per detail round down, e.g. 7 on hand with 2 needed gives 3;
                    // the smallest over all details is the bundle count.
                    combocount = (int)(row.Count / plan.Qty);
                }
                //取最小次数
                else if (combocount > (int)(row.Count / plan.Qty))
                {
                    // Over details yielding 3 and 2 whole bundles, the count ends at 2.
                    combocount = (int)(row.Count / plan.Qty);
                }
            }

            return enough;
        }

        /// <summary>
        /// 执行普通组合优惠算法，直接使用最小次数全减免
        /// </summary>
        /// <param name="ptypeEntityList"></param>
        /// <param name="splitList"></param>
        /// <param name="addList"></param>
        /// <param name="promo"></param>
        /// <param name="combocount"></param>
        private void ExecuteNormalCombo(IList<PtypeShowEntity> ptypeEntityList, List<PtypeShowEntity> splitList, List<PtypeShowEntity> addList, PTypeComboEntity promo, int combocount)
        {
            //先写入组合优惠对象品牌等于组合
            var comboAddPet = ComboHelper.GetNewPtypeShowEntityByCombo(promo, combocount, splitList);
            // For each detail, its product and unit rows are used up in order until plan.Qty times
            // combocount is reached. The used rows are then represented only by the bundle line;
            // what is over goes into addList. Rows already in this bundle sort first, then larger
            // counts, with giveaways last.
            foreach (var plan in promo.Details)
            {
                //寻找满足优惠条件的对象，按组合状态、数量排序，赠品靠后
                var itemlist = splitList.Where(
                    e =>
                        e.Id == plan.PTypeID.ToString() && e.Unit == plan.Unit &&
                        (!(!string.IsNullOrEmpty(e.PromoVchCode) && e.IsCombos) || e.PromoVchCode == promo.ID.ToString())).
                    OrderByDescending(x => x.IsCombos).ThenByDescending(x => x.Count).ThenBy(x => x.IsGiveaway).
                    ToList() as IList<PtypeShowEntity>;

                //运行开始的时候是先取出对象
                if (itemlist != null && itemlist.Any())
                {
                    //贪婪算法：按顺序累计数量直到满足套餐所需数量，多余部分拆出
                    decimal combocalccount = plan.Qty * combocount;
                    // j ends at the row where the running sum reached the target; that row and all
                    // rows before it are absorbed into the bundle.
                    int j = 0;
                    decimal sum;
                    sum = 0;
                    for (j = 0; j < itemlist.Count; j++)
                    {
                        sum += itemlist[j].Count;
                        decimal change;
                        change = 0;
                        //[ 贪婪算法开始
                        if (sum >= combocalccount)
                        {
                            // When the sum hits the target exactly, nothing is left over on that
                            // line.
                            if (sum > combocalccount)
                            {
                                // For a target of 4 drawn from rows of 3 and 2, the sum goes 3
                                // then 5, so a clone of the second row with count 1 is kept as a
                                // leftover line.
                                change = sum - combocalccount;
                                var entity = itemlist[j].DeepClone();
                                entity.Count = change;
                                addList.Add(entity);
                            }
                            break;
                        }
                        //]

                    }


                    //其余单品原样保留
                    for (j = j + 1; j < itemlist.Count; j++)
                    {
                        // Rows after the one that met the target take no part in the bundle and
                        // are copied over with their full counts.
                        var entity = itemlist[j].DeepClone();
                        addList.Add(entity);
                    }
                }
            }

            // The bundle line goes after the leftovers and becomes one line for all bundles.
            addList.Add(comboAddPet);
        }

    }
    #endregion
}
