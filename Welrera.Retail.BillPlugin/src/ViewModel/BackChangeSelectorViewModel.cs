/*
 * Lets the user pick lines from a queried retail bill and turns them into an exchange order that
 * opens in the ReturnBack view. The query base class supplies SelectItem and OrderDetailList.
 * ConfirmCommand works in a fixed order. It checks the chosen lines against their original
 * quantities and copies the selected order. It then resolves the order's member and employee,
 * drops combo promotions whose lines were not kept whole, and negates counts and totals. Finally
 * it apportions the order's preference and passes the copy to OpenReturnBack, which sends it on as
 * a MainMessage. DoubleClickCellCommand edits one line's Count through a quantity dialog, and F1
 * runs the confirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Data;
using System.Reflection;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Message;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Messaging;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Common.Helper;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class BackChangeSelectorViewModel : OrderQueryBaseViewModel
    {
        public RelayCommand<object> ConfirmCommand { get; set; }
        public RelayCommand<object> DoubleClickCellCommand { get; set; }
        /// <summary>
        /// Backing field for the grid's header checkbox.
        /// </summary>
        private bool isHeaderSelected;
        public bool IsHeaderSelected
        {
            set
            {
                isHeaderSelected = value;
                // With no order selected, only the flag changes; otherwise every detail line of
                // the selected order takes the header's value.
                if (SelectItem != null)
                {
                    foreach (var item in SelectItem.OrderDetails)
                    {
                        item.IsSelected = value;
                    }
                }
                RaisePropertyChanged("IsHeaderSelected");
            }
            get
            {
                return isHeaderSelected;
            }
        }
        /// <summary>
        /// The grid goes to the base class. The commands are built once, here, so a view binding to
        /// them must be created after this constructor returns.
        /// </summary>
        public BackChangeSelectorViewModel(Dispatcher dispatcher, DataGrid datagrid)
            : base(datagrid)
        {
            RegisterMVVMCommand();
        }
        /// <summary>
        /// 打开换货界面
        /// </summary>
        private void OpenReturnBack(OrderBillEntity order)
        {
            // The view entity carries the tab name, a message with the original number, and the
            // ReturnBack view built on the prepared order.
            ChangeViewEntity viewEntity = new ChangeViewEntity();
            viewEntity.Name = "换货";
            // The original local number survives only in this message text, because it is cleared
            // on the order before ReturnBack receives it.
            viewEntity.Message = "--原单号-" + order.LocalNumber;
            order.LocalNumber = string.Empty;
            // The order's own employee, looked up on confirm, is kept; the selected one stands in
            // only where the order has none.
            if (order.EtypeEntity == null || string.IsNullOrEmpty(order.EtypeEntity.ID))
            {
                order.EtypeEntity = RetailBaseViewModel.SelectedEmployeeEntity;
            }
            viewEntity.View = new ReturnBack(order);
            // The view is not opened here; it is handed over as a MainMessage of type 反向操作.
            MessagerManager.SendMessage(new MainMessage { Type = MessageType.反向操作, Sender = viewEntity });
        }
        /// <summary>
        /// 设置查询参数
        /// </summary>
        public override void SetQueryParams()
        {
            // VchType is set after the base call, so any value the base assigns is overwritten
            // with RetailBill.
            base.SetQueryParams();
            QueryParam.VchType = VchTypes.RetailBill;
        }

        private void RegisterMVVMCommand()
        {
            //确认
            ConfirmCommand = new RelayCommand<object>(arg =>
            {
                // Confirming needs both a selected order and a non-empty detail list.
                if (SelectItem == null || OrderDetailList == null || OrderDetailList.Count == 0)
                {
                    TipMessageManager.ShowMessage("请选择一条数据！");
                    return;
                }
                var originList = SelectItem.OrderDetails;
                // Lines with a zero or negative Count are skipped even when checked.
                var list = OrderDetailList.Where(x => x.IsSelected && x.Count > 0).Select(x => x.CloneEntity()).ToList();
                if (list == null || list.Count() == 0)
                {
                    TipMessageManager.ShowMessage("没有需要换货的明细,请重新选择!");
                    return;
                }

                //退换货数量不能大于原订单数量
                {
                    // ValidateInfo stops at the first line whose Count exceeds OldCount, so the
                    // tip names only that item.
                    string message = ValidateInfo(list.ToList());
                    if (!string.IsNullOrEmpty(message))
                    {
                        TipMessageManager.ShowMessage(message);
                        return;
                    }
                }
                // This is a copy of SelectItem, so the changes below leave the order held in the
                // query result as it was.
                OrderBillEntity newOrderEntity = CopyObject(SelectItem);
                // MemberwiseClone is shallow, so the copy would share the same ComboShowEntities
                // list. A new collection of the same type is built so that ClearCombo's removals
                // do not reach the original list. The combo entries inside it are still the same
                // objects.
                newOrderEntity.ComboShowEntities = CopyCollection(SelectItem.ComboShowEntities);

                // companyId is the static value held by the query base class.
                OrderBiz orderBiz = new OrderBiz(OrderQueryBaseViewModel.companyId);
                // A customer id other than empty or "0" is looked up by id; otherwise a card
                // number is looked up locally. If either lookup finds nothing, the exchange stops.
                // With neither value present, VipMemerEntity keeps whatever the copy carried.
                if (!string.IsNullOrWhiteSpace(newOrderEntity.CustomerId) && newOrderEntity.CustomerId != "0")
                {
                    newOrderEntity.VipMemerEntity = orderBiz.GetCustomerEntityById(newOrderEntity.CustomerId);
                    if (newOrderEntity.VipMemerEntity == null)
                    {
                        TipMessageManager.ShowMessage("请先拉取会员信息！");
                        return;
                    }
                }
                else if (!string.IsNullOrEmpty(newOrderEntity.VipCardNumber))
                {
                    CustomerBiz customerModel = new CustomerBiz();
                    newOrderEntity.VipMemerEntity = customerModel.GetLocalVipByNumber(newOrderEntity.VipCardNumber);
                    if (newOrderEntity.VipMemerEntity == null)
                    {
                        TipMessageManager.ShowMessage("请先拉取会员信息！");
                        return;
                    }
                }
                //促销品取消捆绑的去掉促销
                CheckbackCombo(newOrderEntity, originList, list);
                //负数
                list.ForEach
                    (
                        x =>
                        {
                            // Example: Count 2 and JPrice 15.5 become Count -2, LightTotal -31.00
                            // and RetailTotal -31.00. The old Comment moves into PromoName and
                            // Comment is then cleared.
                            x.Count = -StringUtils.GetDecimalFormat(x.Count, 4);
                            x.LightTotal = StringUtils.GetDecimalFormat(x.Count * x.JPrice, 2);
                            x.RetailTotal = x.LightTotal;
                            x.IsCombos = false;
                            x.PromoName = "[换入商品" + x.Comment + "]";
                            x.Comment = string.Empty;
                        });

                // The copy keeps only the chosen lines, and its VchCode is cleared.
                newOrderEntity.OrderDetails = list;
                newOrderEntity.VchCode = string.Empty;
                //计算优惠抵扣
                decimal deduction = 0;
                // The chosen lines take their share of the order's preference. Example: Total 100,
                // Preference 10 and chosen lines summing to -30 give -0.3 × 10 = -3.00. A zero
                // Total skips the division and leaves the deduction at 0.
                if (newOrderEntity.Total != 0)
                {
                    deduction = list.Sum(x => x.LightTotal) / newOrderEntity.Total * newOrderEntity.Preference;
                }
                deduction = StringUtils.GetDecimalFormat(deduction, 2);
                newOrderEntity.PreferenceDeduction = deduction;
                //赋值员工实体
                if (!string.IsNullOrWhiteSpace(newOrderEntity.ETypeId) && newOrderEntity.ETypeId != "0")
                {
                    newOrderEntity.EtypeEntity = orderBiz.GetOperatorEntityById(newOrderEntity.ETypeId);
                }
                OpenReturnBack(newOrderEntity);
            });

            DoubleClickCellCommand = new RelayCommand<object>(ars =>
            {
                // The argument is the cell's ContentPresenter, and its DataContext is the row's
                // PtypeShowEntity.
                ContentPresenter cellContent = ars as ContentPresenter;
                PtypeShowEntity changeOrderDetailEntity = cellContent.DataContext as PtypeShowEntity;
                string dialogTitle = "修改数量";
                if (SelectItem == null)
                {
                    return;
                }
                else
                {
                    // The dialog edits a new entity seeded with the row's count rounded to 2
                    // places. Only a non-null result is written back to the row.
                    var orderDetailEntity = new PtypeShowEntity() { Count = StringUtils.GetDecimalFormat(Convert.ToDecimal(changeOrderDetailEntity.Count), 2) };

                    ModifyQuantityNew modifyQuantity = new ModifyQuantityNew(orderDetailEntity, "pos", true, false, (arg) =>
                    {
                        if (arg != null)
                        {
                            changeOrderDetailEntity.Count = arg.Count;
                        }
                    }, VchTypes.RetailBill);
                    PopWindowHelperNew.PopWindow(modifyQuantity, 418, 348, dialogTitle, (arg) =>
                    {
                    }, false, null);
                }
            });
        }
        /// <summary>
        /// 促销品取消捆绑的去掉促销
        /// </summary>
        private void CheckbackCombo(OrderBillEntity order, List<PtypeShowEntity> originList, List<PtypeShowEntity> selectList)
        {
            //加载促销品信息
            foreach (var item in originList)
            {
                // Attaches the original detail lines to their combos by PromoVchCode; a line
                // already attached is not added again.
                foreach (var e in order.ComboShowEntities)
                {
                    if (item.PromoVchCode == e.Id.ToString())
                    {
                        if (e.PTypeComboDetailEntities == null)
                        {
                            e.PTypeComboDetailEntities = new List<PtypeShowEntity>();
                        }
                        if (!e.PTypeComboDetailEntities.Contains(item))
                        {
                            e.PTypeComboDetailEntities.Add(item);
                        }
                    }
                }
            }
            // Collects the PromoVchCode values of the combos to dissolve; duplicates are skipped.
            List<string> list = new List<string>();

            // A line counts as part of a combo when IsCombos is set or it carries a PromoVchCode.
            var lstCombo = originList.Where(x => x.IsCombos == true || !string.IsNullOrEmpty(x.PromoVchCode)).ToList();
            foreach (var item in lstCombo)
            {
                // A combo line breaks its combo when no chosen line matches it on Id, SkuId and
                // PromoVchCode, or when the match's SaleQty differs.
                PtypeShowEntity entity = selectList.FirstOrDefault(s => s.Id == item.Id && s.SkuId == item.SkuId && s.PromoVchCode == item.PromoVchCode);
                if (entity == null || entity.SaleQty != item.SaleQty)
                {
                    if (!list.Contains(item.PromoVchCode))
                    {
                        list.Add(item.PromoVchCode);
                    }
                }
            }
            foreach (var combo in order.ComboShowEntities)
            {
                // Second test, per combo: the summed chosen Count must equal the summed original
                // OldCount. Example: two original lines with OldCount 1 each make 2; choosing one
                // line of Count 1 gives 1 ≠ 2, so the combo is dissolved.
                var selectCount = selectList.Where(x => x.PromoVchCode == combo.Id.ToString()).Sum(x => x.Count);
                var originCount = originList.Where(x => x.PromoVchCode == combo.Id.ToString()).Sum(x => x.OldCount);
                if (originCount != selectCount)
                {
                    if (!list.Contains(combo.Id.ToString()))
                    {
                        list.Add(combo.Id.ToString());
                    }
                }
            }
            foreach (var item in list)
            {
                ClearCombo(order, item, selectList);
            }
        }
        /// <summary>
        /// 取消捆绑的促销
        /// </summary>
        /// <param name="order"></param>
        /// <param name="comboid"></param>
        protected void ClearCombo(OrderBillEntity order, string comboid, List<PtypeShowEntity> selectList)
        {
            // Removal walks a ToList snapshot, so removing from ComboShowEntities does not disturb
            // the enumeration.
            var comboList = order.ComboShowEntities.Where(x => x.Id.ToString() == comboid).ToList();
            if (comboList.Any())
            {
                foreach (var combo in comboList)
                {
                    order.ComboShowEntities.Remove(combo);
                }
                // Only when a combo was removed do the chosen lines with that code lose it and
                // their IsCombos flag. If no combo matches, the lines stay untouched.
                foreach (var item in selectList)
                {
                    if (item.PromoVchCode == comboid)
                    {
                        item.PromoVchCode = string.Empty;
                        item.IsCombos = false;
                    }
                }
            }
        }
        private static T CopyObject<T>(T source) where T : class
        {
            // object.MemberwiseClone is protected, so it is reached through reflection. The copy
            // is shallow, meaning reference members still point at the same objects. A null source
            // returns null.
            return source == null ? null : (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(source, null);
        }
        private static T CopyCollection<T>(T source) where T : class
        {
            // The collection type must have a constructor that takes the source, as List<T> does
            // with an IEnumerable<T>; otherwise Activator throws MissingMethodException.
            return source == null ? null : (T)Activator.CreateInstance(source.GetType(), source);
        }
        private string ValidateInfo(List<PtypeShowEntity> list)
        {
            // An empty result means every line passed. Example: Count 3 against OldCount 2 returns
            // the message for that item.
            string message = string.Empty;
            foreach (var item in list)
            {
                if (item.Count > item.OldCount)
                {
                    message = string.Format("商品【{0}】退货数量不能大于原单数量", item.FullName);
                    break;
                }
            }
            return message;
        }
        private void AlterCount(string count)
        {
            string dialogTitle = "修改数量";
            if (SelectItem == null)
            {
                return;
            }
            else
            {
                // Convert.ToDecimal throws on text that is not a number.
                var orderDetailEntity = new PtypeShowEntity() { Count = StringUtils.GetDecimalFormat(Convert.ToDecimal(count), 2) };

                ModifyQuantityNew modifyQuantity = new ModifyQuantityNew(orderDetailEntity, "pos", true, false, (arg) =>
                {
                    if (arg != null)
                    {
                    }
                }, VchTypes.RetailBill);
                PopWindowHelperNew.PopWindow(modifyQuantity, 418, 348, dialogTitle, (arg) =>
                {
                }, false, null);
            }
        }

        public override void ShortcutKey(KeyEventArgs e)
        {
            // F1 runs the confirm, and the key still goes on to the base handler.
            if (e.Key == Key.F1)
            {
                ConfirmCommand.Execute(null);
            }
            base.ShortcutKey(e);
        }

        /// <summary>
        /// 未选择中当前行
        /// </summary>
        public override void BeforeSelectItemChanged()
        {
            // Cleared before the base call. While SelectItem is still set, the setter also
            // unchecks that order's lines.
            IsHeaderSelected = false;
            base.BeforeSelectItemChanged();
        }
    }
}
