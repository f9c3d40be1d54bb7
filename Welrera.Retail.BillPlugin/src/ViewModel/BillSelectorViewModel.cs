/*
 * Backs the bill picker used to recall a held bill or to load the original bill for a return. It
 * queries bills of the caller's type for the current store when it is created and on each search.
 * It then hands the chosen bill, or null on close, to the callback before closing.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Utils;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 单据选择器的ViewModel：取单、退货载入原单时选择单据
    /// </summary>
    public class BillSelectorViewModel : SelectorBaseViewModel
    {
        private Action<OrderBillEntity> callback;
        private VchTypes vchtype;
        private IList<OrderBillEntity> billList;
        private OrderBillEntity selectItem;
        private string billFilter = string.Empty;
        private DateTime beginTime;
        private DateTime endTime;

        /// <param name="callback">选中触发，关闭时传 null</param>
        /// <param name="vchtype">调用方的单据类型</param>
        public BillSelectorViewModel(Action<OrderBillEntity> callback, VchTypes vchtype)
        {
            this.callback = callback;
            this.vchtype = vchtype;
            var param = new QueryOrderBillParam(vchtype);
            // The starting date range is the default that QueryOrderBillParam provides for this
            // bill type.
            beginTime = param.BeginDate;
            endTime = param.EndDate;
            SearchBillCommand = new RelayCommand<object>(args => SearchBill());
            EnterSelectBillCommand = new RelayCommand<object>(args =>
            {
                // Pressing Enter with nothing selected is ignored, and the dialog stays open.
                if (SelectItem == null) return;
                this.callback(SelectItem);
                DoClose();
            });
            CloseCommand = new RelayCommand<object>(args =>
            {
                // Closing reports null, so the caller can tell that no bill was chosen.
                this.callback(null);
                DoClose();
            });
            SearchBill();
        }

        public RelayCommand<object> SearchBillCommand { get; private set; }
        public RelayCommand<object> EnterSelectBillCommand { get; private set; }

        public IList<OrderBillEntity> BillList { get { return billList; } set { billList = value; RaisePropertyChanged("BillList"); } }

        public OrderBillEntity SelectItem { get { return selectItem; } set { selectItem = value; RaisePropertyChanged("SelectItem"); } }

        /// <summary>
        /// 单号搜索
        /// </summary>
        public string BillFilter { get { return billFilter; } set { billFilter = value; RaisePropertyChanged("BillFilter"); } }

        public DateTime BeginTime { get { return beginTime; } set { beginTime = value; RaisePropertyChanged("BeginTime"); } }

        public DateTime EndTime { get { return endTime; } set { endTime = value; RaisePropertyChanged("EndTime"); } }

        /// <summary>
        /// 按调用方的单据类型查询：取单传 BillDraft 查暂存单，其余查已结算单据；退货对应的是销售单，离线时查本地销售单
        /// </summary>
        private void SearchBill()
        {
            var param = new QueryOrderBillParam(vchtype)
            {
                Number = BillFilter ?? string.Empty,
                BeginDate = BeginTime.Date,
                EndDate = EndTime.Date.AddDays(1).AddSeconds(-1),
                StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID)
            };
            var orderBiz = new OrderBiz(CurrentAuthHelper.CurrentUser.CompanyID);
            // For a return searched while no server connection is available, the query type is
            // switched to RetailBill and GetSaleOrders is used instead of GetBills.
            if (vchtype == VchTypes.RetailBackBill && !ClientUtils.ServerConnected())
            {
                param.VchType = VchTypes.RetailBill;
                // A null result becomes an empty list, so the grid never binds to null.
                BillList = orderBiz.GetSaleOrders(param) ?? new List<OrderBillEntity>();
            }
            else
            {
                BillList = orderBiz.GetBills(param) ?? new List<OrderBillEntity>();
            }
            // The selection is cleared after every search, so Enter cannot return a bill from the
            // previous list.
            SelectItem = null;
        }
    }
}
