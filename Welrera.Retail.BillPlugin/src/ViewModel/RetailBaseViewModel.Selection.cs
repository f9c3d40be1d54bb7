/*
 * This partial view model turns text from the product input box into order lines. The text can
 * resolve to products, serial-numbered products, combos or VIP members. SelectPtype,
 * SelectSnnoPtype and SelectVipMember fill a shared result dictionary and return false once they
 * have opened a picker themselves. SetPtypeList then handles zero or one match, and
 * SetPtypeListByOne offers a choice when several types matched. It also covers the whole-order
 * discount dialog, the requisition window and folding combo component rows into one combo row.
 * These steps share PtypeStr, txtPtypeBox, dataGrid, PTypeModelList, PTypeComboList, Gobindex and
 * GlobalPrmoCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.BillPlugin.Enums;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.BillPlugin.ViewModel.OrderQueryViewModel;

namespace Welrera.Retail.BillPlugin.ViewModel
{


    public partial class RetailBaseViewModel : PtypeShowViewModelBase
    {
        public static string AppWechatType = "weixinpay";
        public static string AppAliPayType = "alipay";

        /// <summary>
        /// Static, so one selected employee is shared by every instance of this view model.
        /// </summary>
        public static EmployeeEntity SelectedEmployeeEntity = null;

        /// <summary>
        /// Static and protected, so derived view models and all instances read and write the same
        /// value.
        /// </summary>
        protected static string number = "";

        private void OpenPreference(object args)
        {
            Type settleViewModelType = null;
            // Any non-null argument other than the "db" marker is cast to Type, so callers must
            // pass either null, "db" or a Type.
            if (args != null && args.ToString() != "db")
            {
                settleViewModelType = (Type) args;
            }

            IsHasPrePms = PermissionBusiness.Instance.HasBenefitPermission(this.orderType);
            var editDisOrPreView = new EditDisOrPreViewNew("整单优惠", orderType, InputPreference, IsHasPrePms,
                arg =>
                {
                    // Blank input counts as zero, so clearing the box removes the discount;
                    // non-numeric text would make Convert.ToDecimal throw.
                    arg = string.IsNullOrWhiteSpace(arg) ? "0" : arg;
                    // The discount may equal but not exceed the order total, e.g. Total 100
                    // accepts 100 and rejects 100.01.
                    if (Convert.ToDecimal(arg) > Convert.ToDecimal(Total))
                    {
                        TipMessageManager.ShowMessage("优惠金额不能大于整单金额");
                    }
                    else
                    {
                        // PreferenceDeduction is zeroed and the input is stored formatted to two
                        // decimals before the settle amount is recomputed from Total, then
                        // bindings and the customer screen are refreshed.
                        this.PreferenceDeduction = 0;
                        string DecimalStr= Welrera.Retail.Common.Utils.StringUtils.GetDecimalFormat( decimal.Parse(arg), 2).ToString();
                        this.InputPreference = DecimalStr;
                        this.SettleContent = GetSettleTotal(this.Total).ToString();

                        RiseChange();
                        SetCusScrenInfo("list");
                    }
                });
          
            // Whatever the dialog result, focus returns to the product input box when the popup
            // closes.
            PopWindowHelperNew.PopWindow(editDisOrPreView, 418, 348, "整单优惠", arg =>
            {
                txtPtypeBox.Focus();
            });
        }

        private void PromoSelected(PTypeComboEntity promo)
        {
            // Return bills reject combos outright, before any combo rows are built.
            if(orderType == VchTypes.RetailBackBill) {
                TipMessageManager.ShowMessage("退货暂不支持套餐，请直接选择商品");
                return;
            }
            // Component rows are built first and the promotion is applied to them; totals, row
            // indices, sorting and screen refresh then work on the final line list.
            SetComboPtypes(promo);

            ExecutePromo(promo);
            SetAllCountAndJtotal(null, "list");
            InitIndex();
            SortPtypeList();
            RiseChange();
            SetCusScrenInfo("list");
        }

        /// <summary>
        /// 向订单中添加一个商品
        /// </summary>
        /// <param name="ptype"></param>
        /// <param name="action"></param>
        private void PtypeSelected(PtypeShowEntity ptype, Action<PtypeShowEntity> action)
        {
            // The promotion list is reloaded from PromoBiz on every product add, so each selection
            // uses the promotions current at that moment.
            PromoList = new PromoBiz(companyId).GetAllErpPromoModels();
            AddPtypeSnno(ptype, action);
        }

        private void PurchaseGoods()
        {
            // Requisitions need a server connection, so the check runs before the permission
            // lookup.
            if (!Welrera.Retail.Services.Core.Utils.ClientUtils.ServerConnected())
            {
                TipMessageManager.ShowMessage("离线不能操作要货，请连接网络！");
                return;
            }

            // Checks permission 2269 for the current user and company, keeps the result in
            // allowRequireView and opens the requisition plugin window only when it is granted.
            allowRequireView = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2269);
            if (allowRequireView)
            {
                PluginWindowHelper.Show("PurchaseGoods", "要货管理", MessageType.None);
                return;
            }
            TipMessageManager.ShowMessage("该登陆账户没有该权限");
        }


        private void SaveHintHandle(string payCode = null, int payType = 0)
        {
            SaveHint();
        }

        /// <summary>
        /// Returns false only when several products matched and the picker was opened with the
        /// search text. A single match stores the PtypeBiz object, not the entity, under the Ptype
        /// key. A null or empty list adds nothing.
        /// </summary>
        private bool SelectPtype(Dictionary<SearchEnums, object> resultDic, PtypeBiz ptypeBiz,
            List<PtypeShowEntity> ptypeEntity)
        {
            if (ptypeEntity != null)
            {
                if (ptypeEntity.Count == 1)
                {
                    resultDic.Add(SearchEnums.Ptype, ptypeBiz);
                }
                else if (ptypeEntity.Count > 1)
                {
                    OpenPtype(PtypeStr);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds the serial-number entry only when a product was found; it always lets the search
        /// continue.
        /// </summary>
        private bool SelectSnnoPtype(Dictionary<SearchEnums, object> resultDic, SerialNoBiz snnoPtypeBiz,
            PtypeShowEntity snnoPtype)
        {
            if (snnoPtype != null)
            {
                resultDic.Add(SearchEnums.SnnoPtype, snnoPtypeBiz);
            }

            return true;
        }

        /// <summary>
        /// One customer is stored directly. Several open the VIP selector with the current search
        /// text, then clear the input and stop the search. No match adds nothing.
        /// </summary>
        private bool SelectVipMember(Dictionary<SearchEnums, object> resultDic, List<CustomerEntity> cus)
        {
            if (cus != null && cus.Any())
            {
                if (cus.Count == 1)
                {
                    resultDic.Add(SearchEnums.VipMember, cus[0]);
                }
                else
                {
                    VipSelector(true, null, ptypeStr);
                    PtypeStr = "";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Zero entries show a not-found message and select the input text for retyping. Exactly
        /// one entry is acted on here and returns false. More than one returns true so
        /// SetPtypeListByOne can ask the user.
        /// </summary>
        private bool SetPtypeList(Dictionary<SearchEnums, object> resultDic, List<PtypeShowEntity> ptypeEntity,
            PTypeComboEntity promo,
            CustomerBiz cusBiz, List<CustomerEntity> cus, PtypeShowEntity snnoPtype)
        {
            if (resultDic.Count == 0)
            {
                TipMessageManager.ShowMessage("商品,套餐或会员不存在(如扫描的序列号，请确认网络已连接)");
                txtPtypeBox.SelectAll();
                return false;
            }

            var getGoodsStcok = new GetGoodsStcok();
            if (resultDic.Count == 1)
            {
                SearchEnums key = resultDic.First().Key;

                if (key == SearchEnums.Ptype)
                {
                    // ptypeEntity[0] exists here because SelectPtype adds the Ptype key only for a
                    // list of exactly one product; stock is requested before the line is added.
                    getGoodsStcok.RequestStockNum(ptypeEntity[0]);
                    PtypeSelected(ptypeEntity[0], AlterPtypeSelected);
                }

                if (key == SearchEnums.SnnoPtype)
                {
                    getGoodsStcok.RequestStockNum(snnoPtype);
                    PtypeSelected(snnoPtype, AlterPtypeSelected);
                }

                if (key == SearchEnums.Promo)
                {
                    PromoSelected(promo);
                    dataGrid.SelectedIndex = 0;
                    // For home-textile users with merged combo rows, the selection moves to the
                    // combo whose code MergeComboPtypes stored in GlobalPrmoCode. Index is
                    // 1-based, so row Index 3 selects grid row 2.
                    if (CurrentAuthHelper.CurrentUser.IsHomeTextile && PTypeModelList.Where(x => x.Merged).Count() > 0)
                    {
                        var ptype = PTypeModelList.Where(x => x.PromoVchCode == GlobalPrmoCode).FirstOrDefault();

                        if (ptype != null)
                        {
                            Gobindex = ptype.Index;
                            dataGrid.SelectedIndex = ptype.Index - 1;
                        }
                    }
                    else
                    {
                        // Otherwise the selection is Gobindex - 2, clamped at zero: Gobindex 1
                        // selects row 0, Gobindex 5 selects row 3.
                        dataGrid.SelectedIndex = Gobindex - 2 < 0 ? 0 : Gobindex - 2;
                    }
                    // Stock is requested for every line in the order, not only the combo's
                    // components.
                    foreach (var pType in PTypeModelList)
                    {
                        getGoodsStcok.RequestStockNum(pType);
                    }


                    UpdateGirdState();
                }

                if (key == SearchEnums.VipMember)
                {
                    // cus[0] is valid because SelectVipMember adds this key only when exactly one
                    // customer matched.
                    VipMemberSelected(cus[0], cusBiz);
                    AfterAlterOrder();
                    UpdateGirdState();
                }


                // Each single-match branch ends by clearing the input and refocusing it, and
                // returns false so no further handling runs.
                PtypeStr = "";
                txtPtypeBox.Focus();

                return false;
            }

            return true;
        }

        private bool SetPtypeListByOne(Dictionary<SearchEnums, object> resultDic,
            List<PtypeShowEntity> ptypeEntity,
            PTypeComboEntity promo,
            CustomerBiz cusBiz, List<CustomerEntity> cus, PtypeShowEntity snnoPtype)
        {
            // With several match types, SearchSelect lets the user choose. Combo and VIP choices
            // run inside its callback, but a product choice is only remembered in ptype.
            if (resultDic.Count > 1)
            {
                PtypeShowEntity ptype = null;
                var searchSelectView = new SearchSelect(resultDic, arg =>
                {
                    if (arg == SearchEnums.Ptype)
                    {
                        ptype = ptypeEntity[0];
                    }

                    if (arg == SearchEnums.SnnoPtype)
                    {
                        ptype = snnoPtype;
                    }

                    if (arg == SearchEnums.Promo)
                    {
                        PromoSelected(promo);
                    }

                    if (arg == SearchEnums.VipMember)
                    {
                        VipMemberSelected(cus[0], cusBiz);
                    }

                    PtypeStr = "";
                    txtPtypeBox.Focus();
                });

                PopWindowHelperNew.PopWindow(searchSelectView, 520, 200, "匹配类型", arg =>
                {
                    // The remembered product is added after the popup closes, so the line is
                    // inserted once the selection window is gone.
                    if (ptype != null)
                    {
                        PtypeSelected(ptype, AlterPtypeSelected);
                    }

                    // When the popup closes with a false result, focus is put back on the input
                    // box.
                    if (!arg)
                    {
                        txtPtypeBox.Focus();
                    }
                });

                return false;
            }

            return true;
        }

        private void ShortCutPtype(object args)
        {
            // handleType is set before verification, so it is updated even when verification stops
            // the search.
            handleType = HandleType.EnterPtype;
            if (!ShortCutPtypeVerification(args))
                return;

            var ptypeBiz = new PtypeBiz(companyId);
            // Searches products only by PtypeStr, passing null as the second argument, and the
            // result count decides the outcome in ShortCutSelectPtype.
            var resultPtypes = ptypeBiz.GetPTypeModels(PtypeStr, null);

            int ptypeCount = resultPtypes.Count;
            ShortCutSelectPtype(resultPtypes, ptypeCount);
        }

        private bool ShortCutPtypeVerification(object args)
        {
            // When CanEnable is false, product lookup is blocked with a message.
            if (!CanEnable)
            {
                TipMessageManager.ShowMessage("退货调单后不能商品查询选择");
                return false;
            }

            // The "db" argument opens the full product picker with an empty filter instead of
            // searching.
            if (args.ToString() == "db")
            {
                OpenPtype("");
                return false;
            }

            // Whitespace-only input is normalised to an empty string before it is used as the
            // search key.
            if (string.IsNullOrWhiteSpace(PtypeStr))
            {
                PtypeStr = "";
            }

            return true;
        }

        private void ShortCutSelectPtype(List<PtypeShowEntity> ptypeList, int ptypeCount)
        {
            // No match keeps the text selected for retyping. One match refreshes stock, adds the
            // line and clears the box. Several matches open the picker with the text and then
            // clear it.
            if (ptypeCount == 0)
            {
                TipMessageManager.ShowMessage("商品不存在");
                txtPtypeBox.SelectAll();
            }
            else if (ptypeCount == 1)
            {
                var ptypeEntity = ptypeList[0];
                var getGoodsStcok = new GetGoodsStcok();
                getGoodsStcok.RequestStockNum(ptypeEntity);
                PtypeSelected(ptypeEntity, AlterPtypeSelected);
                txtPtypeBox.Clear();
                txtPtypeBox.Focus();
            }
            else
            {
                OpenPtype(PtypeStr);
                PtypeStr = "";
            }
        }

        /// <summary>
        /// Clears the input and change hint and scrolls the selected item into view. For
        /// home-textile users with merged rows it selects Gobindex - 1, which turns the 1-based
        /// index into a grid row.
        /// </summary>
        private void UpdateGirdState()
        {
            PtypeStr = "";
            txtPtypeBox.Focus();
            ClearChangeHint();

            if (this.SelectItem != null) {
                dataGrid.ScrollIntoView(this.SelectItem);
            }

            if (CurrentAuthHelper.CurrentUser.IsHomeTextile && PTypeModelList.Where(x => x.Merged).Count() > 0)
            {
                dataGrid.SelectedIndex = Gobindex - 1;
            }
        }

        /// <summary>
        /// LightTotal is price times count rounded to two decimals, e.g. JPrice 3.333 and Count 3
        /// give 9.999, which becomes 10.00. If either value fails to parse, LightTotal keeps its
        /// old value.
        /// </summary>
        private void UpdatePType(PtypeShowEntity pt)
        {
            var jPrice = pt.JPrice.ToString();
            var count = pt.Count.ToString();
            if (string.IsNullOrWhiteSpace(count))
            {
                pt.LightTotal = 0;
            }
            else
            {
                decimal countDecimal;
                decimal price = 0;
                if (!string.IsNullOrWhiteSpace(count) && decimal.TryParse(count, out countDecimal) &&
                    !string.IsNullOrWhiteSpace(jPrice) && decimal.TryParse(jPrice, out price))
                {
                    pt.LightTotal = StringUtils.GetDecimalFormat(Math.Round(price * countDecimal, 2), 2);
                }
            }
        }

        /// <summary>
        /// Builds one display row for a whole combo. Unit price is lightTotal / count to four
        /// decimals, e.g. 59.90 for 2 sets gives 29.95. Callers must pass count &gt; 0;
        /// MergeComboPtypes calls it only then.
        /// </summary>
        private PtypeShowEntity CreatePtypeCombo(PromotionShowEntity combo, decimal count, decimal lightTotal,
            string propName, string prop1Id)
        {
            Welrera.Retail.Entity.PtypeShowEntity ptypeNew = new Welrera.Retail.Entity.PtypeShowEntity
            {
                Id = combo.Vchcode,
                PromoName = combo.Name,
                ColorStr = "Red",
                IsCombos = true,
                Count = count,
                Discount = 1,
                FullName = combo.Name,
                JPrice = StringUtils.GetDecimalFormat(lightTotal / count, 4),
                SalePrice = StringUtils.GetDecimalFormat(lightTotal / count, 4),
                P_BarCode = combo.MCode,
                Unit1 = "套餐",
                Prop1Id = prop1Id,
                Merged = true,
                Price = StringUtils.GetDecimalFormat(lightTotal / count, 4),
                Prop1Name = propName,
                PromoVchCode = combo.Vchcode,
                VisBtn = Visibility.Visible,
                LightTotal = lightTotal
            };

            return ptypeNew;
        }

        /// <summary>
        /// Component rows of merged combos live in PTypeComboList, keyed by Prop1Id together with
        /// the promotion code.
        /// </summary>
        private List<PtypeShowEntity> GetMergeComboDetail(string prop1Id, string promoVchcode)
        {
            List<PtypeShowEntity> detailList = PTypeComboList.Where(x => (x.Prop1Id == prop1Id) && x.PromoVchCode == promoVchcode)
                .ToList();

            return detailList;

        }

        /// <summary>
        /// Groups unmerged combo component rows by Prop1Id and promotion code. A group whose size
        /// equals the plan's entry count is replaced by one merged row, or added to an existing
        /// merged row for the same combo. If a promotion code is missing from RetailComboList, the
        /// method returns and the remaining rows stay unmerged.
        /// </summary>
        private void MergeComboPtypes(IList<PtypeShowEntity> list = null)
        {

            List<PtypeShowEntity> ptypecomboList = PTypeModelList.Where(x => !x.Merged && x.IsCombos == true).ToList();

            string prmoCode = string.Empty;
            while (ptypecomboList.Count > 0)
            {
                var ptype = ptypecomboList.First();
                var propname = ptype.Prop1Name;

                var list1 = ptypecomboList.Where(x => x.Prop1Id == ptype.Prop1Id && x.PromoVchCode == ptype.PromoVchCode).ToList();
                prmoCode = ptype.Prop1Id;

                if (list1.Any() == true)
                {
                    var promoShowEntity = RetailComboList.Where(x => x.Vchcode == ptype.PromoVchCode).FirstOrDefault();
                    if (promoShowEntity == null)
                    {
                        // Any groups not yet processed are left as individual rows.
                        return;
                    }

                    decimal count = 0;
                    decimal jtotal = 0;
                    decimal lightTotal = 0;

                    // Groups whose size does not match the plan leave count at zero and are not
                    // merged.
                    if (list1.Count == promoShowEntity.PromoShowPlanList.Count)
                    {
                        foreach (PtypeShowEntity entity in list1)
                        {
                            PTypeModelList.Remove(entity);
                            if (count == 0)
                            {
                                // Combo quantity comes from the first row against its plan
                                // quantity, e.g. Count 4 with plan Num 2 gives 2 sets.
                                count = entity.Count / promoShowEntity.PromoShowPlanList.First(x => x.PtypeId == entity.Id && x.Unit == entity.Unit).Num;

                            }

                        }

                        foreach (PtypeShowEntity entity in list1)
                        {
                            jtotal += entity.JPrice * entity.Count / count;
                            // The combo total sums each component's line total rounded to two
                            // decimals.
                            lightTotal += StringUtils.GetDecimalFormat(entity.JPrice * entity.Count, 2);
                        }
                    }

                    if (count > 0)
                    {
                        var comboEntity = CreatePtypeCombo(promoShowEntity, count, lightTotal, propname, ptype.Prop1Id);
                        GlobalPrmoCode = comboEntity.PromoVchCode;

                        var pType = PTypeModelList.Where(x => x.PromoVchCode == promoShowEntity.Vchcode && x.Merged && x.Prop1Id == ptype.Prop1Id).FirstOrDefault();
                        // An existing merged row for the same combo and Prop1Id is enlarged. The
                        // new comboEntity is then discarded and the removed rows are not added to
                        // PTypeComboList.
                        if (pType != null)
                        {

                            //先取出本来该套餐数量的Entity
                            List<PtypeShowEntity> PtypeEntityList = GetMergeComboDetail(ptype.Prop1Id, ptype.PromoVchCode);
                            //找出最小Count的Entity
                            var mincountentity = PtypeEntityList.OrderBy(x => x.Count).FirstOrDefault();
                            //找出最小Enity数量对应数量
                            var stadardep = promoShowEntity.PromoShowPlanList.First(x => x.PtypeId == mincountentity.Id && x.Unit == mincountentity.Unit).Num;
                      
                            //先取得规定该套餐的份数
                            var oldcomboquantity = mincountentity.Count / stadardep;
                            //重新计算该套餐数量
                            var newcomboquantity = oldcomboquantity + count;

                            // Each stored component scales by new over old quantity, e.g. Count 2
                            // at 1 set per plan becomes 3 when 1 set is added.
                            foreach (PtypeShowEntity entity in PtypeEntityList)
                            {
                                entity.Count = entity.Count * newcomboquantity / oldcomboquantity;
                                entity.LightTotal = entity.Count * entity.JPrice;
                            }

                            // The merged row's total is recomputed as Count * JPrice without
                            // rounding.
                            pType.Count += count;
                            pType.LightTotal = pType.Count * pType.JPrice;
                        }
                        else
                        {

                            // A first occurrence adds the combo row to the grid and keeps its
                            // components in PTypeComboList, labelled with the combo name.
                            PTypeModelList.Add(comboEntity);

                            foreach (PtypeShowEntity entity in list1)
                            {
                                entity.PromoName = comboEntity.PromoName;
                            }

                            PTypeComboList.AddRange(list1);
                        }

                    }
                }

                // list1 always contains ptype itself, so every pass shrinks ptypecomboList and the
                // loop ends.
                foreach (var typeShowEntity in list1)
                {
                    ptypecomboList.Remove(typeShowEntity);
                }
            }
          
        }
    }
}
