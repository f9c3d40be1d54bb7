/*
 * Builds and rearranges the sales lines of a retail bill held in PTypeModelList. It restores a
 * held bill with its plain and combo lines, adds scanned items (after a serial-number prompt where
 * needed), splits multi-quantity serial-tracked lines into single units, reorders and renumbers
 * the list, and applies a whole-bill discount. Several methods count the rows that have an Id and
 * write the new line at that position, appending only when no blank row remains, so filled lines
 * are expected to come before blank placeholder rows. Line pricing follows one chain: JPrice is
 * Price times the bill discount from InputDiscount rounded to 4 places, and LightTotal is JPrice
 * times Count rounded to 2. Gobindex holds the Index of a followed line and is kept in step when
 * the list is renumbered.
 */
namespace Welrera.Retail.BillPlugin.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Welrera.Retail.BillPlugin.Bussiness;
    using Welrera.Retail.BillPlugin.Model;
    using Welrera.Retail.BillPlugin.View;
    using Welrera.Retail.Common;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Common.Helper;
    using Welrera.Retail.Common.Message;
    using Welrera.Retail.Common.Utils;
    using Welrera.Retail.Entity;
    using Welrera.Retail.Entity.Enum;
    using Welrera.Retail.Entity.ErpPromo;
    using Welrera.Retail.ErpPromo;

    public partial class RetailBaseViewModel : OrderQueryViewModel.PtypeShowViewModelBase
    {
        #region 一些设置

        #region SetGetBill 还原挂单
        /// <summary>
        /// 设置挂单数据 
        /// </summary>
        /// <param name="billModel">订单bill</param>
        private void SetGetBill(OrderBillEntity billModel)
        {
            var biz = new PtypeBiz(companyId);
            //普通商品
            var ptypeShowEntities = billModel.OrderDetails.ToList(); //普通商品
            // All products for the plain lines are loaded in one call. Each line is then matched
            // on Id, Unit and SkuId together, so a line whose unit or SKU is not found locally
            // counts as missing.
            var allptypes = biz.GetPTypeModelByIds(ptypeShowEntities.Select(p => p.Id).ToList());
            var PbillModel = new ComboBiz(companyId);
            foreach (var item in ptypeShowEntities)
            {
                GetStandardAndType(item, biz);
                item.OrderBillId = orderid;
                // Index counts the filled rows already in the list, so it is the line's position.
                item.Index = PTypeModelList.Count(p => !string.IsNullOrEmpty(p.Id)) + 1;
                var ptype = allptypes.FirstOrDefault(p => p.Id == item.Id && p.Unit == item.Unit && p.SkuId == item.SkuId);
                // One missing product aborts the whole restore: the page is cleared, and the
                // remaining lines, the combos and the totals are not processed.
                if (ptype == null)
                {
                    //没找到商品则清除无意义的数据
                    ClearPage(false);
                    TipMessageManager.ShowMessage("本地没有找到商品数据");
                    return;
                }

                item.FullName = ptype.FullName;
                item.UserCode = ptype.UserCode;
                item.P_BarCode = ptype.P_BarCode;
                item.Unit1 = ptype.Unit1;
                item.Prop1Id = ptype.Prop1Id;
                item.Prop2Id = ptype.Prop2Id;
                item.Prop3Id = ptype.Prop3Id;
                item.Prop1Name = ptype.Prop1Name;
                item.Prop2Name = ptype.Prop2Name;
                item.Prop3Name = ptype.Prop3Name;
                item.ProtectDays = ptype.ProtectDays;
                item.SnEnabled = ptype.SnEnabled;
                // OldPrice keeps the held sale price so it can be restored later, as
                // SplitPtypeCount does when a split line drops its promotion.
                item.OldPrice = item.SalePrice;
                priceCalc(item, true);
                // indxe is the number of filled rows. When any blank row exists, the line
                // overwrites the row at that position, which is the first blank only while filled
                // rows come before blanks; otherwise it is appended.
                var indxe = PTypeModelList.Count(p => !string.IsNullOrEmpty(p.Id));
                if (PTypeModelList.Count(m => string.IsNullOrWhiteSpace(m.Id)) > 0)
                {
                    PTypeModelList[indxe] = item;
                }
                else
                {
                    PTypeModelList.Add(item);
                }
            }

            //套餐商品
            var combopro = new List<PtypeShowEntity>();
            // Combo lines were held as member products tagged with the combo Id in PromoVchCode.
            // Each combo is rebuilt here as one merged header row carrying cloned, repriced
            // members; a combo missing locally is skipped with a warning.
            foreach (var item in billModel.ComboShowEntities)
            {
                var combo = PbillModel.GetComboShowEntity(item.Id);
                if (combo == null)
                {
                    TipMessageManager.ShowMessage("本地获取挂单的套餐信息失败，单据可能显示异常，请留意！");
                    continue;
                }
                item.MCode = combo.ComboCode;
                item.PromoName = combo.ComboName;
                item.IsPrintName = combo.IsPrintName;
                item.Price = combo.TotalPrice;
                // Example: a combo with total price 30 held with Count 2 gets Total 60, and its
                // header row gets LightTotal 60.
                item.Total = item.Price * item.Count;
                item.ComboType = combo.ComboType;
                item.Discount = 1;
                var tCount = item.Count;
                var showEntity = new PtypeShowEntity
                {
                    PromoName = combo.ComboName,
                    FullName = combo.ComboName,
                    IsCombos = true,
                    Count = tCount,
                    Brand = "套餐",
                    Id = Cuid.NewCuid(),
                    Discount = 1,
                    Price = combo.TotalPrice,
                    P_BarCode = combo.ComboCode,
                    VisBtn = Visibility.Visible,
                    SalePrice = combo.TotalPrice,
                    LightTotal = combo.TotalPrice * tCount,
                    JPrice = combo.TotalPrice,
                    PromoVchCode = combo.ID,
                    Merged = true,
                };
                var comboEntity = new ComboShowEntity()
                {
                    PromoName = combo.ComboName,
                    Count = tCount,
                    Discount = 1,
                    MCode = combo.ComboCode,
                    Id = Convert.ToUInt64(combo.ID),
                };

                //获取此套餐对应的所有商品
                var comPtypes =
                    PTypeModelList.Where(
                        x =>
                        x.PromoVchCode == item.Id.ToString())
                        .ToList();

                //处理克隆品
                combopro.AddRange(comPtypes);


                // The member rows matched by PromoVchCode stay in the list during this loop and
                // are only cloned; combopro gathers them for removal after all combos are built.
                foreach (var comDetail in combo.Details)
                {

                    var clonePtypes = new List<PtypeShowEntity>();
                    // If any detail of the combo has no SKU (empty or "0"), every detail is
                    // matched on product and unit only; otherwise the SKU must match too. Matches
                    // are deep-cloned, so the repricing below leaves the original rows untouched.
                    if (combo.Details.Any(x => x.SkuID == "0" || string.IsNullOrEmpty(x.SkuID)))
                    {
                        //无规格
                        clonePtypes = comPtypes.Where(e => e.Id == comDetail.PTypeID.ToString() && e.Unit == comDetail.Unit).ToList().DeepClone();
                    }
                    else
                    {
                        //有规格
                        clonePtypes = comPtypes.Where(e => e.Id == comDetail.PTypeID.ToString() && e.SkuId == comDetail.SkuID && e.Unit == comDetail.Unit).ToList().DeepClone();
                    }

                    foreach (var p in clonePtypes)
                    {

                        // Each clone takes the combo's own per-item price, quantity and total,
                        // replacing the prices it had as a plain line.
                        p.Price = comDetail.Price;
                        p.OriginPrice = comDetail.Price;
                        p.OldPrice = comDetail.Price;
                        p.SalePrice = comDetail.Price;
                        p.JPrice = comDetail.Price;
                        p.Count = comDetail.Qty;
                        p.Discount = 1;
                        p.LightTotal = comDetail.Total;
                        p.PromoName = combo.ComboName;

                        p.PromoVchCode = combo.ID;
                        p.IsCombos = true;
                        p.PromoVchCode = combo.ID;
                        p.Snno = string.Empty;
                        // Gift members carry both gift flags, and their promotion name gets a gift
                        // suffix.
                        p.IsGift = p.IsGiveaway = comDetail.IsGift;
                        if (p.IsGift)
                        {
                            p.PromoName += "[赠品]";
                        }

                        comboEntity.OriginalPTypeComboDetailEntities.Add(p);
                    }
                }
                // Both detail properties now refer to the same list, so a change made through one
                // shows through the other.
                comboEntity.PTypeComboDetailEntities = comboEntity.OriginalPTypeComboDetailEntities;
                showEntity.ComboEntity = comboEntity;
                // A combo held with more than one set is passed to AlterMergeComboCount before its
                // header is added.
                if (tCount > 1)
                {
                    AlterMergeComboCount(showEntity);
                }
                PTypeModelList.Add(showEntity);
            }

            foreach (var ss in combopro)
            {
                PTypeModelList.Remove(ss);
            }

            // Promotion and combo lists are reloaded from local data. The bill's discount and
            // preference are then written back as text rounded to 3 and 4 places.
            PromoList = new PromoBiz(companyId).GetAllErpPromoModels();
            var comboIds = billModel.ComboShowEntities.Select(x => x.Id).ToList();
            this.ComboList = new PromoBiz(companyId).GetPtypeComboEntitieByIds(comboIds);
            InputDiscount = billModel.Discount.GetDecimalFormat(3).ToString();
            InputPreference = billModel.Preference.GetDecimalFormat(4).ToString();
            Total = billModel.Total;
            // AllCount sums the quantities of filled rows only, so blank placeholder rows add
            // nothing. For example, lines of 2 and 1.5 plus a combo header of 1 give 4.5.
            AllCount = PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id)).Sum(p => p.Count).GetDecimalFormat(4);
            if (null != billModel && billModel.OrderDetails != null)
            {
                // Stock figures are requested for each plain detail line of the held bill.
                foreach (PtypeShowEntity item in billModel.OrderDetails)
                    new Welrera.Retail.Services.Core.Impl.Query.GetGoodsStcok().RequestStockNum(item);
            }
        }
        #endregion

        /// <summary>
        /// 设置商品信息
        /// </summary>
        /// <param name="pmodel">商品实体</param>
        /// <param name="is13Price">是否是13位条码</param>
        /// <param name="is18">是否是18位条码</param>
        private void SetPmodel(PtypeShowEntity pmodel, bool is18, bool is13Price = false)
        {
            // Merged rows, such as combo headers, are appended as they are and selected. They skip
            // the discount, the pricing and the blank-row placement below.
            if (pmodel.Merged)
            {
                PTypeModelList.Add(pmodel);
                SelectItem = pmodel;
                return;
            }
            // A blank InputDiscount means no discount, so the factor is 1.
            pmodel.Discount = string.IsNullOrWhiteSpace(InputDiscount) ? 1 : decimal.Parse(InputDiscount);
            pmodel.Index = PTypeModelList.Count(p => !string.IsNullOrEmpty(p.Id)) + 1;
            pmodel.JPrice = StringUtils.GetDecimalFormat(pmodel.Price * pmodel.Discount, 4); //!< 单品连乘 折扣和数量 Price 乘以  Discount
            // For 18-digit barcodes LightTotal is left as supplied. Otherwise it is recomputed:
            // Price 12.5 with discount 0.9 gives JPrice 11.25, and with Count 2 gives LightTotal
            // 22.50.
            if (!is18)
            {
                pmodel.LightTotal = StringUtils.GetDecimalFormat((pmodel.JPrice * pmodel.Count), 2); //!< Total 乘以Price 
            }
            // Count is rounded to 3 places only after LightTotal has been computed from the
            // unrounded Count.
            if (is13Price)
            {
                pmodel.Count = StringUtils.GetDecimalFormat(pmodel.Count, 3);
            }

            // When a non-merged blank row exists, the new line fills the row after the last filled
            // one and SelectItem stays unchanged. When the line is appended instead, it becomes
            // the selection.
            int lineNo = PTypeModelList.Count(p => !string.IsNullOrEmpty(p.Id));
            if (PTypeModelList.Count(m => string.IsNullOrEmpty(m.Id) && !m.Merged) > 0)
            {
                PTypeModelList[lineNo] = pmodel;
            }
            else
            {
                PTypeModelList.Add(pmodel);

                SelectItem = pmodel;
            }
        }

        /// <summary>
        /// 设置扩展的商品信息
        /// </summary>
        /// <param name="pmodel">商品实体</param>
        /// <param name="templeItem">模板商品示例</param>
        /// <param name="is13Price">是否是13位条码</param>
        private void SetPmodelExpand(PtypeShowEntity pmodel, PtypeShowEntity templeItem, bool is13Price)
        {
            // Unlike SetPmodel, this method always recomputes LightTotal, always appends the line
            // and does not assign Index.
            pmodel.Discount = string.IsNullOrWhiteSpace(InputDiscount) ? 1 : decimal.Parse(InputDiscount);
            pmodel.JPrice = StringUtils.GetDecimalFormat(pmodel.Price * pmodel.Discount, 4); //!< 单品连乘 折扣和数量 Price 乘以  Discount
            pmodel.LightTotal = StringUtils.GetDecimalFormat((pmodel.JPrice * pmodel.Count), 2); //!< Total 乘以Price 
            if (is13Price)
            {
                pmodel.Count = StringUtils.GetDecimalFormat(pmodel.Count, 3);
            }
            PTypeModelList.Add(pmodel);

            // The selection is re-applied: the current SelectItem if it is still in the list,
            // otherwise the first row. The list cannot be empty here because a row was just added.
            var selindex = PTypeModelList.IndexOf(SelectItem);
            if (selindex == -1)
            {
                selindex = 0;
            }
            this.SelectItem = PTypeModelList[selindex];
            // Gobindex takes the template line's Index, so that line is the one SortPtypeList
            // follows through renumbering.
            Gobindex = templeItem.Index;
        }

        /// <summary>
        /// 如果启用序列号,则需要输入序列号之后才能扫描下一件商品
        /// </summary>
        /// <param name="pmodel">
        /// The pmodel.
        /// </param>
        /// <param name="is18">
        /// The is 18.
        /// </param>
        /// <param name="is13Price">
        /// The is 13 Price.
        /// </param>
        private void SetSnnoAndBatchPtype(PtypeShowEntity pmodel, bool is18, bool is13Price)
        {
            // The prompt appears only when the product is serial-tracked, the line has no serial
            // yet and the serial column is visible. In every other case the line is added at once.
            if ((pmodel.SnEnabled != (int)SnEnableTypeEnum.UnEnable) && string.IsNullOrWhiteSpace(pmodel.Snno) && (VisiSnno == Visibility.Visible))
            {
                var view = new InputSnno(
                    pmodel,
                    (arg) =>
                    {
                        // The line is added only after a serial is confirmed; a null result or a
                        // closed window adds nothing.
                        if (arg != null)
                        {
                            pmodel.Snno = arg.Snno;
                            this.SetPmodel(pmodel, is18, is13Price);
                            txtPtypeBox.Focus();
                        }
                    });
                PopWindowHelperNew.PopWindow(
                    view,
                    520,
                    200,
                    "请输入（扫描）序列号",
                    arg =>
                    {
                        // Focus returns to the input box when the window closes with false. The
                        // callback above refocuses it after a confirmed serial.
                        if (!arg)
                        {
                            txtPtypeBox.Focus();
                        }
                    });
            }
            else
            {
                this.SetPmodel(pmodel, is18, is13Price);
            }
        }

        /// <summary>
        /// 优惠hander
        /// </summary>
        private void SortPromo()
        {
            // Promotions are ordered by Rulesort ascending, with ties broken by older CreateTime
            // first.
            PromoList = PromoList.OrderBy(x => x.Rulesort).ThenBy(x => x.CreateTime).ToList();
        }
        #endregion

        #region 一些操作

        #region 商品列表的排序
        /// <summary>
        /// 商品列表的排序
        /// </summary>
        private void SortPtypeList()
        {
            //将选中的排在前面
            List<PtypeShowEntity> selectBillProceeds = PTypeModelList.Where(x => x.IsSelected).ToList();
            // Selected rows lead in their current order. The rest put combos first, then promotion
            // lines, then non-gift before gift lines, since false sorts before true.
            var noSel = PTypeModelList.Where(x => !x.IsSelected).OrderByDescending(x => x.IsCombos).ThenByDescending(x => x.IsPromo).ThenBy(x => x.IsGiveaway).ToList();

            selectBillProceeds.AddRange(noSel);
            // A new collection replaces the old one, so anything still holding the previous
            // instance no longer sees the list.
            PTypeModelList = new ObservableCollection<PtypeShowEntity>(selectBillProceeds);

            PtypeShowEntity pModel = null;
            // The followed line is found by its Index before renumbering, because Index is
            // rewritten to the 1-based position just after.
            var target = PTypeModelList.Where(x => x.Index == Gobindex).FirstOrDefault();

            for (int i = 0; i < PTypeModelList.Count; i++)
            {
                PTypeModelList[i].Index = i + 1;
            }

            // After renumbering, Gobindex moves to the followed line's new Index unless that line
            // is a combo. For example, a line with Index 3 sorted to the top gives Gobindex 1. If
            // no line had Index equal to Gobindex, Gobindex stays as it was.
            PtypeShowEntity entityIndexbefore = PTypeModelList.Where(x => x == target).FirstOrDefault();
            if (target != null)
                pModel = PTypeModelList.Where(x => x.Index == entityIndexbefore.Index).FirstOrDefault();

            foreach (PtypeShowEntity item in PTypeModelList)
            {
                if (item == pModel && !pModel.IsCombos)
                {
                    Gobindex = item.Index;
                }
            }
        }
        #endregion

        #region 优惠拆分
        /// <summary>
        /// 优惠拆分
        /// </summary>
        /// <param name="pmodel">商品实体</param>
        /// <returns>拆分后的商品实体</returns>
        private IList<PtypeShowEntity> SplitComboPtype(PtypeShowEntity pmodel)
        {
            // Returns the rows that replace pmodel. With count 1, or for scale, weighed or
            // home-textile goods, it is pmodel itself with a new UniqueNo. When serials are on for
            // it, it is one clone per unit, each with Count 1 and its own UniqueNo. Otherwise it
            // is pmodel unchanged.
            IList<PtypeShowEntity> newItems = new List<PtypeShowEntity>();
            if (pmodel.Count == 1 || pmodel.IsBarcodeScale || pmodel.IsWeight || CurrentAuthHelper.CurrentUser.IsHomeTextile)
            {
                pmodel.UniqueNo = Cuid.NewCuid();
                newItems.Add(pmodel);
                return newItems;
            }
            if (IsEnableSerialNo() && pmodel.SnEnabled != (int)SnEnableTypeEnum.UnEnable)
            {
                // The loop runs while i <= Count, so a Count of 2.5 yields two clones and the
                // fraction is dropped.
                for (int i = 1; i <= pmodel.Count; i++)
                {
                    var newPtype = pmodel.DeepClone();
                    newPtype.UniqueNo = Cuid.NewCuid();
                    newPtype.Count = 1;
                    newItems.Add(newPtype);
                }
            }
            else
            {
                newItems.Add(pmodel);
            }

            return newItems;
        }
        #endregion

        #region 拆分数量为1
        /// <summary>
        /// 拆分数量为1
        /// </summary>
        /// <param name="ptype">商品实体</param>
        private void SplitPtypeCount(PtypeShowEntity ptype)
        {
            // Splits a serial-tracked line into lines of 1 in place: Count-1 clones are appended
            // and the original is cut to 1. A Count of 3 therefore ends as three lines of 1.
            if (IsEnableSerialNo() && ptype.SnEnabled != (int)SnEnableTypeEnum.UnEnable)
            {
                if (!ptype.IsBarcodeScale && !ptype.IsWeight && !CurrentAuthHelper.CurrentUser.IsHomeTextile)
                {
                    //拆分
                    for (int i = 1; i <= ptype.Count - 1; i++)
                    {
                        var newPtype = ptype.DeepClone();
                        newPtype.Count = (1m).GetDecimalFormat(3);
                        newPtype.UniqueNo = Cuid.NewCuid();
                        // Clones get Index -1 rather than a list position.
                        newPtype.Index = -1;
                        newPtype.Price = StringUtils.GetDecimalFormat(newPtype.Price, 4);
                        newPtype.JPrice = StringUtils.GetDecimalFormat(newPtype.JPrice, 4);
                        // A clone keeps its current price only when it is a giveaway with no
                        // PromoVchCode. Otherwise it drops the promotion name and gift flag and
                        // goes back to OldPrice, with JPrice equal to Price.
                        if (!string.IsNullOrEmpty(newPtype.PromoVchCode) || !newPtype.IsGiveaway)
                        {
                            newPtype.PromoName = string.Empty;
                            newPtype.IsGiveaway = false;
                            newPtype.Price = StringUtils.GetDecimalFormat(newPtype.OldPrice, 4);
                            newPtype.JPrice = StringUtils.GetDecimalFormat(newPtype.Price, 4);
                        }
                        // Clones never stay part of a combo.
                        newPtype.IsCombos = false;
                        newPtype.PromoVchCode = string.Empty;
                        newPtype.LightTotal = StringUtils.GetDecimalFormat(newPtype.Count * newPtype.JPrice, 2);
                        PTypeModelList.Add(newPtype);
                    }
                    // The original's LightTotal becomes its JPrice, without the 2-place rounding
                    // the clones get.
                    ptype.Count = 1;
                    ptype.LightTotal = ptype.Count * ptype.JPrice;
                }
            }
        }
        #endregion

        #region 拆分数量为1的处理
        /// <summary>
        /// 拆分数量为1的处理
        /// </summary>
        private void SplitPtypeCountHandle()
        {
            if (PTypeModelList == null || !PTypeModelList.Any())
                return;
            //处理
            if (IsEnableSerialNo())
            {
                // With serial numbers enabled, every row whose Count is not 1 is replaced by one
                // clone per whole unit, each with Count 1. The other fields, LightTotal included,
                // are left as cloned. Rows with a Count of 0 or less produce no clones and so drop
                // out.
                IList<PtypeShowEntity> ptypes = new List<PtypeShowEntity>();
                foreach (var ptype in PTypeModelList)
                {
                    if (ptype.Count == 1)
                    {
                        ptypes.Add(ptype);
                    }
                    else
                    {
                        for (int i = 1; i <= ptype.Count; i++)
                        {
                            var newPtype = ptype.DeepClone();
                            newPtype.Count = 1;
                            ptypes.Add(newPtype);
                        }
                    }
                }
                // The same collection instance is cleared and refilled, unlike SortPtypeList,
                // which swaps in a new one.
                PTypeModelList.Clear();
                foreach (var item in ptypes)
                {
                    PTypeModelList.Add(item);
                }
            }
        }
        #endregion

        #region 右菜单

        #region 开启整单折扣
        /// <summary>
        /// 开启整单折扣
        /// </summary>
        /// <param name="args">
        /// type参数
        /// </param>
        private void OpenDiscount(object args)
        {
            Type type = null;
            if (args != null && args.ToString() != "db")
                type = (Type)args;

            // The user's discount permission for this order type is passed to the dialog along
            // with the current InputDiscount.
            bool isDisAuth = PermissionBusiness.Instance.HasDiscountPermission(orderType);
            var anthui = new EditDisOrPreViewNew("整单折扣", orderType, InputDiscount, isDisAuth,
                    arg =>
                    {
                        // The entered value is rounded to 3 places and stored back as text before
                        // ChangeDiscount applies it. AfterAlterOrder and RiseChange then run, in
                        // that order.
                        decimal newDiscount = (decimal.Parse(arg)).GetDecimalFormat(3);
                        this.InputDiscount = newDiscount.ToString();
                        ChangeDiscount(newDiscount);
                        AfterAlterOrder();
                        RiseChange();
                    });

            // Focus goes back to the input box whenever the window closes.
            PopWindowHelperNew.PopWindow(anthui, 418, 348, "整单折扣", arg => { txtPtypeBox.Focus(); });
        }
        #endregion

        #endregion

        #endregion
    }
}
