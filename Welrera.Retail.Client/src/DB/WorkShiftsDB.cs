/*
 * Reads and writes work shift records and the order, payment and prepaid-fee rows linked to a
 * shift through its workId, using Dapper over connections from DbCreator.GetOpenConn. Each method
 * opens, uses and disposes its own connection, so the class holds no state, and the database is
 * the only thing the calls share. A shift is inserted by CreateWorkShift and is looked up as open
 * through its workstatus 0. While it is open, the order, payment and fee queries total its
 * activity, filtered by workId and CompanyID. CloseWork then removes the shift's draft orders and
 * writes its totals and status. UpdateWorkEndTime sets one shift's end time and inserts another
 * shift as a single step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Entity.Enum;


namespace Welrera.Retail.Client.DB
{
    public class WorkShiftsDB
    {
        /// <summary>
        /// Dapper.Contrib maps the entity onto its table and inserts every mapped property. The
        /// return value is not checked.
        /// </summary>
        public void CreateWorkShift(WorkShiftsEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Insert(entity);
            }
        }

        /// <summary>
        /// Returns 1 only when both steps succeed. If no row has the given id, or Insert returns a
        /// non-positive value, the method rolls back and returns 0. The new shift row is inserted
        /// only after the end time was matched to an existing row.
        /// </summary>
        public int UpdateWorkEndTime(string id, DateTime endTime, WorkShiftsEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                IDbTransaction trans = conn.BeginTransaction();
                var result = conn.Execute("Update BF_WorkShifts Set EndTime=@EndTime Where ID=@Id", new { EndTime = endTime, Id = id });
                if (result == 0)
                {
                    trans.Rollback();
                    return 0;
                }

                var result2 = conn.Insert(entity);
                if (result2 <= 0)
                {
                    trans.Rollback();
                    return 0;
                }
                else
                {
                    trans.Commit();
                    return 1;
                }
            }
        }

        public WorkShiftsEntity GetWorkShiftsEntity(string companyId, string etypeid)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Only the latest shift for this company and ETypeID is checked first. If it has
                // WorkStatusEnum.End the method returns null, even when an older row still has
                // workstatus 0.
                var r = conn.Query<WorkShiftsEntity>("Select * from BF_WorkShifts where  CompanyID=@CompanyID and ETypeID=@ETypeID order by StartTime Desc", new { CompanyID = companyId, ETypeID = etypeid }).FirstOrDefault();
                if (r == null)
                {
                    return null;
                }
                else if (r.WorkStatus == (int)WorkStatusEnum.End)
                {
                    return null;
                }
                else
                {
                    // Reached only when the latest shift is not WorkStatusEnum.End. It then returns the
                    // newest row with workstatus 0, which may be null if the latest shift has some
                    // other status.
                    return conn.Query<WorkShiftsEntity>("Select * from BF_WorkShifts where workstatus=0 and CompanyID=@CompanyID and ETypeID=@ETypeID order by StartTime Desc", new { CompanyID = companyId, ETypeID = etypeid }).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Unlike the overload above, this looks across every ETypeID of the company. It returns
        /// the newest shift with workstatus 0, or null when the company has none.
        /// </summary>
        public WorkShiftsEntity GetWorkShiftsEntity(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var r = conn.Query<WorkShiftsEntity>("Select * from BF_WorkShifts where workstatus=0 and  CompanyID=@CompanyID order by StartTime Desc", new { CompanyID = companyId }).FirstOrDefault();
                if (r == null)
                {
                    return null;
                }
                else
                {
                    return r;
                }
            }
        }

        /// <summary>
        /// Both joins are left joins, so the shift is still returned when its store or POS row is
        /// missing. In that case ktypeid, storename and posname come back null. The joined columns
        /// are mapped by column name onto WorkShiftsEntity. The result is null when the id does not
        /// belong to the company.
        /// </summary>
        public WorkShiftsEntity GetCurrentWorkInfo(string companyId, string id)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                return conn.Query<WorkShiftsEntity>(
                   @"Select work.*, store.ktypeid,store.storename, pos.posname From BF_WorkShifts work 
                                               Left Join BF_Store store On work.storeId = store.id 
                                               Left Join BF_POS pos On pos.id = work.posid
                                               Where work.id=@Id And work.CompanyID = @CompanyID",
                       new
                       {
                           Id = id,
                           CompanyID = companyId
                       }).FirstOrDefault();
            }
        }

        /// <summary>
        /// The cash payment type is found by its full name within the company. If no type has that
        /// name, payId is null, and the equality in the join then matches no payment rows, so the
        /// list is empty. Each returned order carries its cash payment amount in CashTotal. An
        /// order with two cash payment rows appears twice.
        /// </summary>
        public List<OrderEntity> GetOrderCash(string companyId, string workId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var payId = conn.Query<string>("Select Id From BF_PaymentType Where fullname = '现金' And CompanyID=@CompanyID", new { CompanyID = companyId }).FirstOrDefault();

                return conn.Query<OrderEntity>(
                    @"Select orders.*,pay.total as CashTotal From BF_Orders orders 
                                          Inner Join BF_OrderPayments pay On orders.id=pay.orderid And paymenttypeid=@PayId
                                          Where orders.workId=@WorkId And orders.CompanyID=@CompanyID And orders.OrderType=@OrderType And orders.IsDraft=0",
                       new
                       {
                           PayId = payId,
                           WorkId = workId,
                           OrderType = (int)VchTypes.RetailBill,
                           CompanyID = companyId
                       })
                       .ToList();
            }
        }

        public List<OrderEntity> GetOrderSaleToday(string companyId, string workId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Both sale order types are passed as a list, which Dapper expands into the IN clause.
                string sql = @"Select * From BF_Orders Where workId = @WorkId And CompanyID = @ProfileId And OrderType in @OrderType And IsDraft=0";
                return
                    conn.Query<OrderEntity>(
                        sql,
                        new
                        {
                            WorkId = workId,
                            OrderType = new List<VchTypes>() { VchTypes.RetailBill, VchTypes.RetailBill },
                            ProfileId = companyId

                        }).ToList();
            }
        }

        /// <summary>
        /// The default orderType is VchTypes.RetailBill. Callers can pass another type to total its
        /// payments instead.
        /// </summary>
        public List<OrderPaymentsEntity> GetOrderPaymentsEntities(string companyId, string workId, int orderType = (int)VchTypes.RetailBill)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                return conn.Query<OrderPaymentsEntity>(
                   @"Select payType.fullname,Sum(pay.total) as total From BF_Orders orders 
                                                  Left Join BF_OrderPayments pay On orders.id=pay.orderid 
                                                  Left Join BF_PaymentType payType On pay.paymenttypeid = payType.id
                                                  Where orders.CompanyID=@CompanyID And orders.workId=@WorkId And orders.OrderType=@OrderType And orders.IsDraft=0
                                                  Group By payType.id",
                       new
                       {
                           CompanyID = companyId,
                           WorkId = workId,
                           OrderType = orderType
                       }).ToList();

            }
        }

        /// <summary>
        /// The arguments come in the order workId, then profileId, and profileId is matched against
        /// CompanyID. Sum over no rows is NULL, so IFNULL makes a shift with no prepaid fees return
        /// 0 rather than fail the decimal mapping.
        /// </summary>
        public decimal GetPreFeeToday(string workId, string profileId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                return conn.Query<decimal>(
                    "Select IFNULL(Sum(total),0) From BF_PreStoreFee Where workid=@WorkId And CompanyID=@CompanyID",
                    new
                    {
                        CompanyID = profileId,
                        WorkId = workId
                    }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns 0 after a rollback when any delete count differs from what was expected.
        /// Otherwise it commits and returns 1. The final update's row count is not checked, so 1 is
        /// returned even when no shift row matched Id and CompanyID.
        /// </summary>
        public int CloseWork(WorkShiftsEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var trans = conn.BeginTransaction();

                // Collects the ids of the shift's draft orders, those with IsDraft = 1. The later
                // deletes and counts are keyed on this list rather than on the shift.
                var orderIds = conn.Query<string>(
                    "Select Id From BF_Orders Where IsDraft = 1 And CompanyID = @CompanyID And WorkId = @WorkId",
                    new
                    {
                        CompanyID = entity.CompanyID,
                        WorkId = entity.ID
                    })
                    .ToList();

                if (orderIds.Count > 0)
                {
                    // Draft orders are removed inside the transaction before the shift row is
                    // updated, so the shift's totals are written only after its drafts are gone. A
                    // row count different from the expected number of rows rolls everything back
                    // and returns 0.
                    var count = conn.Execute("Delete From BF_Orders Where Id in @OrderIds", 
                        new
                        {
                            OrderIds = orderIds
                        }, 
                        trans);

                    if (count != orderIds.Count)
                    {
                        trans.Rollback();
                        return 0;
                    }

                    // The detail rows are counted before they are deleted, so the number of
                    // deleted rows can be compared against them. For example, if 3 draft orders
                    // have 7 detail rows, the order delete must report 3 and the detail delete
                    // must report 7, or the transaction is rolled back.
                    var detailCount = conn.Query<int>("Select Count(*) From BF_OrderDetail Where OrderId in @OrderIds",
                        new
                        {
                            OrderIds = orderIds
                        },
                        trans).FirstOrDefault();

                    count = conn.Execute("Delete From BF_OrderDetail Where OrderId in @OrderIds",
                        new
                        {
                            OrderIds = orderIds
                        }, 
                        trans);

                    if (count != detailCount)
                    {
                        trans.Rollback();
                        return 0;
                    }
                }

                // Writes the caller's totals, end time and status onto the shift, including
                // WorkStatus, which the open-shift lookups test for 0. A status other than 0
                // removes the shift from those lookups.
                conn.Execute(@"Update BF_WorkShifts 
                               Set EndTime=@EndTime,SaleCount=@SaleCount,SaleTotal=@SaleTotal,ReturnCount=@ReturnCount,ReturnTotal=@ReturnTotal,WorkStatus=@WorkStatus 
                               Where Id=@Id And CompanyID=@CompanyID",
                       new { EndTime = entity.EndTime, SaleCount = entity.SaleCount, SaleTotal = entity.SaleTotal, ReturnCount = entity.ReturnCount, ReturnTotal = entity.ReturnTotal, Id = entity.ID, CompanyID = entity.CompanyID, WorkStatus = entity.WorkStatus }, trans);

                trans.Commit();

                return 1;
            }
        }
    }
}
