/*
 * Reads a work shift's data with Dapper for shift-close figures. Each method opens its own
 * connection from DbCreator and disposes it when done. Every query is filtered by company ID, the
 * order and fee queries also by work ID, and the order queries skip drafts (IsDraft=0). Results
 * are returned directly and not cached.
 */
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Dapper;

namespace Welrera.Retail.ExitPlugin.DB {
    public class WorkShiftsDBNew {
        /// <summary>
        /// Returns the shift joined with its store and POS names, or null if no shift with that ID
        /// belongs to the company. Left joins keep the shift even when its store or POS row is
        /// missing; the names are then null.
        /// </summary>
        public WorkShiftsEntity GetCurrentWorkInfo(string companyId, string id) {
            using (var conn = DbCreator.GetOpenConn())
                return
                    conn.Query<WorkShiftsEntity>(
                        @"Select work.*, store.storename, pos.posname From BF_WorkShifts work 
                                               Left Join BF_Store store On work.storeId = store.id 
                                               Left Join BF_POS pos On pos.id = work.posid
                                               Where work.id=@Id And work.CompanyId = @CompanyId", new { Id = id, CompanyId = companyId })
                        .FirstOrDefault();
        }

        public List<OrderEntity> GetOrderCash(string companyId, string workId) {
            using (var conn = DbCreator.GetOpenConn()) {
                // Looks up the cash payment type for this company by its full name. If none
                // exists, payId is null, the join condition below matches nothing, and an empty
                // list is returned.
                var payId = conn.Query<string>("Select Id From BF_PaymentType Where fullname = '现金' And CompanyId=@CompanyId", new {CompanyId = companyId}).FirstOrDefault();
                // The inner join keeps only retail bills that have a payment of that type and
                // yields one row per such payment, with its amount in CashTotal. An order with two
                // cash payment rows therefore appears twice.
                return conn.Query<OrderEntity>(
                        @"Select orders.*,pay.total as CashTotal From BF_Orders orders 
                                          Inner Join BF_OrderPayments pay On orders.id=pay.orderid And paymenttypeid=@PayId
                                          Where orders.workId=@WorkId And orders.CompanyId=@CompanyId And orders.OrderType=@OrderType And orders.IsDraft=0",
                        new {PayId = payId, WorkId = workId, OrderType = (int)VchTypes.RetailBill, CompanyId = companyId}).ToList();
            }
        }

        /// <summary>
        /// Unlike GetOrderCash, there is no OrderType filter, so non-draft orders of every type in
        /// the shift are returned.
        /// </summary>
        public List<OrderEntity> GetOrderToday(string companyId, string workId) {
            using (var conn = DbCreator.GetOpenConn())
                return
                    conn.Query<OrderEntity>(
                        @"Select * From BF_Orders Where workId = @WorkId And CompanyId = @CompanyId And IsDraft=0",
                        new { WorkId = workId, CompanyId = companyId }).ToList();
        }

        /// <summary>
        /// orderType defaults to retail bills; callers pass another VchTypes value to total a
        /// different order type.
        /// </summary>
        public List<OrderPaymentsEntity> GetOrderPaymentsEntities(string companyId, string workId, int orderType = (int)VchTypes.RetailBill) {
            using (var conn = DbCreator.GetOpenConn()) {
                // Groups the shift's non-draft orders of this type by payment type and returns one
                // row per type with its summed total. Because of the left joins, orders without
                // payment rows fall into a group whose payment type ID is null.
                return conn.Query<OrderPaymentsEntity>(
                                @"Select payType.fullname,cast(sum(pay.total*100.0) as decimal)/100 as total,pay.PaymentTypeID,orders.OrderType From BF_Orders orders 
                                                  Left Join BF_OrderPayments pay On orders.id=pay.orderid 
                                                  Left Join BF_PaymentType payType On pay.paymenttypeid = payType.id
                                                  Where orders.CompanyId=@CompanyId And orders.workId=@WorkId And orders.OrderType=@OrderType 
                                                  And orders.IsDraft=0
                                                  group by pay.paymenttypeid", new { CompanyId = companyId, WorkId = workId, OrderType = orderType }).ToList();
            }
        }

        /// <summary>
        /// 零售退货
        /// </summary>
        public int GetReturnCount(string companyId, string workId, int orderType) {
            // Counts the shift's non-draft orders of whatever orderType is passed. COUNT always
            // yields one row, so the result is 0 when none match.
            using (var conn = DbCreator.GetOpenConn())
                return conn.Query<int>(
                        @"Select count(0) From BF_Orders orders Where orders.CompanyId=@CompanyId And orders.workId=@WorkId And orders.OrderType=@OrderType And orders.IsDraft=0"
                      , new { CompanyId = companyId, WorkId = workId, OrderType = orderType }).FirstOrDefault();
        }

        /// <summary>
        /// Parameters come as workId, then companyId, the reverse of the other methods, so callers
        /// must keep that order. IFNULL makes a shift with no pre-store fees return 0 instead of
        /// null.
        /// </summary>
        public decimal GetPreFeeToday(string workId, string companyId) {
            using (var conn = DbCreator.GetOpenConn())
                return conn.Query<decimal>("Select IFNULL(Sum(total),0) From BF_PreStoreFee Where workid=@WorkId And CompanyId=@CompanyId",
                    new { CompanyId = companyId, WorkId = workId }).FirstOrDefault();
        }
    }
}
