/*
 * Applies a combo (bundle) promotion to the line items of a sale. OperateOrderPtype selects the
 * lines whose product and unit appear in the promotion plan. It merges them per product and unit,
 * and per SKU, then runs one of two paths. The home-textile path groups lines by their first
 * property. The normal path counts how many complete sets the lines hold. Either path prices that
 * many units at the plan prices and splits off any surplus at the sale price; afterwards the
 * caller's list is rebuilt with the promo and remainder lines first and the untouched lines after,
 * then renumbered from 1.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Castle.DynamicProxy;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Promo.PromoImps
{
    public class PromoCombo : IPromo
    {
        public string Name
        {
            get { return "套餐"; }
        }

        /// <summary>
        /// Index of the currently selected line. After renumbering, OperateOrderPtype moves it to
        /// that line's new position, but only when the line did not end up as a combo line.
        /// </summary>
        public int Gobindex { get; set; }

        public BusinessPluginType Type
        {
            get { return BusinessPluginType.Promo; }
        }

        public PromoType PromoType
        {
            get
            {
                return Welrera.Retail.Entity.Enum.PromoType.Combo;
            }
        }

        /// <summary>
        /// Set from the promotion's ResultType on the normal path only; the home-textile path
        /// leaves it unchanged.
        /// </summary>
        public PromoResultType PromoResultType { get; set; }

        /// <summary>
        /// 重新加载价格事件
        /// </summary>
        public event PromoReloadDiscountEventHandler ReloadDiscount;

        /// <summary>
        /// Every intercepted call reaches its target through Proceed, whatever the method name or
        /// first argument.
        /// </summary>
        public void Intercept(IInvocation invocation)
        {
            if (invocation.Method.Name == "AlterCount")
            {
                if (invocation.GetArgumentValue(0).ToString()=="数量")//修改数量
                {

                }
            }

            invocation.Proceed();
        }

        public void Init(ViewModelBase viewModel)
        {

        }

        /// <summary>
        /// 促销操作
        /// </summary>
        /// <param name="promo">促销对象</param>
        /// <param name="ptypeEntityList">传入商品集合</param>
        /// <param name="orderPromoPreferences">需要写入orderpromopreference的对象</param>
        /// <param name="vipMember">当前会员</param>
        /// <param name="ptype">查询的商品</param>
        /// <param name="isEnableSerialNo">是否启用串码</param>
        public void OperateOrderPtype(PromotionShowEntity promo, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, CustomerEntity vipMember, PtypeShowEntity ptype, bool isEnableSerialNo, bool isCumulation)
        {
            #region 参数校验

            // Nothing is changed unless there is a plan, the promotion is of the combo type and
            // there are lines to work on.
            if (promo == null || promo.PromoShowPlanList == null || !promo.PromoShowPlanList.Any())
                return;
            if (promo.Type != (int)PromoType)
                return;
            if (ptypeEntityList == null || !ptypeEntityList.Any())
                return;

            #endregion

            // The lines split into two groups. daywork holds lines whose Id and Unit match a plan
            // entry, that are not barcode-scale items, and whose promo code is empty, is this
            // promotion's code, or belongs to a non-combo promotion. other holds every remaining
            // line; it is appended back unchanged at the end.
            var mergeList = new List<PtypeShowEntity>();
            //用该集合用于存储促销的商品信息
            var addList = new List<PtypeShowEntity>();
            //用于存储原始基础商品信息
            var splitList = new List<PtypeShowEntity>();
            //daywork的商品集合
            var daywork = ptypeEntityList.ToList().Where(e => promo.PromoShowPlanList.Count(x => x.PtypeId.ToString() == e.Id.ToString() && x.Unit == e.Unit && !e.IsBarcodeScale && (string.IsNullOrEmpty(e.PromoVchCode) || e.PromoVchCode == promo.Vchcode.ToString() || (!e.IsCombos && !string.IsNullOrEmpty(e.PromoVchCode)))) > 0).ToList();
            //其他的商品集合
            var other = ptypeEntityList.ToList().Where(e => promo.PromoShowPlanList.Count(x => x.PtypeId.ToString() == e.Id.ToString() && x.Unit == e.Unit && !e.IsBarcodeScale && (string.IsNullOrEmpty(e.PromoVchCode) || e.PromoVchCode == promo.Vchcode.ToString() || (!e.IsCombos && !string.IsNullOrEmpty(e.PromoVchCode)))) == 0).ToList();

            #region 将daywork的商品分拆成原始基础商品信息和促销后商品信息

            // Example: daywork lines with Id 1 and unit u, SKU s1 count 2 and SKU s2 count 3.
            // splitList gets one Id 1/u entry with count 5, while mergeList gets an s1 entry with
            // count 2 and an s2 entry with count 3.
            foreach (var entity in daywork)
            {
                var dateworkItem = entity.DeepClone();

                //找到不等于本次促销单据的基础商品信息
                var mergeEntity = daywork.ToList().Where(x => x.Id.ToString() == entity.Id && x.Unit == entity.Unit).ToList();
                // The summed count is stored on the clone, and the promo code is cleared so that
                // this promotion can claim the merged entry.
                if (mergeEntity != null && mergeEntity.Any())
                {
                    var count = mergeEntity.Sum(x => x.Count);
                    dateworkItem.Count = count;
                    dateworkItem.PromoVchCode = string.Empty;

                    dateworkItem.PromoName = PromoUtils.DelCommentPrefix(dateworkItem.PromoName);//取出备注
                }

                // Only the first line per Id and Unit is kept, so duplicate lines
                // contribute once through their summed count.
                if (splitList.Count(x => x.Id == entity.Id && x.Unit == entity.Unit) == 0)
                    splitList.Add(dateworkItem);

                //找到此次促销单据商品
                var promoItem = dateworkItem.DeepClone();
                // The per-SKU entry starts from the product-level clone but has its count replaced
                // by the sum over lines with the same Id, SkuId and Unit.
                var promoEntity = daywork.ToList().Where(x => x.Id.ToString() == entity.Id && x.SkuId == entity.SkuId && x.Unit == entity.Unit).ToList();

                if (promoEntity != null && promoEntity.Any())
                {
                    var count = promoEntity.Sum(x => x.Count);
                    // Collects the serial numbers of all merged lines, so they can later be split
                    // between the promo part and the remainder.
                    promoItem.UniqueNoList = promoEntity.Select(e => e.UniqueNo) != null && promoEntity.Select(e => e.UniqueNo).Any() ? promoEntity.Select(e => e.UniqueNo).ToList() : null;
                    promoItem.Count = count;
                    promoItem.PromoVchCode = string.Empty;
                    promoItem.PromoName = PromoUtils.DelCommentPrefix(dateworkItem.PromoName);//取出备注
                }

                // Duplicate SKU lines are represented once, by the first one met.
                if (mergeList.Count(x => x.Id == entity.Id && x.SkuId == entity.SkuId && x.Unit == entity.Unit) == 0)
                    mergeList.Add(promoItem);
            }
            #endregion

            var isHomeTextile = CurrentAuthHelper.CurrentUser.IsHomeTextile;

            // The home-textile path works on the per-SKU list. The normal path decides feasibility
            // on the per-product list and then applies the prices either per SKU or per original
            // line.
            if (isHomeTextile)
            {
                //若是家纺版,则使用家纺版的套餐逻辑
                MtachListToCombo(ptypeEntityList, mergeList, addList, promo);
            }
            else
            {
                PromoResultType = (PromoResultType)promo.ResultType;
                var comboResultFlag = false;
                int combocount;
                // Feasibility uses the per-product totals, so different SKUs of one product
                // together count towards a plan entry.
                comboResultFlag = GetNormalComoboCount(splitList, promo, out combocount);
                if (!comboResultFlag)
                {
                    //清除全部促销
                    var objlist = ptypeEntityList.Where(x => x.PromoVchCode == promo.Vchcode);
                    // No complete set exists, so every line still tagged with this promotion is
                    // released and the method returns without rebuilding the list.
                    foreach (var obj in objlist)
                    {
                        obj.PromoVchCode = string.Empty;
                        obj.PromoName = string.Empty;
                        obj.IsCombos = false;
                        // The handler runs before the price is restored from OldPrice; JPrice and
                        // the line total are then recomputed from the restored price.
                        if (ReloadDiscount != null)
                            ReloadDiscount(obj);
                        obj.Price = obj.OldPrice;
                        obj.OldDiscount = obj.Discount;
                        obj.JPrice = obj.OldDiscount * obj.Price;
                        obj.lightTotal = obj.Price * obj.Count;
                    }
                    return;
                }

                // With serial numbers enabled, the original lines are used one by one, so that
                // each line keeps its own serial data. The list is JSON-cloned so the lines in
                // daywork are not changed.
                if (isEnableSerialNo)
                {
                    var splitSerialList = DeepClone(daywork);//克隆一个新对象集合,防止引用新对象
                    ExecuteNormalCombo(ptypeEntityList, splitSerialList, addList, promo, combocount);
                }
                else
                    ExecuteNormalCombo(ptypeEntityList, mergeList, addList, promo, combocount);
            }
            var oldEntity = DeepClone(ptypeEntityList);

            // Rebuilds the caller's list in place: promo lines and remainder lines come first,
            // then lines that took no part in the promotion.
            ptypeEntityList.Clear();
            foreach (var p in addList)
            {
                ptypeEntityList.Add(p);
            }

            foreach (var p in other)
            {
                ptypeEntityList.Add(p);
            }


            //重新给index赋值
            var entityIndexafter = ptypeEntityList.Where(x => x.Index == Gobindex).FirstOrDefault();
            // New lines from GetSplitEntity carry Index 0, so indexes are reassigned 1..n here.
            // The selected line was found before this step, using its old index.
            var index = 1;
            foreach (var p in ptypeEntityList)
            {
                p.Index = index;
                index++;
            }
            PtypeShowEntity firstEntity = null;

            var entityIndexbefore = ptypeEntityList.Where(x => x == entityIndexafter).FirstOrDefault();
            if (entityIndexafter != null)
            {
                // The selected line is looked up again by its new index, which is unique after
                // renumbering.
                firstEntity = ptypeEntityList.Where(x => x.Index == entityIndexbefore.Index).FirstOrDefault();
            }
            foreach (var p in ptypeEntityList)
            {
                // Count and prices are passed through GetDecimalFormat with four decimal places.
                p.Count = p.Count.GetDecimalFormat(4);
                p.SalePrice = p.SalePrice.GetDecimalFormat(4);
                p.Price = p.Price.GetDecimalFormat(4);
                // Gobindex follows the selected line only if that line is not a combo line;
                // otherwise it keeps its old value.
                if (p == firstEntity)
                {
                    if (!firstEntity.IsCombos)
                    {
                        Gobindex = p.Index;
                    }
                }
            }
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public T DeepClone<T>(T obj)
        {
            // Copies through a Json.NET round trip, so only what Json.NET serialises is carried
            // over. On any error it logs and returns default(T), which is null for reference
            // types.
            try
            {
                var jsonStr = JsonConvert.SerializeObject(obj);
                return JsonConvert.DeserializeObject<T>(jsonStr);
            }
            catch (Exception e)
            {
                Loger.WriteErrorLog("克隆对象出错", e);
                return default(T);
            }
        }

        #region 家纺套餐促销
        /// <summary>
        /// 填充商品套餐信息
        /// </summary>
        /// <param name="ptypeEntityList"></param>
        /// <param name="addList"></param>
        private void FillComboInfo(IList<PtypeShowEntity> ptypeEntityList, List<PtypeShowEntity> addList)
        {
            // Copies the promotion fields from each entry in addList onto the lines whose UniqueNo
            // is in that entry's serial list. First throws if no line has that serial number.
            if (addList != null && addList.Any())
            {
                foreach (var entity in addList)
                {
                    if (entity.UniqueNoList != null && entity.UniqueNoList.Any())
                    {
                        foreach (var uniqueNo in entity.UniqueNoList)
                        {
                            var ptypeEntity = ptypeEntityList.Where(e => e.UniqueNo == uniqueNo).First();
                            ptypeEntity.PromoVchCode = entity.PromoVchCode;
                            ptypeEntity.IsCombos = entity.IsCombos;
                            ptypeEntity.Price = entity.Price;
                            ptypeEntity.JPrice = entity.JPrice;
                            ptypeEntity.PromoName = entity.PromoName;
                            ptypeEntity.Discount = entity.Discount;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 合并集合之后的套餐处理逻辑
        /// </summary>
        private void MtachListToCombo(IList<PtypeShowEntity> ptypeEntityList, List<PtypeShowEntity> splitList, List<PtypeShowEntity> addList, PromotionShowEntity promo)
        {
            // brandpropItem collects the lines used in a completed set, and prop1Old records the
            // first-property values already grouped. Each Prop1Id group is therefore evaluated
            // once.
            var brandpropItem = new List<PtypeShowEntity>();
            var prop1Old = new List<string>();

            var flag = false;

            //循环遍历该集合,用于清除不符合促销的商品
            splitList.ForEach(x => x.IsCombos = false);
            //进入套餐促销
            foreach (var item in splitList)
            {
                //按属性1来进行分组促销
                var splitbrandprop = splitList.Where(x => x.Prop1Id == item.Prop1Id && !prop1Old.Contains(item.Prop1Id) && !x.Merged && !x.IsCombos).ToList();

                // The group filter tests the current item's Prop1Id against prop1Old. Once a value
                // is recorded, later items with the same Prop1Id get an empty group and do
                // nothing.
                if (!prop1Old.Contains(item.Prop1Id))
                {
                    prop1Old.Add(item.Prop1Id);
                }

                // Within one group, every plan entry must be covered; combocount becomes the
                // smallest floor(count / Num) over the entries. Example: entry A with Num 2 and
                // count 5 gives 2, entry B with Num 1 and count 3 gives 3, so combocount is 2.
                var combocount = 0;
                //遍历该单据明细是否满足所有套餐主体的条件,获取套餐的套组完成次数
                foreach (var plan in promo.PromoShowPlanList)
                {
                    var propEntity = splitbrandprop.OrderByDescending(x => x.Count).Where(e => e.Id == plan.PtypeId.ToString() && e.Unit == plan.Unit && (string.IsNullOrEmpty(e.PromoVchCode) || e.PromoVchCode == promo.Vchcode.ToString())).FirstOrDefault();
                    if (propEntity == null || propEntity.Count < plan.Num)
                    {
                        flag = false;
                        break;
                    }
                    flag = true;

                    // A zero count can only mean this is the first entry, because a covered entry
                    // always gives at least 1.
                    if (combocount == 0)
                    {
                        combocount = (int)(propEntity.Count / plan.Num);
                    }
                    else if (combocount > (int)(propEntity.Count / plan.Num))
                    {
                        combocount = (int)(propEntity.Count / plan.Num);
                    }
                }

                if (flag)
                {
                    //满足促销套组,找到满足条件的原始商品
                    foreach (var plan in promo.PromoShowPlanList)
                    {
                        //找到满足该套组的商品信息
                        var propEntity = splitbrandprop.FirstOrDefault(e => e.Id == plan.PtypeId.ToString() && e.Unit == plan.Unit && (string.IsNullOrEmpty(e.PromoVchCode) || e.PromoVchCode == promo.Vchcode.ToString()));
                        if (propEntity == null)
                            break;

                        // Units that go into the combo for this entry. Example: Num 2 with
                        // combocount 2 gives 4; a count of 5 leaves 1 unit for a remainder line.
                        var totalcount = (plan.Num) * combocount;
                        // A non-combo line in the order is preferred as the source of the
                        // remainder line. Its current price is recorded as SalePrice, so the
                        // remainder is priced at it.
                        if (propEntity.Count > totalcount)
                        {
                            //找到ptypeEntityList中与当前商品信息一致的
                            var orginalEntity = ptypeEntityList.Where(x => !x.IsCombos && x.Id == propEntity.Id && x.SkuId == propEntity.SkuId && x.Unit == propEntity.Unit)
                            .FirstOrDefault();

                            if (orginalEntity == null)
                            {
                                orginalEntity = ptypeEntityList.Where(x => x.IsCombos && x.Id == propEntity.Id && x.SkuId == propEntity.SkuId && x.Unit == propEntity.Unit)
                                .FirstOrDefault();
                            }
                            else
                            {
                                orginalEntity.OldPrice = orginalEntity.Price;
                                orginalEntity.OldCount = orginalEntity.Count;
                                orginalEntity.OldDiscount = orginalEntity.Discount;
                                orginalEntity.SalePrice = orginalEntity.Price;
                            }

                            addList.Add(GetSplitEntity(orginalEntity, totalcount, propEntity.Count));

                        }
                        var orginalEntityCopy = GetOriginalEntity(promo, plan, propEntity);
                        // The combo line is capped at totalcount, and its total is recomputed at
                        // the plan price.
                        orginalEntityCopy.Count = orginalEntityCopy.Count > totalcount ? totalcount : orginalEntityCopy.Count;
                        orginalEntityCopy.LightTotal = orginalEntityCopy.JPrice * orginalEntityCopy.Count;
                        addList.Add(orginalEntityCopy);
                        brandpropItem.Add(propEntity);
                    }
                }
            }

            //循环遍历该订单明细,找出不满足促销要求的商品
            foreach (var re in brandpropItem)
            {
                // Lines used in a set are removed by Index. Whatever is left, including groups
                // that did not complete, is appended unchanged.
                var noBrandpropItem = splitList.Find(x => x.Index == re.Index);
                splitList.Remove(noBrandpropItem);
            }

            //存储剩余商品信息
            addList.AddRange(splitList);
        }
        /// <summary>
        /// 获取原始商品对象
        /// </summary>
        /// <param name="promo"></param>
        /// <param name="plan"></param>
        /// <param name="ptypeEntity"></param>
        /// <returns></returns>
        private PtypeShowEntity GetOriginalEntity(PromotionShowEntity promo, PromotionPlanShowEntity plan, PtypeShowEntity ptypeEntity)
        {
            // Builds a combo line from a clone: it carries this promotion's code, the plan price
            // (OldPrice for barcode-scale items) and the promotion name as a comment prefix.
            // GetDiscount returns 1 for it because IsCombos is set.
            var pEntity = ptypeEntity.DeepClone();
            pEntity.PromoVchCode = promo.Vchcode.ToString();
            pEntity.IsCombos = true;
            pEntity.Price = plan.Price;
            if (pEntity.IsBarcodeScale)
            {
                pEntity.Price = pEntity.OldPrice;
            }
            pEntity.JPrice = pEntity.Price;
            pEntity.LightTotal = pEntity.Count * pEntity.JPrice;
            pEntity.PromoName = PromoUtils.AddCommentPrefix(promo.Name, pEntity.PromoName);
            pEntity.Discount = GetDiscount(pEntity);
            return pEntity;
        }
        /// <summary>
        /// 获取剩余商品对象
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="totalCount"></param>
        /// <param name="sum"></param>
        /// <returns></returns>
        private PtypeShowEntity GetSplitEntity(PtypeShowEntity entity, decimal totalCount, decimal sum)
        {
            // Builds the surplus line. Its count is sum - totalCount, for example 5 - 4 = 1, at
            // the sale price and with no promotion. Index 0 marks it for renumbering.
            var pEntity = entity.DeepClone();
            pEntity.Index = 0;
            pEntity.IsCombos = false;
            pEntity.Count = sum - totalCount;
            pEntity.PromoName = string.Empty;
            pEntity.PromoVchCode = string.Empty;
            pEntity.Price = pEntity.SalePrice;
            pEntity.JPrice = pEntity.SalePrice;
            if (pEntity.IsBarcodeScale)
            {
                pEntity.Price = pEntity.OldPrice;
            }
            pEntity.LightTotal = pEntity.Count * pEntity.SalePrice;
            // JPrice equals SalePrice here, so the result is 1 whether or not SalePrice is
            // positive.
            pEntity.Discount = GetDiscount(pEntity);
            return pEntity;
        }
        /// <summary>
        /// 获取促销折扣
        /// </summary>
        /// <param name="addEntity"></param>
        /// <returns></returns>
        private decimal GetDiscount(PtypeShowEntity addEntity)
        {
            // The ratio JPrice / SalePrice is taken to two decimals only for non-combo lines with
            // a positive SalePrice, for example 8 / 10 = 0.8. All other lines get 1, which also
            // avoids dividing by zero.
            return addEntity.SalePrice > 0 && !addEntity.IsCombos ? (addEntity.JPrice / addEntity.SalePrice).GetDecimalFormat(2) : 1;
        }
        #endregion

        #region 普通套餐促销
        /// <summary>
        /// 获取普通套餐促销次数
        /// </summary>
        private bool GetNormalComoboCount(List<PtypeShowEntity> mergeList, PromotionShowEntity promo, out int combocount)
        {
            // Returns true only when every plan entry finds a matching line with at least Num
            // units. combocount is then the smallest floor(count / Num). Example: Num 3 with count
            // 7 gives 2, and Num 1 with count 5 gives 5, so combocount is 2.
            combocount = 0;
            bool flag = false;
            foreach (var plan in promo.PromoShowPlanList)
            {
                var item = mergeList.Where(e => e.Id == plan.PtypeId.ToString() && e.Unit == plan.Unit && (string.IsNullOrEmpty(e.PromoVchCode) || e.PromoVchCode == promo.Vchcode.ToString())).OrderByDescending(x => x.Count).FirstOrDefault();

                if (item == null || item.Count < plan.Num)
                {
                    flag = false;
                    // On the first entry that is not covered, entries in the passed list still
                    // marked as combo lines of this promotion are reset to their plain price with
                    // discount 1. The search then stops.
                    foreach (var add in mergeList)
                    {
                        if (add.IsCombos && add.PromoVchCode == promo.Vchcode.ToString())
                        {
                            add.PromoVchCode = string.Empty;
                            add.IsCombos = false;
                            add.Price = add.SalePrice;
                            if (add.IsBarcodeScale)
                            {
                                add.Price = add.OldPrice;
                            }
                            add.Discount = 1;
                            add.JPrice = add.Price;

                            add.LightTotal = add.JPrice * add.Count;

                            add.PromoName = string.Empty;
                        }
                    }
                    break;
                }
                flag = true;

                if (combocount == 0)
                {
                    combocount = (int)(item.Count / plan.Num);
                }
                else if (combocount > (int)(item.Count / plan.Num))
                {
                    combocount = (int)(item.Count / plan.Num);
                }
            }
            return flag;
        }
        /// <summary>
        /// 执行普通套餐促销
        /// </summary>
        private void ExecuteNormalCombo(IList<PtypeShowEntity> ptypeEntityList, List<PtypeShowEntity> splitList, List<PtypeShowEntity> addList, PromotionShowEntity promo, int combocount)
        {
            //进入套餐促销
            foreach (var plan in promo.PromoShowPlanList)
            {
                // Lines already in another combo promotion are skipped. Combo lines come first,
                // then larger counts, then non-giveaway lines, so existing combo lines are filled
                // first.
                var entityList = splitList.Where(e => e.Id == plan.PtypeId.ToString() && e.Unit == plan.Unit && (!(!string.IsNullOrEmpty(e.PromoVchCode) && e.IsCombos) || e.PromoVchCode == promo.Vchcode.ToString())).OrderByDescending(x => x.IsCombos).ThenByDescending(x => x.Count).ThenBy(x => x.IsGiveaway).ToList();

                if (entityList == null || !entityList.Any())
                    continue;

                // Units of this entry that go into the sets. Lines are consumed in order until the
                // running sum reaches this value.
                var totalcount = plan.Num * combocount;
                var count = 0;
                decimal sum = 0;

                //找到满足套组数量之前的商品信息
                for (count = 0; count < entityList.Count; count++)
                {
                    // Example: totalcount 4 with line counts 3 and 2. The first line goes into the
                    // combo in full (sum 3). The second brings the sum to 5, so 1 unit is split
                    // off as a remainder and 1 unit joins the combo.
                    sum += entityList[count].Count;
                    decimal minuscount = 0;
                    if (sum >= totalcount)
                    {
                        IList<string> uniqueNoList = new List<string>();
                        //只取一个
                        if (sum > totalcount)
                        {
                            minuscount = sum - totalcount;
                            //拆分为两个集合

                            //找到不是本次促销的商品
                            var complexEntity = ptypeEntityList.Where(x => !x.IsCombos && x.Id == entityList[count].Id && x.SkuId == entityList[count].SkuId && x.Unit == entityList[count].Unit).FirstOrDefault();

                            // The remainder is cloned from the matching line in the order. A
                            // non-combo line is preferred, and its current price, count and
                            // discount are snapshotted first, with its gift flags cleared.
                            if (complexEntity == null)
                            {
                                complexEntity = ptypeEntityList.Where(x => x.IsCombos && x.Id == entityList[count].Id && x.SkuId == entityList[count].SkuId && x.Unit == entityList[count].Unit).FirstOrDefault();
                            }
                            else
                            {
                                complexEntity.OldPrice = complexEntity.Price;
                                complexEntity.OldCount = complexEntity.Count;
                                complexEntity.IsGift = complexEntity.IsGiveaway = false;
                                complexEntity.OldDiscount = complexEntity.Discount;
                                complexEntity.SalePrice = complexEntity.Price;
                            }
                            //针对串码进行拆分
                            if (entityList[count].UniqueNoList != null && entityList[count].UniqueNoList.Any() && entityList[count].UniqueNoList.Count >= minuscount)
                            {
                                // The first minuscount serial numbers move to the remainder line.
                                // This happens only when the line has at least that many; the
                                // combo copy keeps the rest.
                                var uniqueNoLists = entityList[count].UniqueNoList.TakeWhile((n, index) => index < minuscount);
                                if (uniqueNoLists != null && uniqueNoLists.Any())
                                {
                                    uniqueNoList = uniqueNoLists.ToList();
                                    complexEntity.UniqueNoList = uniqueNoList;
                                }
                            }

                            addList.Add(GetSplitEntity(complexEntity, totalcount, sum));
                        }
                        var itemCopy = GetOriginalEntity(promo, plan, entityList[count]);
                        // The combo copy keeps only the units not moved to the remainder, and its
                        // total is recomputed.
                        itemCopy.Count = itemCopy.Count - minuscount;
                        itemCopy.LightTotal = itemCopy.JPrice * itemCopy.Count;
                        if (uniqueNoList != null && uniqueNoList.Any())
                        {
                            var items = itemCopy.UniqueNoList.Except(uniqueNoList);
                            itemCopy.UniqueNoList = items == null || !items.Any() ? null : items.ToList();
                        }
                        addList.Add(itemCopy);
                        break;
                    }
                    // The running sum is still below the target, so the whole line joins the combo
                    // at the plan price.
                    var itemCopy1 = GetOriginalEntity(promo, plan, entityList[count]);
                    addList.Add(itemCopy1);
                }

                // Starts after the line that completed the target. If the target was never
                // reached, count is already past the end and nothing runs.
                for (count++; count < entityList.Count; count++)
                {
                    var itemCopy = entityList[count].DeepClone();
                    if (itemCopy.IsBarcodeScale)
                    {
                        itemCopy.Price = itemCopy.OldPrice;
                    }
                    itemCopy.Index = 0;
                    // Lines beyond the target that were tagged with this promotion are returned to
                    // normal pricing. Price comes from OriginPrice and the discount from
                    // OldDiscount.
                    if (itemCopy.PromoVchCode == promo.Vchcode)
                    {
                        itemCopy.IsGift = itemCopy.IsGiveaway = false;
                        itemCopy.IsCombos = false;
                        itemCopy.PromoName = string.Empty;
                        itemCopy.PromoVchCode = string.Empty;
                        itemCopy.JPrice = itemCopy.SalePrice;
                        itemCopy.Price = itemCopy.OriginPrice;
                        itemCopy.Discount = itemCopy.OldDiscount;
                        itemCopy.LightTotal = itemCopy.Count * itemCopy.JPrice;
                    }
                    addList.Add(itemCopy);
                }
            }
        }
        #endregion
        #region 集分宝特殊的套餐促销
        private void SortJfComboList()
        {
        }
        #endregion
    }
}
