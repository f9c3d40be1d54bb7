/*
 * Backs the transfer plan page. It loads an existing transfer's lines or starts empty, then lets
 * the user add products by code or through the selector, remove lines and pick the receiving
 * store. Added products merge into OrderDetailList by product, SKU and unit, and Summary
 * recomputes the totals after every change. On save, an unaudited transfer addressed to this store
 * is confirmed; anything else is checked and saved as an outgoing transfer. Success or cancel
 * sends a CancelPage message, and the view must set txtPtypeCode because focus returns there after
 * the selector.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using CentralApiSdk.Domain;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 调拨计划单：新增或修改本店调出的调拨单，调入本店的未审核单据可确认
    /// </summary>
    public class AllotOrderPlanViewModel : OrderQueryViewModel.PtypeShowViewModelBase
    {
        /// <summary>
        /// 商品编码输入框
        /// </summary>
        public TextBox txtPtypeCode;
        /// <summary>
        /// The transfer being edited, or null for a new one; SaveOrder builds a fresh entity when
        /// this is null.
        /// </summary>
        private DlyndxEntity allotEntity;
        private string orderFilter;
        private ObservableCollection<DlyTransEntity> orderDetailList = new ObservableCollection<DlyTransEntity>();
        private DlyTransEntity orderDetailSelectedItem;
        private string allCount;
        private string allPriceCount;
        private string inStoreName;
        /// <summary>
        /// Created when the view model is constructed, so the current user must already be set at
        /// that point.
        /// </summary>
        private PtypeBiz ptypeBiz = new PtypeBiz(CurrentAuthHelper.CurrentUser.CompanyID);

        /// <param name="entity">要修改的调拨单，新增时为 null</param>
        public AllotOrderPlanViewModel(DlyndxEntity entity)
        {
            allotEntity = entity;
            if (entity != null)
            {
                InStoreName = entity.InStoreName;
                var details = new AllotOrderManagerBiz().GetAllotDetailOrders(entity.Vchcode.ToString());
                if (details != null)
                {
                    OrderDetailList = new ObservableCollection<DlyTransEntity>(details);
                }
                // Totals are filled in only when an existing transfer is edited; for a new one,
                // AllCount and AllPriceCount stay null until the first line is added.
                Summary();
            }
            OpenPtypeCommand = new RelayCommand<object>(args => OpenPtype(args));
            DeletePTypeCommand = new RelayCommand<object>(args => DeletePType());
            SaveOrderCommand = new RelayCommand<object>(args => SaveOrder());
            EscCancelCommand = new RelayCommand<object>(args => Close());
            SelectStoreCommand = new RelayCommand<object>(args =>
            {
                PopWindowHelperNew.PopWindow(new SelectStore(string.Empty, store =>
                {
                    if (store == null) return;
                    // The user's own store is rejected and the earlier choice is kept, because a
                    // transfer must go to another store.
                    if (store.ID == CurrentAuthHelper.CurrentUser.StoreID)
                    {
                        TipMessageManager.ShowMessage("调入门店不能是本店");
                        return;
                    }
                    inStoreId = store.ID;
                    InStoreName = store.StoreName;
                }), 600, 450, "选择调入门店");
            });
        }

        /// <summary>
        /// The receiving store chosen on this page; while it is null, SaveOrder keeps the entity's
        /// existing InStoreId.
        /// </summary>
        private string inStoreId;

        #region 绑定
        public RelayCommand<object> OpenPtypeCommand { get; private set; }
        public RelayCommand<object> DeletePTypeCommand { get; private set; }
        public RelayCommand<object> SaveOrderCommand { get; private set; }
        public RelayCommand<object> EscCancelCommand { get; private set; }
        public RelayCommand<object> SelectStoreCommand { get; private set; }

        /// <summary>
        /// 商品搜索
        /// </summary>
        public string OrderFilter { get { return orderFilter; } set { orderFilter = value; RaisePropertyChanged("OrderFilter"); } }

        /// <summary>
        /// 调拨明细
        /// </summary>
        public ObservableCollection<DlyTransEntity> OrderDetailList { get { return orderDetailList; } set { orderDetailList = value; RaisePropertyChanged("OrderDetailList"); } }

        public DlyTransEntity OrderDetailSelectedItem { get { return orderDetailSelectedItem; } set { orderDetailSelectedItem = value; RaisePropertyChanged("OrderDetailSelectedItem"); } }

        /// <summary>
        /// 合计数量
        /// </summary>
        public string AllCount { get { return allCount; } set { allCount = value; RaisePropertyChanged("AllCount"); } }

        /// <summary>
        /// 合计金额
        /// </summary>
        public string AllPriceCount { get { return allPriceCount; } set { allPriceCount = value; RaisePropertyChanged("AllPriceCount"); } }

        /// <summary>
        /// 调入门店
        /// </summary>
        public string InStoreName { get { return inStoreName; } set { inStoreName = value; RaisePropertyChanged("InStoreName"); } }
        #endregion

        /// <summary>
        /// "enter" 按编码查商品，一条直接加入，多条或 "db" 打开商品选择器
        /// </summary>
        private void OpenPtype(object args)
        {
            // args is the command parameter; the string "db" or a blank filter opens the selector
            // unfiltered and leaves OrderFilter as it is.
            if ("db".Equals(args) || string.IsNullOrWhiteSpace(OrderFilter))
            {
                OpenPtypeSelect(string.Empty);
                return;
            }
            // Exactly one match is added at once, several matches open the selector pre-filtered
            // with the typed code, and no match shows a message.
            List<PtypeShowEntity> ptypeList = ptypeBiz.GetPTypeModels(OrderFilter.Trim());
            if (ptypeList == null || ptypeList.Count == 0)
            {
                TipMessageManager.ShowMessage("商品不存在");
            }
            else if (ptypeList.Count == 1)
            {
                PtypeSelected(ptypeList[0]);
            }
            else
            {
                OpenPtypeSelect(OrderFilter);
            }
            // After any lookup by code the box is cleared, even when nothing was found, so the
            // next scan starts empty.
            OrderFilter = string.Empty;
        }

        private void OpenPtypeSelect(string filter)
        {
            PtypeSelectorNew selector = new PtypeSelectorNew(filter, arg =>
            {
                if (arg != null)
                {
                    PtypeSelected(arg);
                }
            });
            // When the popup closes, focus goes back to the code box.
            PopWindowHelperNew.PopWindow(selector, 780d, 500d, "商品选择", arg => txtPtypeCode.Focus());
        }

        /// <summary>
        /// 同一商品、SKU、单位再次加入时数量加一
        /// </summary>
        private void PtypeSelected(PtypeShowEntity pmodel)
        {
            // Ids are compared as strings: the line's numeric PtypeId and SkuId are converted with
            // ToString and compared with the model's string Id and SkuId.
            var line = OrderDetailList.FirstOrDefault(m => m.PtypeId.ToString() == pmodel.Id && m.SkuId.ToString() == pmodel.SkuId && m.Unit == pmodel.Unit);
            if (line == null)
            {
                // AssPrice is the sale-unit price and Price is the price per base unit: a
                // SalePrice of 24 with a UnitRate of 12 gives a Price of 2. Index is numbered
                // before the Add call, so it is one past the current count.
                line = new DlyTransEntity
                {
                    PtypeId = Convert.ToUInt64(pmodel.Id),
                    SkuId = Convert.ToUInt64(pmodel.SkuId),
                    PFullName = pmodel.FullName,
                    PTypeCode = pmodel.UserCode,
                    FullBarCode = pmodel.P_BarCode,
                    PtypeUnit = pmodel.Unit1,
                    Unit = pmodel.Unit,
                    UnitRate = pmodel.UnitRate,
                    Prop1ID = pmodel.Prop1Id,
                    Prop2ID = pmodel.Prop2Id,
                    Prop3ID = pmodel.Prop3Id,
                    AssPrice = Convert.ToDecimal(pmodel.SalePrice),
                    Price = Convert.ToDecimal(pmodel.SalePrice) / pmodel.UnitRate,
                    IsNewItem = true,
                    Index = OrderDetailList.Count + 1
                };
                OrderDetailList.Add(line);
            }
            // Each pick adds one sale unit, and OutQty is kept in base units: 3 sale units with a
            // UnitRate of 12 give an OutQty of 36.
            line.OutAssQty += 1;
            line.OutQty = line.OutAssQty * line.UnitRate;
            // Reassigning the collection raises the OrderDetailList change notification, so the
            // grid rebinds and shows the new quantity even for a line that already existed.
            OrderDetailList = new ObservableCollection<DlyTransEntity>(OrderDetailList);
            OrderDetailSelectedItem = line;
            Summary();
        }

        private void DeletePType()
        {
            if (OrderDetailSelectedItem == null)
            {
                TipMessageManager.ShowMessage("请选择要移除的数据");
                return;
            }
            OrderDetailList.Remove(OrderDetailSelectedItem);
            // The selection moves to the first remaining line, or to null once the list is empty.
            OrderDetailSelectedItem = OrderDetailList.FirstOrDefault();
            Summary();
        }

        private void Summary()
        {
            // Totals use sale units and sale-unit prices: lines of 2 × 5.00 and 1 × 3.50 give
            // AllCount "3" and AllPriceCount "13.50元".
            AllCount = OrderDetailList.Sum(p => p.OutAssQty).ToString();
            AllPriceCount = OrderDetailList.Sum(p => p.OutAssQty * p.AssPrice).ToString("0.00") + "元";
        }

        /// <summary>
        /// 调入本店的未审核单据做确认，其余保存为本店调出的调拨单
        /// </summary>
        private void SaveOrder()
        {
            var user = CurrentAuthHelper.CurrentUser;
            var biz = new AllotOrderManagerBiz();
            string errMsg;
            bool ok;
            // In the confirm branch, the lines are sent exactly as shown, and the empty-list and
            // receiving-store checks below do not apply.
            if (allotEntity != null && allotEntity.InStoreId.ToString() == user.StoreID && !allotEntity.Auditstate)
            {
                allotEntity.lstDetailPTypes = OrderDetailList.ToList();
                ok = biz.ConfirmAllotOrder(allotEntity, out errMsg);
            }
            else
            {
                if (!OrderDetailList.Any())
                {
                    TipMessageManager.ShowMessage("请先选择商品");
                    return;
                }
                // A new transfer is stamped as outgoing from the current store, with the current
                // time.
                var entity = allotEntity ?? new DlyndxEntity { IsNewItem = true, Date = DateTime.Now, StoreId = Convert.ToUInt64(user.StoreID), OutStoreName = user.StoreName };
                if (!string.IsNullOrEmpty(inStoreId))
                {
                    entity.InStoreId = Convert.ToUInt64(inStoreId);
                    entity.InStoreName = InStoreName;
                }
                // With no receiving store, the page shows a message and opens the store picker;
                // the user must press save again after choosing.
                if (entity.InStoreId == 0)
                {
                    TipMessageManager.ShowMessage("请选择调入门店");
                    SelectStoreCommand.Execute(null);
                    return;
                }
                entity.EtypeId = Convert.ToUInt64(user.UserID);
                // OutQty is recomputed for every line, and each line is given the out-store and
                // in-store ids of the transfer.
                foreach (var line in OrderDetailList)
                {
                    line.OutQty = line.OutAssQty * line.UnitRate;
                    line.StoreId = entity.StoreId;
                    line.InStoreId = entity.InStoreId;
                }
                entity.lstDetailPTypes = OrderDetailList.ToList();
                // Total uses the same sale-unit formula as AllPriceCount.
                entity.Total = OrderDetailList.Sum(p => p.OutAssQty * p.AssPrice);
                ok = biz.SaveAllotOrder(entity, out errMsg);
            }
            if (!ok)
            {
                // If the service returns no error text, a generic failure message is shown
                // instead.
                TipMessageManager.ShowMessage(string.IsNullOrEmpty(errMsg) ? "保存失败" : errMsg);
                return;
            }
            TipMessageManager.ShowMessage("保存成功");
            Close();
        }

        private void Close()
        {
            MessagerManager.SendMessage(new MainMessage { Type = MessageType.CancelPage, Sender = null });
        }
    }
}
