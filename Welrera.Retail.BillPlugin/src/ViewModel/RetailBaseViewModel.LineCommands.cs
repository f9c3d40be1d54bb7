/*
 * Runs the line-level commands of a retail bill screen: adding items to the grid, lowering a
 * line's quantity, opening quantity, price and discount editors, batch discount changes,
 * serial-number entry, and routing a scanned code to an item, serial number, combo, payment code
 * or member phone. Edits change rows of PTypeModelList in place, then recompute totals through
 * SetAllCountAndJtotal and, for quantity changes, re-run promotions through AfterAlterOrder.
 * SelectItem, Gobindex, handleType and txtPtypeBox are shared state: most commands read
 * SelectItem, set handleType before opening a popup, and return keyboard focus to txtPtypeBox when
 * they finish. Several menu actions check a numeric permission before opening a plugin window.
 */
using Welrera.Retail.BillPlugin.Attrbutes;
using Welrera.Retail.BillPlugin.Enums;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Entity.ErpPromo;
using Welrera.Retail.Promo;
using Welrera.Retail.Services.Core.Impl.Query;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ComPos;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Services.Core.Utils;
using System.Windows.Controls;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common.Controls;
using CalcAppNew = Welrera.Retail.Common.Controls.CalcAppNew;
using Welrera.Retail.BillPlugin.Bussiness;
using System.Threading;
using System.Collections.ObjectModel;
using Welrera.Retail.Combo;
using System.Windows.Threading;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 零售基类
    /// </summary>
    public partial class RetailBaseViewModel : OrderQueryViewModel.PtypeShowViewModelBase
    {
        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="pmodel"></param>
        #region public void AddPtype(Welrera.Retail.Entity.PtypeShowEntity pmodel)

        public void AddPtype(PtypeShowEntity pmodel, bool is18, bool is13Price)
        {
            // The list is created on first use so the lookup and merge steps below never run
            // against a null collection.
            if (PTypeModelList == null)
            {
                PTypeModelList = new System.Collections.ObjectModel.ObservableCollection<PtypeShowEntity>();
            }
            // While the serial/batch column is visible, every added item goes through
            // SetSnnoAndBatchPtype instead of the merge-with-existing-row path below.
            if (VisiSnno == Visibility.Visible)//打开了
            {
                SetSnnoAndBatchPtype(pmodel, is18, is13Price);//添加 序列号/批号 商品
                // Gobindex keeps the index of the last added row; DeleteVipMember and
                // LastSetScrollIndex use it to place the grid selection.
                Gobindex = pmodel.Index;
                InitIndex();
            }
            else
            {
                // A row counts as the same item only when Id, SkuId, Unit and IsBarcodeScale all
                // match and the row is not a giveaway, so quantities are never merged into
                // giveaway rows.
                var itemPmode = PTypeModelList.FirstOrDefault(p => p.Id == pmodel.Id && p.SkuId == pmodel.SkuId && p.Unit == pmodel.Unit
                    && p.IsBarcodeScale == pmodel.IsBarcodeScale&&p.IsGiveaway ==false);
                if (itemPmode == null)
                {
                    // SplitComboPtype can return several rows for one entry; each is added as its
                    // own row, and Gobindex ends on the last one's Index.
                    IList<PtypeShowEntity> retailList = SplitComboPtype(pmodel);

                    if (retailList != null && retailList.Any())
                    {
                        foreach (var item in retailList)
                        {
                            SetPmodel(item, is18, is13Price);
                            Gobindex = item.Index;
                        }
                    }
                }
                else
                {
                    // When a matching row exists, every split entry is merged into that row
                    // through SetPmodelExpand instead of being added as a new row.
                    IList<PtypeShowEntity> retailList = SplitComboPtype(pmodel);
                    if (retailList != null && retailList.Any())
                    {
                        foreach (var item in retailList)
                        {
                            SetPmodelExpand(item, itemPmode, is13Price);
                        }
                    }
                }
                // Rows are renumbered after adding or merging so Index values follow the grid
                // order again.
                InitIndex();
                // Return bills also combine identical lines through MergeOrderPtype, and its
                // result replaces the whole collection.
                if (orderType == VchTypes.RetailBackBill)
                {
                    PTypeModelList = MergeOrderPtype(PTypeModelList);
                }
            }
        }

        #endregion
        #region [打开员工弹出框] private void EnterEtype(object args)

        /// <summary>
        /// 打开员工弹出框
        /// </summary>
        /// <param name="args"></param>
        private void EnterEtype(object args)
        {
            handleType = HandleType.EnterPtype;
            // The argument "db" opens the employee picker with an empty filter and skips the text
            // search.
            if (args.ToString() == "db")
            {
                OpenEtype("", null, false);
            }
            else
            {
                // A null or blank query is normalised to an empty string before it is passed to
                // the lookup.
                if (string.IsNullOrWhiteSpace(InputEtypeStr))
                {
                    InputEtypeStr = "";
                }
                PtypeBiz biz = new PtypeBiz(companyId);
                var etypes = biz.GetETypeModels(InputEtypeStr, storeId);
                var result = etypes.Count;
                // Exactly one match fills InputEmployeeEntity and shows its full name in the box;
                // zero or several matches open the picker pre-filtered with the typed text.
                if (result == 1)
                {
                    InputEmployeeEntity = etypes[0];
                    InputEtypeStr = InputEmployeeEntity.FullName;
                }
                else
                    OpenEtype(InputEtypeStr, null, false);
            }
        }

        #endregion

        #region 删除商品 DeletePTypeModel()

        /// <summary>
        /// 选中商品数量减一
        /// </summary>
        [Attrbutes.RetailChangeCheck]
        protected virtual void ReducePTypeCount()
        {
            //原来行的多少，剩下行的多少
            if (SelectItem is null)
            {
                // With nothing selected there is nothing to reduce, so only focus is returned to
                // the entry box.
                txtPtypeBox.Focus();
                return;
            }
            PtypeShowEntity ptype = this.SelectItem;
            // A quantity of exactly 1 is left alone, so this command never empties a line;
            // removing a line goes through DeletePtype.
            if (ptype.Count == 1)
            {
                txtPtypeBox.Focus();
                return;
            }
            // Serial-tracked items are blocked only while the serial-number feature is enabled,
            // because their quantity follows their serial numbers.
            if (IsEnableSerialNo() && this.SelectItem.SnEnabled != (int)SnEnableTypeEnum.UnEnable)
            {
                TipMessageManager.ShowMessage("序列号商品不能修改数量");
                txtPtypeBox.Focus();
                return;
            }          
            decimal oldCount = ptype.Count;
            decimal currCount = oldCount - 1;
            // Covers fractional quantities: a Count of 0.5 passes the check for 1, gives currCount
            // -0.5 here, and the method returns without changing the row.
            if (currCount<=0)
            {
                txtPtypeBox.Focus();
                return;
            }
            ptype.Count = ptype.Count - 1;        
            // UpdatePType recalculates the line subtotal from the new Count before the promotion
            // checks below.
            UpdatePType(ptype); //计算小计 
                                //存在把数量改成0 
            if (this.SelectItem.Count != oldCount && !string.IsNullOrEmpty(SelectItem.PromoVchCode) && !CanEnable)
            {
                // Runs only when the count really changed, the row carries a promotion code and
                // entry is locked (CanEnable is false); the combo tied to that promotion code is
                // then cleared.
                ClearCombo(SelectItem.PromoVchCode);
            }

            // For merged combo rows the previous count is handed to AlterMergeComboCount through
            // OldCount instead of re-running promotions.
            if (ptype.Merged) //如果是合并商品
            {
                ptype.OldCount = oldCount;
                AlterMergeComboCount(ptype);
            }
            else
            {
                PromoBiz biz = new PromoBiz(companyId);             
                var selectIndex = ptype.Index;
                var orginPtype = ptype.CloneEntity();
                var promoCode = ptype.PromoVchCode;

                // AfterAlterOrder reloads and re-executes promotions and re-sorts the list, which
                // can reorder rows, so the selection is restored by Index afterwards.
                AfterAlterOrder();
                // ChangePtype copies price, count, discount, subtotal and discounted price onto
                // the row whose Index equals the current SelectItem's Index.
                ChangePtype(ptype);
                // The saved Index, not the object reference, is used to re-select, since sorting
                // and promotion execution can leave SelectItem on a different row.
                foreach (var item in PTypeModelList)
                {
                    if(item.Index ==selectIndex)
                    {
                        this.SelectItem = item;
                    }
                }
            }
            txtPtypeBox.Focus();
        }
        /// <summary>
        /// Maps the double-clicked column name to an editor: Count, Price, Discount and JPrice open
        /// AlterCount with its Chinese type keys, PromoName opens the remark editor, Snno opens the
        /// serial editor, and any other column does nothing.
        /// </summary>
        private void DoubleClickCell(object ars)
        {
            switch (ars.ToString())
            {
                case "Count":
                    AlterCount("数量");
                    break;
                case "Price":
                    AlterCount("单价");
                    break;
                case "Discount":
                    AlterCount("折扣");
                    break;
                case "JPrice":
                    AlterCount("折后单价");
                    break;
                case "PromoName":
                    EditRemark();
                    break;
                case "Snno":
                    EditSnno();
                    break;
                default:
                    break;
            }
        }
        private void DeletePtype()
        {
            if (PTypeModelList != null && PTypeModelList.Any())
            {
                if (this.SelectItem != null)
                {
                    // IsSelected marks exchange lines in this view; they cannot be deleted from
                    // here.
                    if (SelectItem.IsSelected)
                    {
                        TipMessageManager.ShowMessage("换货商品不允许修改！");
                        return;
                    }
                    // Index runs one above the grid position, as the selection code in this class
                    // assumes, so Index - 2 selects the row above the deleted one: deleting Index
                    // 3 (position 2) selects position 1, and deleting the first row gives -1,
                    // clamped to 0.
                    var nextIndex = this.SelectItem.Index - 2;
                    DeleteItem();
                    dataGrid.SelectedIndex = nextIndex < 0 ? 0 : nextIndex;
                }
            }
            if (txtPtypeBox != null)
            {
                txtPtypeBox.Focus();
            }
        }
        /// <summary>
        /// Quantity-edit entry point; it ignores an empty selection and rows without an Id.
        /// </summary>
        private void ChangeCount()
        {
            if (SelectItem is null || string.IsNullOrEmpty(SelectItem.Id)) return;
            AlterCount("数量");
        }

        #endregion

        #region 编辑序列号 AlterSnno()

        /// <summary>
        /// 录入序列号 操作方式：
        ///（1）单击序列号厂商编号，讲列中要单条录入序列号的商品，按F11，填写商品序列号，按回车键或单击确定即可。
        ///（2）录入/复制粘贴序列号为批量录入序列号：复制在excel中的序列号信息到序列号文本框中，以“回车键”区分序列号录入行，复制粘贴/手工录入后保存即可
        ///（3）如果被录入的商品是序列号存在的商品，自动检查，若录入的序列号是复制在excel中的序列号信息时，以“回车键”区分序列号录入行。
        /// </summary>
        public void AlterSnno()
        {
            // The serial dialog opens only for a selected row with an Id, while the serial column
            // is visible, for an item that tracks serials and is not a combo.
            if (SelectItem is null || string.IsNullOrEmpty(this.SelectItem.Id)) return;
            if (VisiSnno == Visibility.Collapsed) return;

            if (this.SelectItem.SnEnabled == (int)SnEnableTypeEnum.UnEnable) return;
            if (this.SelectItem.IsCombos) return;
            // On a non-null result the callback copies only Snno onto SelectItem and refocuses the
            // entry box.
            InputSnno inpSnno = new InputSnno(this.SelectItem, new Action<PtypeShowEntity>(arg =>
            {
                if (arg != null)
                {
                    ChangeSelectItemSnno(arg);
                    txtPtypeBox.Focus();
                }
            }));
            // The close callback refocuses only when its flag is false; the other path already
            // refocused inside the input callback.
            PopWindowHelperNew.PopWindow(inpSnno, 520, 200, "请输入序列号", new Action<bool>(arg =>
            {
                if (!arg)
                {
                    txtPtypeBox.Focus();
                }
            }), false, null);

        }

        #endregion

        #region 改变商品数量 AlterCount()

        /// <summary>
        /// 录入商品数量 操作方式：（1）单击数量，按F11，录入数量，按回车键或单击确定即可
        /// </summary>
        /// <param name="type">改变类型 数量 单价 折扣 折后价</param>
        [RetailChangeCheck]
        public virtual void AlterCount(string type, Type typeUI = null)
        {
            // For serial-tracked items only the "数量" type is refused; price and discount edits on
            // the same items still go through the else branch.
            if (IsEnableSerialNo() && this.SelectItem != null && this.SelectItem.SnEnabled != (int)SnEnableTypeEnum.UnEnable && type == "数量")
            {
                TipMessageManager.ShowMessage("序列号商品不能修改数量");
            }          
            else
            {
                // Default popup title, replaced below according to the kind of edit.
                string tipMsg = "销售商品";

                // Exchange rows (IsSelected) cannot be edited by any type.
                if (this.SelectItem != null && selectItem.IsSelected)
                {
                    TipMessageManager.ShowMessage("换货商品不允许修改！");
                }
                else if (this.SelectItem != null && SelectItem.IsCombos && selectItem.Merged)  //套餐商品并且是合并商品
                {
                    tipMsg = "修改数量";
                    // Merged combo rows accept only quantity changes; any other type just shows a
                    // message.
                    if (type != "数量")
                    {
                        string tipInfo = $"套餐暂不支持修改{type}";
                        TipMessageManager.ShowMessage(tipInfo);
                    }
                    else
                    {

                        // Every row's current count is saved into OldCount before the calculator
                        // opens, so AlterMergeComboCount can compare against the counts from
                        // before the edit.
                        this.SelectItem.OldCount = this.SelectItem.Count;
                        foreach (var item in PTypeModelList)
                        {
                            item.OldCount = item.Count;
                        }
                        // The calculator edits SelectItem directly; on a non-null result the
                        // merged combo counts are recomputed and RiseChange is raised.
                        CalcAppNew pop = new CalcAppNew(this.SelectItem, type, orderType, false, new Action<PtypeShowEntity>(arg =>
                        {
                            if (arg != null)
                            {
                                AlterMergeComboCount(arg);
                                RiseChange();
                            }
                            txtPtypeBox.Focus();
                        }), null);

                        PopWindowHelperNew.PopWindow(pop, 418, 348, tipMsg, new Action<bool>(arg =>
                            {
                                if (!arg)
                                {
                                    txtPtypeBox.Focus();
                                }
                            }),false, typeUI);
                    }

                }
                else
                {
                    // Plain rows need a selection with an Id; otherwise nothing opens.
                    if (this.SelectItem == null || string.IsNullOrEmpty(this.SelectItem.Id)) return;
                    int height = 150;
                    // isAlterChangeHint is true while entry is locked (CanEnable false) and is
                    // passed on to the calculator.
                    bool isAlterChangeHint = !CanEnable;
                    PtypeShowEntity ptype = new PtypeShowEntity();
                    PromotionShowEntity comboModel = null;

                    decimal oldCount = SelectItem.Count;
                    // For combo rows the target is the first row with the same Id, PromoName,
                    // SkuId and Unit, which can be a different object from SelectItem; other rows
                    // are found by reference, and the empty placeholder stays when no row is the
                    // same object.
                    if (this.SelectItem.IsCombos)  //如果是套餐
                    {
                        ptype = PTypeModelList.FirstOrDefault(p => p.Id == this.SelectItem.Id && p.PromoName == SelectItem.PromoName && p.SkuId == SelectItem.SkuId && p.Unit == SelectItem.Unit);

                    }
                    else
                    {
                        foreach (var item in PTypeModelList)
                        {
                            if (item == this.SelectItem)
                            {
                                ptype = item;
                                break;
                            }
                        }
                    }

                    // handleType, title and popup height follow the type: "退货单价" shares the price
                    // path, "折后单价" uses the same discount handling and title as "折扣", and an
                    // unknown type keeps the previous handleType with a height of 150.
                    switch (type)
                    {
                        case "数量":
                            tipMsg = "修改数量";
                            handleType = HandleType.AlterCount;
                            height = 348;
                            break;
                        case "单价": //修改单价
                        case "退货单价":  //单据的退货单价
                            handleType = HandleType.AlterPrice;
                            tipMsg = "修改单价";
                            height = 348;
                            break;
                        case "折扣":
                            handleType = HandleType.AlterDiscount;
                            tipMsg = "修改折扣";
                            height = 399;
                            break;
                        case "折后单价":
                            handleType = HandleType.AlterDiscount;
                            tipMsg = "修改折扣";
                            height = 399;
                            break;
                    }

                    // Giveaway rows may change quantity but none of the price or discount types.
                    if (this.SelectItem.IsGiveaway && (type == "单价" || type == "退货单价" || type == "折扣" || type == "折后单价"))
                    {
                        TipMessageManager.ShowMessage("赠送商品不允许修改" + type);
                        return;
                    }
                    CalcAppNew pop = null;
                    // Weighed items read their weight from the scale when the steelyard setting is
                    // on.
                    if (type == "数量" && ptype.IsWeight && Common.Business.SysConfigManager.steelConfig.UseSteel)
                    {
                        // If the scale cannot be created, a warning is shown and the ordinary
                        // calculator opens instead.
                        if (!CreateSteelYard())
                        {
                            TipMessageManager.ShowMessage("计价秤配置错误，请重新配置");
                            pop = GetCalcAppNew(ptype, type, isAlterChangeHint);
                        }
                        else
                        {
                            decimal steelweight = 0;

                            // A failed read shows the exception message through the dispatcher and
                            // leaves the weight at 0, which leads to the manual calculator below.
                            try
                            {
                                steelweight = steelYard.GetSteelWeight();
                            }
                            catch (Exception e)
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    TipMessageManager.ShowMessage(e.Message);
                                }));
                            }

                            // Only a positive weight opens the scale-driven calculator; a zero or
                            // failed reading opens the ordinary one.
                            if (steelweight > 0)
                            {
                                // On confirm the count is read from the scale again at that moment
                                // and applied through ModifyNumber; the last delegate lets the
                                // calculator query the live weight.
                                pop = new CalcAppNew(ptype, type, orderType, isAlterChangeHint, new Action<PtypeShowEntity>(arg =>
                                    {
                                        if (arg != null)
                                        {
                                            try
                                            {
                                                arg.Count = steelYard.GetSteelWeight();
                                                ModifyNumber(arg);
                                            }
                                            catch (Exception ex)
                                            {
                                                TipMessageManager.ShowMessage(ex.Message);
                                            }
                                        }
                                        txtPtypeBox.Focus();
                                    }), () =>
                                    {
                                        return steelYard.GetSteelWeight();
                                    });
                            }
                            else
                            {
                                pop = GetCalcAppNew(ptype, type, isAlterChangeHint);
                            }
                        }
                    }
                    else
                    {
                        pop = GetCalcAppNew(ptype, type, isAlterChangeHint);
                    }
                    // Unlike the merged-combo popup, this close callback refocuses the entry box
                    // for either flag value.
                    PopWindowHelperNew.PopWindow(pop, 418, height, tipMsg, new Action<bool>(arg => { txtPtypeBox.Focus(); }), false, null);
                }
            }
        }

        #endregion

        #region 批量修改折扣 ChangeDiscount()

        /// <summary>
        /// 批量修改折扣 将所有商品折扣改为某一折扣数 操作方式：
        /// （1）单击列的折扣，按F12或单击工具栏商品折扣按钮，批量修改商品折扣，输入需要修改的折扣，按ENTER或单击确认按钮完成批量折扣修改。
        /// </summary>
        /// <param name="discout"></param>
        public void ChangeDiscount(decimal discout)
        {
            List<PtypeShowEntity> selelist = new List<PtypeShowEntity>();
            // Exchange, combo and special-price rows are left out of the batch discount.
            selelist = PTypeModelList.Where(x => !x.IsSelected && !x.IsCombos && !x.IsSpecialPrice).ToList();            
            foreach (var p in selelist)
            {
                // Rows with an empty or "0" Id are the add-button row and are skipped.
                if (string.IsNullOrWhiteSpace(p.Id) || p.Id == "0") continue; //添加按钮过滤掉
                // Giveaways without a promotion code keep their discount; giveaways that came from
                // a promotion are still changed.
                if (string.IsNullOrEmpty(p.PromoVchCode) && p.IsGiveaway)
                {
                    continue;
                }

                // The previous discount is kept in OldDiscount before it is overwritten.
                p.OldDiscount = p.Discount;
                p.Discount = StringUtils.GetDecimalFormat(discout, 3);
                // JPrice uses the raw discout rather than the formatted Discount: Price 12.50 with
                // discout 0.8 gives Discount 0.800, JPrice 10.0000, and with Count 3 a LightTotal
                // of 30.00.
                p.JPrice = StringUtils.GetDecimalFormat(p.Price * discout, 4);
                p.LightTotal = StringUtils.GetDecimalFormat(p.JPrice * p.Count, 2);
            }
            // Bill totals are recomputed once, after every row has been updated.
            SetAllCountAndJtotal(null, "list", null);

        }
        /// <summary>
        /// Single-row variant with no exchange, combo, special-price or giveaway filters; it
        /// formats Discount to 2 decimals instead of 3.
        /// </summary>
        public void ChangeDiscount(PtypeShowEntity ptypeShowEntity, decimal discout)
        {
            if (string.IsNullOrWhiteSpace(ptypeShowEntity.Id) || ptypeShowEntity.Id == "0") return; //添加按钮过滤掉
            ptypeShowEntity.Discount = StringUtils.GetDecimalFormat(discout, 2);
            // OldDiscount is set after Discount here, so it holds the new value rather than the
            // previous one.
            ptypeShowEntity.OldDiscount = ptypeShowEntity.Discount;
            ptypeShowEntity.JPrice = StringUtils.GetDecimalFormat(ptypeShowEntity.Price * discout, 4);
            ptypeShowEntity.LightTotal = StringUtils.GetDecimalFormat(ptypeShowEntity.JPrice * ptypeShowEntity.Count, 2);

            SetAllCountAndJtotal(null, "list", null);
        }
        #endregion

        #region 数据更改

        /// <summary>
        /// 修改当前选中的商品
        /// </summary>
        /// <param name="pmodel"></param>
        public void ChangePtype(PtypeShowEntity pmodel)
        {
            // The row is matched by the current SelectItem's Index, not by pmodel.Index; with no
            // selection or no match nothing changes and totals are not recomputed.
            foreach (PtypeShowEntity item in PTypeModelList)
            {
                if (this.SelectItem != null)
                {
                    if (item.Index == this.SelectItem.Index)
                    {
                        item.Price = pmodel.Price;
                        item.Count = pmodel.Count;
                        item.Discount = pmodel.Discount;
                        item.LightTotal = pmodel.LightTotal;
                        item.JPrice = pmodel.JPrice;
                        SetAllCountAndJtotal(null, "list", null);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 修改当前选中的项
        /// </summary>
        public void ChangeSelectItemBatch(PtypeShowEntity pmodel)
        {
            // Copies batch number, production date and expiry date onto the selection, which must
            // not be null.
            this.SelectItem.BatchNo = pmodel.BatchNo;
            this.SelectItem.ProduceDate = pmodel.ProduceDate;
            this.SelectItem.ExpirationDate = pmodel.ExpirationDate;
        }

        /// <summary>
        /// 修改当前选中的项
        /// </summary>
        public void ChangeSelectItemSnno(PtypeShowEntity pmodel)
        {
            this.SelectItem.Snno = pmodel.Snno;
        }

        #endregion

        #region 入单查询

        /// <summary>
        /// 入单查询
        /// </summary>
        private static void AllotOrderMenuItem()
        {
            // Each query window opens only when PermissionHelper grants the numeric permission for
            // creatorId and companyId; otherwise a message is shown and nothing opens.
            bool permission = PermissionHelper.IsHasPermission(creatorId, companyId, 2200);
            if (!permission)
            {
                TipMessageManager.ShowMessage("您没有查看调拨单的权限！");
            }
            else
                PluginWindowHelper.Show("AllotOrderNew", "调拨管理", MessageType.OpenPlugin);

        }

        /// <summary>
        /// 零售查询
        /// </summary>
        private static void GetSalesOrder()
        {
            bool permission = PermissionHelper.IsHasPermission(creatorId, companyId, 2206);
            if (!permission)
            {
                TipMessageManager.ShowMessage("您没有零售查询的权限！");
            }
            else
                PluginWindowHelper.Show("GetSalesOrderNew", "零售查询", MessageType.OpenPlugin);
        }

        /// <summary>
        /// 正在读取库存时显示加载提示，否则关闭加载提示
        /// </summary>
        private static void IsSaveHint()
        {
            // While stock requests are pending, the loading hint is shown and the calling thread
            // sleeps for one second; once the counter is zero the hint is closed.
            if (GetGoodsStcok.requestnum > 0)
            {
                TipMessageManager.ShowLoading("正在读取库存数据", false);
                Thread.Sleep(1000);
            }
            else
            {
                TipMessageManager.CloseLoading(false);
            }
        }

        #endregion
        #region 单据退货
        /// <summary>
        /// 单据退货
        /// </summary>
        private static void Refund()
        {
            // Switches the main view by sending a ChangeView message that carries a new RefundNew
            // view.
            ChangeViewEntity changeViewEntity = new ChangeViewEntity();
            changeViewEntity.Name = "退货";

            changeViewEntity.View = new RefundNew();
            MainMessage message = new MainMessage();
            message.Type = MessageType.ChangeView;
            message.Sender = changeViewEntity;
            MessagerManager.SendMessage(message);
        }

        #endregion

        #region 出入库计划单
        /// <summary>
        /// 出入库计划单
        /// </summary>
        private static void ShowStoreInOut()
        {
            bool permission = PermissionHelper.IsHasPermission(creatorId, companyId, 2203);
            if (!permission)
            {
                TipMessageManager.ShowMessage("您没有查看出入库计划单的权限！");
            }
            else
                PluginWindowHelper.Show("OrderInOutListNew", "出入库计划单", MessageType.OpenPlugin);
        }

        #endregion

        #region 门店库存
        /// <summary>
        /// 门店库存
        /// </summary>
        private static void ShowStoreStock()
        {
            bool permission = PermissionHelper.IsHasPermission(creatorId, companyId, 2205);
            if (!permission)
            {
                TipMessageManager.ShowMessage("您没有门店库存查询的权限！");
            }
            else
                PluginWindowHelper.Show("StoreStockQueryNew", "门店库存查询", MessageType.OpenPlugin);
        }
        private void AddPtypeSnno(PtypeShowEntity ptype, Action<PtypeShowEntity> action)
        {
            // The serial prompt appears only when the "serialnoenabled" setting is "1", the item
            // tracks serials and it has no Snno yet.
            SysConfigEntity snflag = SysConfigManager.GetSysConfigByName("serialnoenabled", CurrentAuthHelper.CurrentUser.CompanyID);
            if (snflag != null && !string.IsNullOrWhiteSpace(snflag.ConfigValue) && snflag.ConfigValue == "1"
                && ptype.SnEnabled != (int)SnEnableTypeEnum.UnEnable && string.IsNullOrWhiteSpace(ptype.Snno))
            {
                EditSnno editSnno = new EditSnno();
                editSnno.AddOk(new Action<object>(par =>
                {
                    EditSnnoViewModel erp = par as EditSnnoViewModel;
                    // The entered serial is trimmed, and a blank entry becomes an empty string.
                    ptype.Snno = string.IsNullOrWhiteSpace(erp.Snno) ? "" : erp.Snno.Trim();
                }));
                PopWindowHelperNew.PopWindow(editSnno, 450, 230, "编辑序列号", new Action<bool>(arg =>
                {
                    if (!arg)
                    {
                        txtPtypeBox.Focus();
                    }
                    // AlterCountBySteel runs inside the close callback, so the item continues
                    // after the dialog closes whatever the flag value; without the prompt it runs
                    // at once.
                    AlterCountBySteel(ptype, action);
                    
                }), false, null);
            }
            else
            {
                AlterCountBySteel(ptype, action);
            }


        }
        #endregion
        /// <summary>
        /// 修改订单后操作方法
        /// </summary>
        private void AfterAlterOrder()
        {
            // The full promotion list is reloaded before execution, so promotions run against
            // current data.
            PromoList = new PromoBiz(companyId).GetAllErpPromoModels();
            // Promotions re-run on every bill except returns, where only home-textile users get
            // them.
            if (orderType != VchTypes.RetailBackBill || CurrentAuthHelper.CurrentUser.IsHomeTextile)
            {
                ExecutePromo(null, null);
            }
            // Totals come after promotions and before sorting; then IsGetBill is cleared, a change
            // is raised and the customer screen is refreshed.
            SetAllCountAndJtotal(null, "list", null);

            SortPtypeList();

            IsGetBill = false;
            RiseChange();
            SetCusScrenInfo("list");
        }

        /// <summary>
        /// Adds the item without the serial/price flags, then passes it to ExecutePromo; unlike
        /// AfterAlterOrder, sorting happens only when promotions run and comes before totals.
        /// </summary>
        private void AlterPtypeSelected(PtypeShowEntity ptype)
        {
            AddPtype(ptype,false,false);
            PromoList = new PromoBiz(companyId).GetAllErpPromoModels();
            if (orderType != VchTypes.RetailBackBill || CurrentAuthHelper.CurrentUser.IsHomeTextile)
            {
                ExecutePromo(null, ptype);
                SortPtypeList();
            }
            SetAllCountAndJtotal(null, "list", null);

      
            RiseChange();
            SetCusScrenInfo("list");
        }

        #region 条码扫描事件

        /// <summary>
        /// 电子秤
        /// </summary>
        /// <param name="stable"></param>
        /// <param name="keyvalue"></param>
        /// <param name="weight"></param>
        /// <param name="sunit"></param>
        /// <param name="sflag"></param>
        private void OnShowWeight(int stable, int keyvalue, double weight, string sunit, string sflag)
        {
        }

        #endregion
        private PromoReloadDiscountEventHandler mysele { get; set; }
        private void DeleteVipMember()
        {

            ClearVip(); //清除会员信息
            if (txtPtypeBox != null)
            {
                txtPtypeBox.Focus();
            }
            if (PTypeModelList != null && PTypeModelList.Any())
            {
                // After clearing the member, selection goes to the last merged combo row if there
                // is one, otherwise to the Gobindex row, each converted from Index to grid
                // position and clamped at 0.
                var mergeComobo = PTypeModelList.Where(m => m.Merged == true).LastOrDefault();
                if (mergeComobo == null)
                {
                    dataGrid.SelectedIndex = Gobindex - 1 < 0 ? 0 : Gobindex - 1;
                }
                else
                {
                    dataGrid.SelectedIndex = mergeComobo.Index - 1 < 0 ? 0 : mergeComobo.Index - 1;
                }
            }
        }

        /// <summary>
        /// 扫描条码枪回撤
        /// </summary>
        /// <param name="args"></param>
        private void EnterPtypeCode(object args)
        {
            // Each step below returns false to stop: input checks, item lookup, serial lookup,
            // combo code, payment code, member phone, then adding to the list.
            handleType = HandleType.EnterPtype;
            if (!EnterPtypCodeVerification(args))
                return;
            Dictionary<SearchEnums, object> resultDic = new Dictionary<SearchEnums, object>();
            PtypeBiz biz = new PtypeBiz(companyId);
            // The typed code is looked up as an item first; SelectPtype records matches in
            // resultDic, which later steps read.
            var ptypes = biz.GetPTypeSingleModel(this.PtypeStr);
            if (!SelectPtype(resultDic, biz, ptypes))
                return;                      
            PtypeShowEntity snPtype = null;
            SysConfigEntity snflag = SysConfigManager.GetSysConfigByName("serialnoenabled", CurrentAuthHelper.CurrentUser.CompanyID);          
            // Serial lookup runs only when the "serialnoenabled" setting is "1" and the server is
            // reachable.
            if (snflag != null && !string.IsNullOrWhiteSpace(snflag.ConfigValue) && snflag.ConfigValue == "1")
            {
                if(ClientUtils.ServerConnected())
                {
                    SerialNoBiz biz3 = new SerialNoBiz(companyId);
                    snPtype = biz3.GetPtypeBySnno(Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID), PtypeStr.Trim(), orderType);
                    SelectSnnoPtype(resultDic, biz3, snPtype);
                }                              
            }


            // A combo whose code equals the input is stored under the Promo key for SetPtypeList
            // and SetPtypeListByOne.
            PTypeComboEntity comboModel = new DB.ComboDAL(CurrentAuthHelper.CurrentUser.CompanyID).GetComboByCode(this.PtypeStr);//套餐
            if (comboModel != null)
            {
                resultDic.Add(SearchEnums.Promo, comboModel);
            }
            // MatchPay treats the input as a payment code only when no earlier lookup matched
            // anything.
            if (!MatchPay(resultDic))
                return;           
            CustomerBiz biz1 = new CustomerBiz();
            // The same input is also tried as a customer phone number.
            var cutomers = biz1.GetEntityByPhone(PtypeStr);
            if (!SelectVipMember(resultDic, cutomers))
                return;
            if (!SetPtypeList(resultDic, ptypes, comboModel, biz1, cutomers, snPtype))
                return;
            if (!SetPtypeListByOne(resultDic, ptypes, comboModel, biz1, cutomers, snPtype))
                return;
            // After a successful add, the change hint is cleared and the grid scrolls to the
            // selection.
            ClearChangeHint();
            LastSetScrollIndex();
        }

        private bool EnterPtypCodeVerification(object args)
        {
            // Returns false when entry is locked, when "db" opens the picker, when the input is
            // blank, or when a scale barcode was handled; the last two also clear the input.
            if (!CanEnable) //不允许输入
                return false;
            if (args.ToString() == "db")
            {
                OpenPtype("", null);
                return false;
            }
            if (string.IsNullOrEmpty(this.PtypeStr) || string.IsNullOrWhiteSpace(this.PtypeStr))
            {
                this.PtypeStr = "";
                return false;
            }
            BarCodeScaleBussiness barBusiness = new BarCodeScaleBussiness(companyId, orderType);
            // Scale barcodes are handled completely by BarCodeScaleBussiness, which receives this
            // class's promotion, add, points and totals methods as callbacks.
            if (barBusiness.HandleBarCodeScalePtype(ptypeStr, AfterAlterOrder, AddPtype, SetAddPoints, SetAllCountAndJtotal))   //操作电子秤条形码
            {
                this.PtypeStr = "";
                return false;
            }
            return true;
        }

        private void LastSetScrollIndex()
        {
            if (this.SelectItem != null)
            {
                dataGrid.ScrollIntoView(this.SelectItem);
            }
            this.PtypeStr = "";
            // For home-textile users with merged rows, selection moves to the Gobindex row without
            // clamping, so a Gobindex of 0 gives -1, which a WPF DataGrid treats as no selection.
            if(CurrentAuthHelper.CurrentUser.IsHomeTextile && PTypeModelList.Where(x=>x.Merged).Count()>0)
            {
                dataGrid.SelectedIndex = Gobindex - 1;
            }
        }

        private PromotionShowEntity GetCombo(Dictionary<SearchEnums, object> resultDic)
        {
            // Returns a new empty entity when promotions are skipped, and the lookup's result,
            // possibly null, otherwise.
            PromotionShowEntity comboModel = new PromotionShowEntity();
            if (orderType != VchTypes.RetailBackBill || CurrentAuthHelper.CurrentUser.IsHomeTextile)
            {
                PromoBiz biz2 = new PromoBiz(companyId);
                comboModel = biz2.GetPromoModelByMcode(this.PtypeStr);//条形码促销
                if (comboModel != null)
                {
                    resultDic.Add(SearchEnums.Promo, comboModel);
                }
            }
            return comboModel;
        }

        private bool MatchPay(Dictionary<SearchEnums, object> resultDic)
        {
            UpdateBaseInfo();
            if (resultDic.Count == 0)
            {
                ThirdPayType payDo = ThirdPayHelper.CheckThirdPay(this.PtypeStr);
                // Payment codes are recognised only on sales bills.
                if (payDo != ThirdPayType.None && orderType == VchTypes.RetailBill)
                {
                    bool isAliPay = (payDo == ThirdPayType.AliPay && this.CanUseAliPay);
                    bool isWeixinPay = (payDo == ThirdPayType.WeixinPay && this.CanUseWechat);
                    // With the matching payment method bound, the code and pay type go to SaveHint
                    // and the scan stops; otherwise a message is shown and the text is selected so
                    // it can be typed over.
                    if (isWeixinPay || isAliPay)
                    {
                        SaveHint(this.PtypeStr, (int)payDo);
                        return false;
                    }
                    TipMessageManager.ShowMessage("支付宝或者微信支付未绑定，请绑定后再操作");
                    txtPtypeBox.Focus();
                    txtPtypeBox.SelectAll();
                    return false;
                }
            }
            return true;
        }
        #region 切换视图
        /// <summary>
        /// 打开换货
        /// </summary>
        private void BackChange()
        {
            // Opens the exchange selector plugin without a permission check.
            PluginWindowHelper.Show("BackChangeSelector", "换货", MessageType.OpenPlugin);
        }
        #endregion
    }
}
