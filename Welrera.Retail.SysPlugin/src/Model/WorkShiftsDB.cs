/*
 * Reads and writes work shift data: it opens a shift, totals its cash, sales, payments and prepaid
 * fees, and closes it. Every query is scoped by company id and shift id (WorkId), and the order
 * queries skip drafts. CloseWork deletes the shift's draft orders and their detail lines and
 * writes the closing figures in one transaction. It returns 1 on commit and 0 on rollback. Each
 * method opens and disposes its own connection.
 */
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.SysPlugin.Model
{
    public class WorkShiftsDB
    {
        public void CreateWorkShift(WorkShiftsEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Insert(entity);
            }
        }

        public List<OrderEntity> GetOrderCash(string profileId, string workId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Looks up this company's payment type named by the fixed cash label; profileId is
                // used as the company id. If no such type exists, payId is null, the join compares
                // with NULL, and the result is empty.
                var payId = conn.Query<string>("Select Id From BF_PaymentType Where fullname = '现金' And CompanyId=@CompanyId", new { CompanyId = profileId }).FirstOrDefault();

                // Each non-draft retail order of the shift appears once per cash payment row, with
                // that row's total in CashTotal. An order with two cash rows therefore appears
                // twice.
                var sql = @"Select orders.*,pay.total as CashTotal From BF_Orders orders 
                                          Inner Join BF_OrderPayments pay On orders.id=pay.orderid And paymenttypeid=@PayId
                                          Where orders.workId=@WorkId And orders.CompanyId=@CompanyId And orders.OrderType=@OrderType And orders.IsDraft=0";

                return conn.Query<OrderEntity>(sql, new { PayId = payId, WorkId = workId, OrderType = (int)VchTypes.RetailBill, CompanyId = profileId }).ToList();
            }
        }

        public List<OrderEntity> GetOrderSaleToday(string compnayId, string workId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Filters by shift only; no date condition is applied.
                var sql = "Select * From BF_Orders Where workId = @WorkId And CompanyId = @CompanyId And OrderType = @OrderType And IsDraft=0";

                return conn.Query<OrderEntity>(sql, new { WorkId = workId, OrderType = VchTypes.RetailBill, CompanyId = compnayId }).ToList();
            }
        }

        public List<OrderPaymentsEntity> GetOrderPaymentsEntities(string companyId, string workId, int orderType = (int)VchTypes.RetailBill)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Sums payment totals per payment type over the shift's non-draft orders of the
                // given type. Because of the left joins, orders with no payment rows fall into an
                // extra group whose type id and name are null.
                var sql = @"Select payType.fullname,Sum(pay.total) as total From BF_Orders orders 
                                                  Left Join BF_OrderPayments pay On orders.id=pay.orderid 
                                                  Left Join BF_PaymentType payType On pay.paymenttypeid = payType.id
                                                  Where orders.CompanyId=@ProfileId And orders.workId=@WorkId And orders.OrderType=@OrderType And orders.IsDraft=0
                                                  Group By payType.id";

                return conn.Query<OrderPaymentsEntity>(sql, new { ProfileId = companyId, WorkId = workId, OrderType = orderType }).ToList();
            }
        }

        /// <summary>
        /// The arguments come as workId first and company id second, the reverse of the other
        /// methods.
        /// </summary>
        public decimal GetPreFeeToday(string workId, string profileId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // IFNULL turns the NULL sum of an empty set into 0, so a shift with no prepaid
                // fees returns 0.
                var sql = "Select IFNULL(Sum(total),0) From BF_PreStoreFee Where workid=@WorkId And CompanyId=@CompanyId";
                return conn.Query<decimal>(sql, new { CompanyId = profileId, WorkId = workId }).FirstOrDefault();
            }
        }

        public int CloseWork(WorkShiftsEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var tran = conn.BeginTransaction();

                //草稿单
                var draftOrders = conn.Query<string>(
                           "Select Id From BF_Orders Where IsDraft = 1 And CompanyId = @CompanyId And WorkId = @WorkId",
                           new { CompanyId = entity.CompanyID, WorkId = entity.ID }).ToList();
                // Draft orders of the shift are removed before closing. The order delete must
                // remove exactly the ids found; otherwise everything rolls back and 0 is returned.
                if (draftOrders.Count > 0)
                {
                    var orderDel = conn.Execute("Delete From BF_Orders Where Id in @OrderIds", new { OrderIds = draftOrders }, tran);
                    if (orderDel != draftOrders.Count)
                    {
                        tran.Rollback();
                        return 0;
                    }
                    // This check compares the deleted detail rows with the detail rows counted for
                    // the draft orders, so a draft may have any number of detail lines.
                    var detailCount = conn.ExecuteScalar<int>("Select Count(*) From BF_OrderDetail Where OrderId in @OrderIds", new { OrderIds = draftOrders }, tran);
                    orderDel = conn.Execute("Delete From BF_OrderDetail Where OrderId in @OrderIds", new { OrderIds = draftOrders }, tran);
                    if (orderDel != detailCount)
                    {
                        tran.Rollback();
                        return 0;
                    }
                }

                // The closing figures come from the caller's entity; this method does not compute
                // them.
                var Sql = @"Update BF_WorkShifts 
                               Set EndTime=@EndTime,SaleCount=@SaleCount,SaleTotal=@SaleTotal,ReturnCount=@ReturnCount,ReturnTotal=@ReturnTotal,WorkStatus=@WorkStatus 
                               Where Id=@Id And CompanyId=@CompanyId";

                // This update is passed the transaction, so it runs under tran with the deletes.
                conn.Execute(Sql, new
                {
                    EndTime = entity.EndTime,
                    SaleCount = entity.SaleCount,
                    SaleTotal = entity.SaleTotal,
                    ReturnCount = entity.ReturnCount,
                    ReturnTotal = entity.ReturnTotal,
                    Id = entity.ID,
                    CompanyId = entity.CompanyID,
                    WorkStatus = entity.WorkStatus
                }, tran);
                // Reached only when there were no drafts or both deletes matched their counts. The
                // update's own row count is not checked, so 1 is returned even when no shift row
                // matched.
                tran.Commit();

                return 1;
            }
        }
    }
}
