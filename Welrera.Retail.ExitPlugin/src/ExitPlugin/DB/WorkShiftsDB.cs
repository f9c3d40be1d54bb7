/*
 * Reads and closes a work shift through short-lived connections from DbCreator, one per method,
 * with Dapper queries that filter by both company id and shift id. The read methods fetch the
 * shift header with its store and POS names, the shift's non-draft orders, its cash-paid sales,
 * per-payment-type totals, order counts and the pre-stored fee sum; each stands alone and can be
 * called in any order. CloseWork is the only writer: in one transaction it deletes the shift's
 * draft orders and writes the closing figures, then re-reads the shift row and hands it to
 * WorkShiftSaveImpl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Impl.SaveWorkShift;
using Dapper;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.ExitPlugin.DB
{
    public class WorkShiftsDB
    {
        /// <summary>
        /// Returns null when no shift matches both ids; the left joins keep the shift even if its
        /// store or POS row is gone, leaving those names null.
        /// </summary>
        public WorkShiftsEntity GetCurrentWorkInfo(string companyId, string id)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                return conn.Query<WorkShiftsEntity>(@"Select work.*, store.storename, pos.posname From BF_WorkShifts work 
                                               Left Join BF_Store store On work.storeId = store.id 
                                               Left Join BF_POS pos On pos.id = work.posid
                                               Where work.id=@Id And work.CompanyId = @CompanyId", new { Id = id, CompanyId = companyId }).FirstOrDefault();
            }
        }

        public List<OrderEntity> GetOrderCash(string companyId, string workId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Looks up the payment type id by a fixed full name for this company, held as
                // cashId; if none exists cashId is null, the equality in the join below matches no
                // rows, and the result is empty.
                var cashId = conn.Query<string>("Select Id From BF_PaymentType Where fullname = '现金' And CompanyId=@CompanyId",
                    new { CompanyId = companyId }).FirstOrDefault();
                // The inner join yields one row per matching payment, so an order with two cash
                // payment rows appears twice, each with its own CashTotal.
                var result = conn.Query<OrderEntity>(
                                          @"Select orders.*,pay.total as CashTotal From BF_Orders orders 
                                          Inner Join BF_OrderPayments pay On orders.id=pay.orderid And paymenttypeid=@PayId
                                          Where orders.workId=@WorkId And orders.CompanyId=@CompanyId And orders.OrderType=@OrderType And orders.IsDraft=0",
                    new { PayId = cashId, WorkId = workId, OrderType = ConstKey.ORDERTYPE_SALE, CompanyId = companyId }).ToList();
                return result;
            }
        }

        public List<OrderEntity> GetOrderToday(string companyId, string workId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Returns every non-draft order of the shift whatever its type; callers split
                // sales and returns themselves.
                return conn.Query<OrderEntity>("Select * From BF_Orders Where workId = @WorkId And CompanyId = @CompanyId And IsDraft=0",
                    new { WorkId = workId, CompanyId = companyId }).ToList();
            }
        }

        public List<OrderPaymentsEntity> GetOrderPaymentsEntities(string companyId, string workId, int orderType = ConstKey.ORDERTYPE_SALE)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Groups the shift's non-draft orders of one type by payment type, one row per
                // type with its summed total; the sum is taken over values scaled by 100 and
                // scaled back after the cast, e.g. 12.50 and 7.25 sum as 1250 + 725 = 1975, giving
                // 19.75. Because the joins are left joins, orders with no payment rows fall into
                // one group whose PaymentTypeID and fullname are null.
                var entities = conn.Query<OrderPaymentsEntity>(
                    @"Select payType.fullname,cast(sum(pay.total*100.0) as decimal)/100 as total,pay.PaymentTypeID,orders.OrderType From BF_Orders orders 
                                                  Left Join BF_OrderPayments pay On orders.id=pay.orderid 
                                                  Left Join BF_PaymentType payType On pay.paymenttypeid = payType.id
                                                  Where orders.CompanyId=@CompanyId And orders.workId=@WorkId And orders.OrderType=@OrderType 
                                                  And orders.IsDraft=0
                                                  group by pay.paymenttypeid",
                    new { CompanyId = companyId, WorkId = workId, OrderType = orderType }).ToList();
                return entities;
            }
        }

        public int GetReturnCount(string companyId, string workId, int orderType)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // count(0) counts rows, so this returns 0 rather than null when the shift has no
                // orders of that type.
                return conn.Query<int>(@"Select count(0) From BF_Orders orders Where orders.CompanyId=@CompanyId And orders.workId=@WorkId And orders.OrderType=@OrderType And orders.IsDraft=0",
                    new { CompanyId = companyId, WorkId = workId, OrderType = orderType }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Takes workId before companyId, unlike the other methods here.
        /// </summary>
        public decimal GetPreFeeToday(string workId, string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // IFNULL turns the null sum of an empty set into 0, so a shift with no pre-stored
                // fees yields 0.
                return conn.Query<decimal>("Select IFNULL(Sum(total),0) From BF_PreStoreFee Where workid=@WorkId And CompanyId=@CompanyId",
                    new { CompanyId = companyId, WorkId = workId }).FirstOrDefault();
            }
        }

        public int CloseWork(WorkShiftsEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Draft ids are read before the transaction begins, so drafts created between this
                // read and the commit stay in place.
                var orderIds = conn.Query<ulong>("Select Id From BF_Orders Where IsDraft = 1 And CompanyId = @CompanyId And WorkId = @WorkId", new { CompanyId = entity.CompanyID, WorkId = entity.ID }).ToList();
                var transaction = conn.BeginTransaction();
                try
                {
                    if (orderIds.Count > 0)
                    {
                        // Orders and their detail rows are deleted by the same id list, which
                        // Dapper expands into the IN clause; both are skipped when there are no
                        // drafts.
                        conn.Execute("Delete From BF_Orders Where Id in @OrderIds", new { OrderIds = orderIds }, transaction);
                        conn.Execute("Delete From BF_OrderDetail Where OrderId in @OrderIds", new { OrderIds = orderIds }, transaction);
                    }
                    // This update runs in the same transaction, so it rolls back together with the
                    // deletes.
                    conn.Execute(@"Update BF_WorkShifts 
                               Set EndTime=@endTime,SaleCount=@saleCount,SaleTotal=@saleTotal,ReturnCount=@returnCount,ReturnTotal=@returnTotal,WorkStatus=@workStatus 
                               Where Id=@id And CompanyId=@companyId", new
                    {
                        endTime = entity.EndTime,
                        saleCount = entity.SaleCount,
                        saleTotal = entity.SaleTotal,
                        returnCount = entity.ReturnCount,
                        returnTotal = entity.ReturnTotal,
                        id = entity.ID,
                        companyId = entity.CompanyID,
                        workStatus = entity.WorkStatus
                    }, transaction);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // A failure is logged and rolled back but not rethrown; the method returns 0
                    // so callers can tell the close did not happen.
                    transaction.Rollback();
                    Loger.WriteErrorLog("交班异常", ex);
                    return 0;
                }

                // Reads the row back by key after the commit, so WorkShiftSaveImpl receives the
                // stored values rather than the caller's entity; if the row cannot be found
                // nothing is saved, yet 1 is still returned.
                var workEntity = conn.Get<WorkShiftsEntity>(entity.ID);
                if (workEntity != null)
                {
                    var saveWorkShift = new WorkShiftSaveImpl();
                    saveWorkShift.Save(workEntity);
                }
                // Returns 1 only when the close was committed.
                return 1;
            }
        }
    }
}
