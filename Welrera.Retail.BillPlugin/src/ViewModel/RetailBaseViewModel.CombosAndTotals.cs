/*
 * Drives combo viewing, member lookup, scale weighing and settlement for the retail bill screen,
 * and keeps the line list PTypeModelList, its totals and the customer display in step. Rows with
 * an empty Id are placeholders, and the counts and sums here skip them. A merged row stands for a
 * combo, and its price comes from the detail lines in its ComboEntity. SetCombos loads a stored
 * bill into the list and runs priceCalc on each line; SetAllCountAndJtotal recomputes AllCount,
 * Total and SettleContent through CalcComboAndNormal and GetSettleTotal. AfterCheckSveHint sends
 * the total to the screens, may ask for a store password, and then OpenRetailHintPage shows the
 * settlement window.
 */
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.ViewModel.OrderQueryViewModel;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Controls;
using CalcAppNew = Welrera.Retail.Common.Controls.CalcAppNew;
using Welrera.Retail.Common.Controls.Action;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Response;
using ComPos;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.BillPlugin.Enums;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public partial class RetailBaseViewModel : PtypeShowViewModelBase
    {
        /// <summary>
        /// Shows the combo detail window for the selected row. If that row is not merged,
        /// SelectItem moves to the first merged row, or to the row whose Index equals rowIndex when
        /// rowIndex is above zero. If no row is found, a tip is shown and the method stops.
        /// </summary>
        public void ViewComboDetail(int rowIndex = 0)
        {
            // With no selection nothing happens, and the fallback search below does not run.
            if (SelectItem == null)
            {
                return;
            }
            if (!SelectItem.Merged)
            {
                var tempModel = PTypeModelList.FirstOrDefault(x => x.Merged);
                if (rowIndex > 0)
                {
                    tempModel = PTypeModelList.FirstOrDefault(x => x.Index == rowIndex);
                }
                if (tempModel == null)
                {
                    TipMessageManager.ShowMessage("没有套餐明细数据，请重新选择套餐");
                    return;
                }
                SelectItem = tempModel;
            }
            // The window's own callback and the popup's close callback both return focus: to the
            // product input when the page is editable, otherwise to the save button.
            var win = new ComboDetail(SelectItem.ComboEntity, orderType, arg =>
            {
                if (CanEnable)
                    txtPtypeBox.Focus();
                else
                {
                    btnSaveHint.Focus();
                }

            });
            PopWindowHelperNew.PopWindow(win,
                780, 500, "套餐明细", arg =>
                {
                    // Focus is restored only when the popup reports false.
                    if (!arg)
                    {
                        if (CanEnable)
                            txtPtypeBox.Focus();
                        else
                        {
                            btnSaveHint.Focus();
                        }

                    }
                });

        }

        //会员查找
        public void VipSelector(bool allowOffLine = true, object args = null, string userStr = "")
        {
            var centerPingConnected = ClientUtils.ServerConnected();
            // When args is given it must be a Type, and a value of any other type throws
            // InvalidCastException here, before the CanEnable check. The Type is handed to the
            // popup as its offline page.
            var offLinePage = args == null ? null : (Type)args;

            // Member selection is refused on a read-only page.
            if (!CanEnable)
                return;

            var win = new UserSelectorNew(arg =>
            {
                if (arg != null)
                {
                    VipMemberSelected(arg);
                }
                RiseChange();
            }, searchKey: userStr);
            var vipviewmodel = win.DataContext as UserSelectorViewModel;
            // The selector's view model is read right after construction. When the search key is
            // non-blank and UserCount is 1, that member is applied without showing the popup, and
            // the input box is cleared for the next entry.
            if (!string.IsNullOrWhiteSpace(vipviewmodel.SearchKey) && vipviewmodel.UserCount == 1)
            {
                VipMemberSelected(vipviewmodel.UserModels[0]);
                txtPtypeBox.Text = string.Empty;
                txtPtypeBox.Focus();
                RiseChange();
            }
            else
                PopWindowHelperNew.PopWindow(win,
                    700, 420, "会员选择", arg =>
                    {
                        // On cancel the grid selection goes back to the last merged row if there
                        // is one, and otherwise to the row before Gobindex. Both are clamped at
                        // zero. Index is set 1-based in SetCombos, so Index 3 selects grid row 2.
                        if (!arg)
                        {
                            //如果之前PTypeModelList有数据，则重新设置焦点
                            if (PTypeModelList != null && PTypeModelList.Any())
                            {
                                var lastModelMerged = PTypeModelList.Where(m => m.Merged).LastOrDefault();
                                if (lastModelMerged == null)
                                {
                                    dataGrid.SelectedIndex = (Gobindex - 1) < 0 ? 0 : Gobindex - 1;
                                }
                                else
                                {
                                    dataGrid.SelectedIndex = (lastModelMerged.Index - 1) < 0 ? 0 : lastModelMerged.Index - 1;
                                }
                            }
                            //重置会员选择框焦点
                            txtPtypeBox.Text = string.Empty;
                            txtPtypeBox.Focus();
                        }
                    }, false, offLinePage);
        }

        /// <summary>
        /// 电子秤信息获取
        /// </summary>
        /// <param name="ptype"></param>
        /// <param name="action"></param>
        protected virtual void AlterCountBySteel(PtypeShowEntity ptype, Action<PtypeShowEntity> action)
        {
            // Each branch passes ptype on to action. In the two popup branches this happens from
            // the CalcAppNew callback, so it runs when the dialog finishes and not before this
            // method returns.
            try
            {
                if (!ptype.IsWeight)
                {
                    if (action != null)
                        action(ptype);
                    return;
                }

                if (!SysConfigManager.steelConfig.UseSteel)
                {
                    if (action != null)
                        action(ptype);
                    return;
                }

                // Fast mode reads the scale once and shows no dialog. A reading of zero or below
                // leaves Count untouched and does not flag the line as scale-weighed.
                if (SysConfigManager.steelConfig.IsFast)
                {
                    if (!CreateSteelYard())
                    {
                        TipMessageManager.ShowMessage("计价秤配置错误，请重新配置");
                        if (action != null)
                            action(ptype);
                        return;
                    }
                    var weight = steelYard.GetSteelWeight();
                    if (weight>0)
                    {
                        ptype.Count = weight;
                        ptype.IsBarcodeScale = true;
                    }
                    if (action != null)
                        action(ptype);
                }
                else
                {
                    //弹出框
                    if (SysConfigManager.steelConfig.IsPopWeight)
                    {
                        if (!CreateSteelYard())
                        {
                            TipMessageManager.ShowMessage("计价秤配置错误，请重新配置");
                            if (action != null)
                                action(ptype);
                            return;
                        }
                        // A positive reading opens a dialog that is also given a function to
                        // re-read the scale. A reading of zero or below opens a plain quantity
                        // dialog where the count is typed.
                        var weight = steelYard.GetSteelWeight();
                        //实时刷新模式
                        if (weight > 0)
                        {
                            //自动取重则使用新的重量测算,同时更改ptype实体
                            var oldCount = ptype.Count;

                            ptype.Count = weight;
                            ptype.IsBarcodeScale = true;
                            //与弹框界面关联
                            var calcApp = new CalcAppNew(ptype, "数量", VchTypes.RetailBill, false, arg =>
                            {
                                if (arg != null)
                                {

                                    try
                                    {
                                        // On confirm the scale is read again, so the stored count
                                        // is the weight at confirm time and not the first reading.
                                        // A failed read is shown and logged, and the count stays
                                        // as it was.
                                        ptype.Count = steelYard.GetSteelWeight();
                                    }
                                    catch (Exception ex)
                                    {
                                        TipMessageManager.ShowMessage(ex.Message);
                                        Loger.WriteErrorLog("读取电子秤失败", ex);
                                        Loger.WriteErrorLog("inner", ex.InnerException);
                                    }
                                }
                                else
                                {
                                    ptype.Count = oldCount;
                                }
                                if (action != null)
                                {
                                    action(ptype);
                                }
                            }, () => steelYard.GetSteelWeight());

                            PopWindowHelperNew.PopWindow(calcApp, 418,
                                348, "弹框取重",
                                arg =>
                                    txtPtypeBox.Focus()
                            );
                        }
                        else
                        {
                            // Here the reading is zero or below. It is stored as the starting
                            // count, and a confirmed dialog result replaces it with the count the
                            // user entered.
                            ptype.Count = weight;
                            ptype.IsBarcodeScale = true;
                            //与弹框界面关联
                            var calcApp = new CalcAppNew(ptype, "数量", VchTypes.RetailBill, false, arg =>
                            {
                                if (arg != null)
                                {
                                    ptype.Count = arg.Count;
                                }
                                if (action != null)
                                {
                                    action(ptype);
                                }
                            });

                            PopWindowHelperNew.PopWindow(calcApp, 418,
                                348, "弹框取重",
                                arg =>
                                    txtPtypeBox.Focus()
                            );
                        }

                    }
                    else
                    {
                        if (action != null)
                            action(ptype);
                    }


                }
            }
            catch (Exception ex)
            {
                // Any exception is shown and logged, including one from creating or reading the
                // scale. ptype still goes to action with whatever count it holds at that point.
                TipMessageManager.ShowMessage(ex.Message);
                Loger.WriteErrorLog("读取电子秤失败", ex);
                Loger.WriteErrorLog("inner", ex.InnerException);
                if (action != null)
                    action(ptype);
            }
        }

        #region 档案
        /// <summary>
        /// 删除套餐
        /// </summary>
        /// <param name="comboid"></param>
        protected virtual void ClearCombo(string comboid)
        {
        }



        #endregion

        #region 获取积分规则

        protected void GetPointrules(bool isVipCenterConnected)
        {
        }
        #endregion

        /// <summary>
        /// Subtracts the typed preference from the total and passes the result through
        /// GetDecimalFormat(2). An InputPreference that does not parse as a decimal counts as zero.
        /// Example: a total of 105.50 with "5.5" gives 100.00.
        /// </summary>
        protected decimal GetSettleTotal(decimal mytotal)
        {
            decimal fromInput;
            decimal tempPrefenrence = decimal.TryParse(InputPreference, out fromInput) ? fromInput : decimal.Zero;
            var total = mytotal - tempPrefenrence;

            return total.GetDecimalFormat(2);
        }
        
        /// <summary>
        /// 优惠后数字字符串
        /// </summary>
        /// <param name="mytotal"></param>
        /// <returns></returns>
        protected string GetStringSettleTotal(decimal mytotal)
        {
            // Same calculation as GetSettleTotal, returned as text with exactly two decimals
            // through "0.00". A negative result keeps its minus sign.
            decimal fromInput;
            decimal tempPrefenrence = decimal.TryParse(InputPreference, out fromInput) ? fromInput : decimal.Zero;
            var total = mytotal - tempPrefenrence;
            var result = total.GetDecimalFormat(2).ToString("0.00");
            return result;
        }

        protected virtual void OpenRetailHintPage()
        {
            // IsRefund is derived from the order type before the window is built, so the
            // settlement window treats a return bill as a refund.
            orderModel.IsRefund = orderModel.OrderType == (int)VchTypes.RetailBackBill;
            string hint = orderModel.OrderType == (int)VchTypes.RetailBackBill ? "退货结算" : "单据结算";
            var win = new RetailSaveHintNew(orderModel, orderid, canUseBanlace, VipMemberBusiness.VipMemberEntity,
                oldorderentity, pointrules != null && pointrules.Response != null ? pointrules : null, canEnable, (arg,MountReceivable,GiveChange) =>
                {
                    // After a successful settlement the page is cleared first. The amounts just
                    // paid are then shown as last-bill figures, with paid-in equal to receivable
                    // plus change: receivable 95 and change 5 show 100.
                    if (arg)
                    {
                        ClearPage(false);
                        SettlementMountReceivable = MountReceivable.ToString();
                        PaidInAmount = (MountReceivable + GiveChange).ToString();
                        this.GiveChange = GiveChange.ToString();
                        GiveChangeText = " 找零:";
                        PaidInAmountText = " 实收金额：";
                        SettlementMountReceivableText = "上单结算--应收金额：";
                        var model = CustomerScren.viewModel;
                        // A missing customer-screen view model returns from the callback here,
                        // which also skips the focus step below.
                        if (model == null) return;
                        model.VisiHintStr = Visibility.Visible;
                    }
                    if (CanEnable)
                        txtPtypeBox.Focus();
                    else
                    {
                        btnSaveHint.Focus();
                    }
                });
            int w = 920;
            int h = 700;

            // Small windows get an 800x600 dialog instead of 920x700.
            if (WindowHelper.IsSmallWindow)
            {
                w = 800;
                h = 600;
            }

            PopWindowHelperNew.PopWindow(win, w, h, hint, arg =>
            {
                if (!arg)
                {
                    if (CanEnable)
                        txtPtypeBox.Focus();
                    else
                    {
                        btnSaveHint.Focus();
                    }
                }


            });
        }

        /// <summary>
        /// 价格公式计算，数量，金额计算
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isDraft"></param>
        protected virtual void priceCalc(PtypeShowEntity item,bool isDraft=false)
        {
            //转成4位显示
            item.SalePrice= item.SalePrice.GetDecimalFormat(4);
            item.Price = item.Price.GetDecimalFormat(4);
            // For drafts OldPrice keeps its stored value; otherwise it is reset to the rounded
            // Price. OldDiscount and OldCount are reset to the rounded current values in both
            // cases.
            item.OldPrice = isDraft ? item.OldPrice : item.Price;
            item.Discount=item.Discount.GetDecimalFormat(3);
            item.OldDiscount = item.Discount;
            item.Count = item.Count.GetDecimalFormat(4);
            item.OldCount = item.Count;
            // The net unit price is price times discount. For example, 12.5 at discount 0.8 gives
            // 10, and with count 3 the line total is 30.00.
            item.JPrice = (item.Price*item.Discount).GetDecimalFormat(4);
            // For drafts the net price is derived back from the stored line total, so the saved
            // total carries through the recalculation. For example, 30.00 over count 4 gives 7.5,
            // and the total comes back as 30.00. A draft line with count zero throws
            // DivideByZeroException here.
            if (isDraft)
            {
                item.JPrice = (item.LightTotal / item.Count).GetDecimalFormat(4);
            }
            item.LightTotal = (item.JPrice*item.Count).GetDecimalFormat(2);
        }

        /// <summary>
        /// 计算总数量和总价
        /// </summary>
        /// <param name="pmodel"></param>
        /// <param name="type">line 刷新购物车行项目数据 list 票面列表</param>
        protected void SetAllCountAndJtotal(PtypeShowEntity pmodel, string type, OrderBillEntity order=null)
        {
            // AllCount sums quantities over filled rows only. A combo row counts with its own
            // Count, not with its detail lines.
            AllCount =
                PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id)).Select(p => p.Count).Sum()
                    .GetDecimalFormat(4);
            #region 计算总价

            // Total comes from combo detail lines plus plain rows, and SetMPrefenrence runs after
            // it is set, before the settle amount is derived.
            Total = CalcComboAndNormal();
            SetMPrefenrence();

            #endregion
            if (pmodel != null)
                SelectItem = pmodel;
            // SettleContent is Total minus the typed preference, so a Total of 100 with preference
            // "10" gives 90.
            SettleContent = GetSettleTotal(Total).ToString();
            // type is passed through to the customer screen; the callers in this code pass "list".
            SetCusScrenInfo(type);
        }

        //商品套餐总和计算
        private decimal CalcComboAndNormal()
        {
            // Each merged row contributes the sum of its ComboEntity detail lines instead of its
            // own LightTotal. For example, a plain row of 20.00 and a combo with details of 8.00
            // and 12.50 give 40.50. A merged row with a null ComboEntity throws a
            // NullReferenceException here.
            var nomalPtypes =
                   PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id) && !p.Merged).ToList();
            var comboPtypes =
                PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id) && p.Merged).ToList();

            var list = new List<PtypeShowEntity>();
            foreach (var comboPtype in comboPtypes)
            {
                list.AddRange(comboPtype.ComboEntity.PTypeComboDetailEntities);
            }
            list.AddRange(nomalPtypes);


            // Detail lines with an empty Id are dropped at this point as well.
            var total = list.Where(p => !string.IsNullOrEmpty(p.Id)).Select(p => p.LightTotal).Sum().GetDecimalFormat(2);
            return total;
        }
        /// <summary>
        /// Loads a stored bill's lines into the grid. Each line is matched to local product data on
        /// Id, Unit and SkuId, filled with name, codes and properties, and normalised by priceCalc.
        /// It is then written into the first placeholder row, or appended when there is none.
        /// </summary>
        protected void SetCombos(OrderBillEntity billModel, bool isDraft = false)
        {
            PtypeBiz dal = null;
            List<PtypeShowEntity> addList = null;
            if (InputPreference == "0")
            {
                addList = billModel.OrderDetails.ToList();
                dal = new PtypeBiz(companyId);
                foreach (var tempItem in addList)
                {
                    GetStandardAndType(tempItem, dal);
                }
            }
            var orderDetailsByBillId = billModel.ID;
            addList = billModel.OrderDetails.ToList();
            dal = new PtypeBiz(companyId);
            // Product data for all line Ids is fetched in one call and then matched per line.
            var dbModels = dal.GetPTypeModelByIds(addList.Select(p => p.Id).ToList());
            foreach (var item in addList)
            {
                GetStandardAndType(item, dal);
                item.OrderBillId = orderid;
                // Index counts the filled rows already in the list, so it is the line's position.
                item.Index = PTypeModelList.Count(p => !string.IsNullOrEmpty(p.Id)) + 1;
                var dbModel = dbModels.FirstOrDefault(p => p.Id == item.Id && p.Unit == item.Unit&&p.SkuId==item.SkuId);
                // A single unmatched line calls ClearPage(false), shows a tip and returns. This
                // skips the selection, totals and header values below.
                if (dbModel == null)
                {
                    this.ClearPage(false);
                    TipMessageManager.ShowMessage("本地没有找到商品数据");
                    return;
                }

                item.FullName = dbModel.FullName;
                item.UserCode = dbModel.UserCode;
                item.P_BarCode = dbModel.P_BarCode;
                item.Unit1 = dbModel.Unit1;
                item.Prop1Id = dbModel.Prop1Id;
                item.Prop2Id = dbModel.Prop2Id;
                item.Prop3Id = dbModel.Prop3Id;
                item.Prop1Name = dbModel.Prop1Name;
                item.Prop2Name = dbModel.Prop2Name;
                item.Prop3Name = dbModel.Prop3Name;
                priceCalc(item, isDraft);
                item.ProtectDays = dbModel.ProtectDays;
                item.SnEnabled = dbModel.SnEnabled;

                // minPos is the number of filled rows, which is the first placeholder's position
                // when filled rows sit at the front. For example, three filled rows and two blank
                // ones put the new line at index 3.
                var minPos = PTypeModelList.Count(p => !string.IsNullOrEmpty(p.Id));
                if (PTypeModelList.Count(m => string.IsNullOrWhiteSpace(m.Id)) > 0)
                {
                    PTypeModelList[minPos] = item;
                }
                else
                {
                    PTypeModelList.Add(item);
                }
            }

            if (PTypeModelList.Any(p => !string.IsNullOrEmpty(p.Id)))
            {
                // The first row is selected, not the last one loaded.
                SelectItem = PTypeModelList[0];
            }

            // This total sums each filled row's own LightTotal, whereas CalcComboAndNormal
            // replaces merged rows with their detail lines.
            Total =
               PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id)).Select(p => p.LightTotal).Sum()
                   .GetDecimalFormat(2);
            SetMPrefenrence();
            IsGetBill = true;
            // The header discount and preference are copied in after the line total is set, and
            // InitIndex runs once all rows are in place.
            InputDiscount = billModel.Discount.GetDecimalFormat(3).ToString();
            IsShowingOut = false;
            InputPreference = billModel.Preference.GetDecimalFormat(4).ToString();
            InitIndex();
        }

        /// <summary>
        /// 将合并组合商品参数设置到订单组合表
        /// </summary>
        protected virtual void SetOrderCombos(OrderShowEntity model, List<PtypeShowEntity> mergelist)
        {
            // Adds one OrderCombosEntity per row in mergelist, keyed by the row's PromoVchCode and
            // given a new Cuid. DpTotal and Total both take the row's LightTotal. Existing entries
            // are not checked, so a second call for the same model adds them again.
            foreach (var pmodel in mergelist)
            {
                OrderCombosEntity combo = new OrderCombosEntity()
                {
                    ComboID = pmodel.PromoVchCode,
                    CompanyID = companyId,
                    Discount = pmodel.Discount,
                    DpTotal = pmodel.LightTotal,
                    OrderID = model.ID,
                    ID = Cuid.NewCuid(),
                    Price = pmodel.Price,
                    Qty = pmodel.Count,
                    Total = pmodel.LightTotal
                };
                model.OrderCombos.Add(combo);
            }
        }

        /// <summary>
        /// 生成唯一编码
        /// </summary>
        /// <param name="billModel"></param>
        private void AddUnique(OrderBillEntity billModel)
        {
            //如果全局允许编码再生成唯一编码，否则不生成，普通字段也不再生成（默认为空) 
            if (IsEnableSerialNo())
            {
                // Only lines whose SnEnabled differs from UnEnable get a new UniqueNo; the others
                // keep theirs. With serial numbers disabled globally, no line is touched.
                foreach (var OrderDetails in billModel.OrderDetails)
                {
                    if (OrderDetails.SnEnabled != (int)SnEnableTypeEnum.UnEnable)
                    {
                        OrderDetails.UniqueNo = Cuid.NewCuid();
                    }
                }
            }
        }

        private void AfterCheckSveHint()
        {
            try
            {
                // The message is the total and the stage code joined by '|', which is the format
                // the customer screen and the pole display (PrintBusiness) expect.
                var m = string.Format("{0}|{1}",orderModel.SettleTotal.ToString(), (int)RetainEnum.AfterCheck);
                // The same message goes to both messenger channels before any password check.
                Messenger.Default.Send(m, Welrera.Retail.Common.CommonEnums.MessengerEnum.ShowMoneyOnScreen);
                Messenger.Default.Send(m, Welrera.Retail.Common.CommonEnums.MessengerEnum.ScreenOut);

                // When a master password is required, settlement opens only from the password
                // window's callback, and only for a non-blank entry. The callback returns 0 in
                // both cases.
                if (CheckNeedMasterPass())
                {
                    var win = new InputStorePass((pas) =>
                    {
                        if (CanEnable)
                            txtPtypeBox.Focus();
                        else
                        {
                            btnSaveHint.Focus();
                        }
                        // A blank password leaves the settlement page unopened; focus was already
                        // restored above.
                        if (string.IsNullOrWhiteSpace(pas))
                            return 0;
                        SetCusScrenInfo("list");
                        OpenRetailHintPage();

                        return 0;
                    }, OperatorEventLogEnum.存单打印结算);
                    PopWindowHelperNew.PopWindow(win, 540, 220, "确认折扣",
                        arg =>
                        {
                            if (!arg)
                            {
                                txtPtypeBox.Focus();
                            }
                        }
                    );
                }
                else
                {
                    OpenRetailHintPage();
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user but not logged.
                TipMessageManager.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 改变套餐合集的数量
        /// </summary>
        /// <param name="arg"></param>
        private void AlterMergeComboCount(PtypeShowEntity arg)
        {
            // tempcount is the new combo quantity, and each original detail count is multiplied by
            // it. For example, 2 combos of a detail with count 3 at JPrice 4 give count 6 and a
            // total of 24.
            var tempcount = arg.Count;
            // Totals here are formatted to four places, while priceCalc formats line totals to
            // two.
            arg.lightTotal = (arg.Count * arg.JPrice).GetDecimalFormat(4);
            if (arg.ComboEntity != null)
            {
                arg.ComboEntity.Count = arg.Count;
                //交换原始套餐项和套餐项
                var listTemp = arg.ComboEntity.OriginalPTypeComboDetailEntities.DeepClone();
                if (arg.ComboEntity.OriginalPTypeComboDetailEntities != null)
                {
                    foreach (var item in arg.ComboEntity.OriginalPTypeComboDetailEntities)
                    {
                        item.Count = tempcount * item.Count;
                        item.LightTotal = (item.JPrice * item.Count).GetDecimalFormat(4);
                    }
                }

                // The scaled original lines become the displayed detail lines.
                arg.ComboEntity.PTypeComboDetailEntities = arg.ComboEntity.OriginalPTypeComboDetailEntities;
                arg.ComboEntity.OriginalPTypeComboDetailEntities = listTemp;

            }

            // Totals are recomputed afterwards, and CalcComboAndNormal picks up the scaled detail
            // lines.
            SetAllCountAndJtotal(null, "list");
        }

        private void CaculateOrderPreference()
        {
            // PromoPrefenrence is reset and rebuilt as the sum of every erpPromoPreference entry
            // except the one keyed "FullDiscount". For example, entries 3 and 2 plus a
            // FullDiscount of 10 give 5.
            PromoPrefenrence = 0;
            foreach (var pref in erpPromoPreference.Where(x => x.Key != "FullDiscount"))
            {
                PromoPrefenrence += pref.Value;
            }
        }
    }
}
