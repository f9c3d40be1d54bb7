/*
 * Gathers the figures for the current user's shift and closes it. The constructor captures the
 * company and shift ids from CurrentAuthHelper once, and every method queries with those ids, so a
 * model created before a login change keeps the old ids. GetOrderToday fills an OrderModel with
 * counts and totals, GetOrderPaymentsEntities nets refunds against sales per payment type and adds
 * each type's share, and CloseWork turns the view model's figures into a closing entity, closes
 * the shift through WorkShiftBiz and, on success with the server reachable, syncs login status.
 */
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common.Business;
using Welrera.Retail.ExitPlugin.DB;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.ExitPlugin.ViewModel;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;

namespace Welrera.Retail.ExitPlugin.Model
{
    public class WorkShiftsModel
    {
        /// <summary>
        /// Set once in the constructor and used as the filter for every query this model makes.
        /// </summary>
        private string companyId = string.Empty;
        private string workId = string.Empty;

        public WorkShiftsModel()
        {
            companyId = CurrentAuthHelper.CurrentUser.CompanyID;
            workId = CurrentAuthHelper.CurrentUser.WorkId;
        }

        public WorkShiftsEntity GetCurrentWorkInfo()
        {
            var db = new WorkShiftsDB();
            return db.GetCurrentWorkInfo(companyId, workId);
        }

        public OrderModel GetOrderToday()
        {
            var db = new WorkShiftsDB();
            var orderModel = new OrderModel();
            //获取收款
            var saleEntitys = db.GetOrderPaymentsEntities(companyId, workId, ConstKey.ORDERTYPE_RETURN);
            var totalCash = saleEntitys.Where(o => o.FullName == "现金").Sum(o => o.Total);
            //退款笔数
            orderModel.ReturnCount = db.GetReturnCount(companyId, workId, ConstKey.ORDERTYPE_RETURN);

            //备用金
            var reserveFund = new WorkShiftAddBiz(companyId, null).GetGlobalMoney().GlobalMoney;
            //现金销售单
            var cashEntitys = db.GetOrderCash(companyId, workId);
            //获取订单
            var orderEntitys = db.GetOrderToday(companyId, workId);
            // Sales and returns are split in memory from the single query of all non-draft orders.
            var saleOrders = orderEntitys.Where(p => p.OrderType == ConstKey.ORDERTYPE_SALE).ToList();
            var returnOrders = orderEntitys.Where(p => p.OrderType == ConstKey.ORDERTYPE_RETURN).ToList();
            orderModel.CashTotal = reserveFund;
            orderModel.SaleTotal = saleOrders.Sum(o => o.SettleTotal);
            orderModel.ReturnTotal = returnOrders.Sum(o => o.SettleTotal);
            orderModel.SaleCount = saleOrders.Count;
            orderModel.Privileges = saleOrders.Sum(o => o.Preference);
            // Net figures, e.g. 10 sales and 2 returns give AllSaleCount 8, and sales of 500 with
            // returns of 80 give AllSaleTotal 420; ReturnCount comes from the separate count
            // query, SaleCount from the in-memory list.
            orderModel.AllSaleCount = orderModel.SaleCount - orderModel.ReturnCount;
            orderModel.AllSaleTotal = orderModel.SaleTotal - orderModel.ReturnTotal;
            // Counts include only orders with a positive VipcardAmount, while the totals sum that
            // amount over every order of the type; zero amounts leave the sums unchanged.
            orderModel.BalanceCount = orderEntitys.Count(p => p.VipcardAmount > 0 && p.OrderType == ConstKey.ORDERTYPE_SALE);
            orderModel.BalanceTotal = orderEntitys.Where(p => p.OrderType == ConstKey.ORDERTYPE_SALE).Select(p => p.VipcardAmount).Sum();
            orderModel.BalanceReturnCount = orderEntitys.Count(p => p.VipcardAmount > 0 && p.OrderType == ConstKey.ORDERTYPE_RETURN);
            orderModel.BalanceReturnTotal = orderEntitys.Where(p => p.OrderType == ConstKey.ORDERTYPE_RETURN).Select(p => p.VipcardAmount).Sum();
            return orderModel;
        }

        public List<OrderPaymentsEntity> GetOrderPaymentsEntities()
        {
            var db = new WorkShiftsDB();
            var returnPayEntitys = new List<OrderPaymentsEntity>();
            var others = new List<OrderPaymentsEntity>();
            var salePayEntitys = db.GetOrderPaymentsEntities(companyId, workId);
            var refundPayEntitys = db.GetOrderPaymentsEntities(companyId, workId, ConstKey.ORDERTYPE_RETURN);
            // Refund totals are negated so that adding one to the matching sale entry nets the
            // two, e.g. cash sales of 100 and cash refunds of 30 become 100 + (-30) = 70.
            refundPayEntitys.ForEach(o => o.Total = o.Total * -1);
            foreach (var saleEntity in salePayEntitys)
            {
                var refundEntity = refundPayEntitys.Find(o => o.PaymentTypeID == saleEntity.PaymentTypeID);
                if (refundEntity == null)
                {
                    others.Add(saleEntity);
                    continue;
                }
                // The sale entry is changed in place and reused as the merged row.
                saleEntity.Total += refundEntity.Total;
                returnPayEntitys.Add(saleEntity);
            }

            // Refund-only payment types keep their negative totals.
            foreach (var returnEntity in refundPayEntitys)
            {
                var saleEntity = salePayEntitys.Find(o => o.PaymentTypeID == returnEntity.PaymentTypeID);
                if (saleEntity == null)
                {
                    others.Add(returnEntity);
                }
            }

            // Unmatched entries follow the merged ones, sale-only types before refund-only types.
            if (others.Count > 0)
            {
                returnPayEntitys.AddRange(others);
            }

            var totalWorkAmount = returnPayEntitys.Sum(o => o.Total);
            foreach (var entity in returnPayEntitys)
            {
                // Each share is of the net total across all types, e.g. 70 of 200 gives 0.35,
                // formatted as a percentage under the current culture; a zero net total yields
                // "0%" so no division by zero occurs.
                entity.SalePercent = totalWorkAmount == 0 ? "0%" : (entity.Total / totalWorkAmount).ToString("P");
                entity.SaleTotal = entity.Total;
            }
            return returnPayEntitys;
        }

        public int CloseWork(WorkShiftsViewModel viewModel)
        {
            var shiftBiz = new WorkShiftBiz(workId, companyId);
            var entity = new WorkShiftsEntity();
            entity.ID = workId;
            entity.CompanyID = companyId;
            entity.ETypeID = CurrentAuthHelper.CurrentUser.UserID;
            entity.EndTime = System.DateTime.Now;
            entity.SaleCount = viewModel.SalesCount;
            entity.SaleTotal = viewModel.SalesToday;
            entity.WorkStatus = (int)WorkStatusEnum.End;
            entity.ReturnCount = viewModel.ReturnCount;
            entity.ReturnTotal = viewModel.ReturnTotal;
            // OutCash is stored with the opposite sign of the view model's OutCashTotal.
            entity.OutCash = -viewModel.OutCashTotal;
            entity.InCash = viewModel.InCashTotal;
            entity.ChangeTotal = viewModel.ChangeTotal;
            entity.ChangeCount = viewModel.ChangeCount;
            entity.cashEntities = shiftBiz.GetCashEntities();
            // A positive result means the close succeeded; only then, and only while the server is
            // reachable, is login status synced with the current token, and the result is returned
            // either way.
            var result = shiftBiz.CloseWork(entity);
            if (result > 0 && ClientUtils.ServerConnected())
            {
                var token = CurrentAuthHelper.CurrentUser.AuthToken;
                var bizFactory = new SyncFactory(companyId, token);
                bizFactory.SyncData(new LoginStatusBiz(companyId, token, 2), true);
            }
            return result;
        }
    }
}
