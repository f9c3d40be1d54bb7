/*
 * Computes shift-close figures for one shift of one company from the local database, and closes
 * the shift. The constructor fixes the shift id and the company id, and the parameterless methods
 * pass them to the query overloads. Each overload opens and disposes its own connection through
 * DbCreator, so a single report call opens several connections. GetOrderToday and
 * GetOrderPaymentsEntities build summaries from non-draft orders. CloseWork deletes the shift's
 * draft orders and writes the totals in one transaction, then hands the re-read shift and its cash
 * in/out records to WorkShiftSaveImpl.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Impl.SaveWorkShift;
using Dapper;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Services.Core.Biz
{
    public class WorkShiftBiz
    {
        /// <summary>
        /// Shift id and company id from the constructor; every parameterless method scopes its
        /// queries to this pair.
        /// </summary>
        private string workId = null;
        private string companyId = null;
        public WorkShiftBiz(string workId, string companyId)
        {
            this.workId = workId;
            this.companyId = companyId;
        }

        /// <summary>
        /// 获取订单当班数据
        /// </summary>
        /// <returns>订单数据</returns>
        public OrderModel GetOrderToday()
        {
            var ret = new OrderModel();
            var lst = this.GetOrderPaymentsEntities(this.companyId, this.workId, ConstKey.ORDERTYPE_RETURN);
            var cashTotal = lst.Where(o => o.FullName == "现金").Sum(o => o.Total);

            ret.ReturnCount = this.GetReturnCount(this.companyId, this.workId, ConstKey.ORDERTYPE_RETURN);

            decimal globalMoney = new WorkShiftAddBiz(this.companyId, null).GetGlobalMoney().GlobalMoney;
            var reultEntities = this.GetOrderCash(this.companyId, this.workId);

            // CashTotal reports the balance from WorkShiftAddBiz.GetGlobalMoney, not a sum of this
            // shift's cash payments.
            ret.CashTotal = globalMoney;//当前余额
            // One query loads every non-draft order of the shift, and the sale, return and change
            // figures below are all split from this list in memory.
            var linq = this.GetOrderToday(this.companyId, this.workId);
            var lstSale = linq.Where(p => p.OrderType == ConstKey.ORDERTYPE_SALE).ToList();
            var lstReturn = linq.Where(p => p.OrderType == ConstKey.ORDERTYPE_RETURN).ToList();
            var lstChange = linq.Where(p => p.OrderType == ConstKey.ORDERTYPE_CHANGE).ToList();
            ret.SaleTotal = lstSale.Sum(o => o.SettleTotal);
            ret.ReturnTotal = lstReturn.Sum(o => o.SettleTotal);
            ret.SaleCount = lstSale.Count;
            ret.Privileges = lstSale.Sum(o => o.Preference);
            ret.ChangeCount = lstChange.Count;
            ret.ChangeTotal = lstChange.Sum(x => x.SettleTotal);
            // For example, 10 sales, 2 returns and 1 change give an AllSaleCount of 13.
            ret.AllSaleCount = Math.Abs(ret.SaleCount) + Math.Abs(ret.ReturnCount) + Math.Abs(ret.ChangeCount);//总销售单数;
            // Return totals are subtracted and change totals are added as stored; for example,
            // SaleTotal 500, ReturnTotal 80 and ChangeTotal 20 give 440.
            ret.AllSaleTotal = ret.SaleTotal - ret.ReturnTotal + ret.ChangeTotal;

            // The counts include only orders with a positive VipcardAmount, while the totals sum
            // VipcardAmount over all orders of that type.
            ret.BalanceCount = linq.Count(p => p.VipcardAmount > 0 && p.OrderType == ConstKey.ORDERTYPE_SALE);
            ret.BalanceTotal = linq.Where(p => p.OrderType == ConstKey.ORDERTYPE_SALE).Select(p => p.VipcardAmount).Sum();

            ret.BalanceReturnCount = linq.Count(p => p.VipcardAmount > 0 && p.OrderType == ConstKey.ORDERTYPE_RETURN);
            ret.BalanceReturnTotal = linq.Where(p => p.OrderType == ConstKey.ORDERTYPE_RETURN).Select(p => p.VipcardAmount).Sum();

            return ret;
        }
        /// <summary>
        /// 交班统计订单支付信息
        /// </summary>
        /// <returns></returns>
        public List<OrderPaymentsEntity> GetOrderPaymentsEntities()
        {
            var returnList = new List<OrderPaymentsEntity>();
            var tempList = new List<OrderPaymentsEntity>();
            var saleLst = GetOrderPaymentsEntities(this.companyId, this.workId, ConstKey.ORDERTYPE_SALE);
            var lstReturn = GetOrderPaymentsEntities(this.companyId, this.workId, ConstKey.ORDERTYPE_RETURN);
            var lstChange = GetOrderPaymentsEntities(this.companyId, this.workId, ConstKey.ORDERTYPE_CHANGE);

            // Return amounts are negated first, so adding a return row to the sale row of the same
            // payment type nets them; for example, cash sales of 100 and cash returns of 20 become
            // 80.
            lstReturn.ForEach(o => o.Total = o.Total * -1);
            // Matched sale rows are changed in place and listed first. Unmatched sale rows wait in
            // tempList and are appended after them, followed by return-only rows, which keep their
            // negative totals.
            foreach (var saleEntity in saleLst)
            {
                var returnEntity = lstReturn.Find(o => o.PaymentTypeID == saleEntity.PaymentTypeID);
                if (returnEntity == null)
                {
                    tempList.Add(saleEntity);
                    continue;
                }
                //组合
                saleEntity.Total = saleEntity.Total + returnEntity.Total;
                returnList.Add(saleEntity);
            }

            foreach (var returnEntity in lstReturn)
            {
                var saleEntity = saleLst.Find(o => o.PaymentTypeID == returnEntity.PaymentTypeID);
                if (saleEntity == null)
                {
                    tempList.Add(returnEntity);
                }
            }

            if (tempList.Count > 0)
            {
                returnList.AddRange(tempList);
            }

            // tempList is emptied so it can collect change rows whose payment type is not yet
            // present.
            tempList.RemoveRange(0, tempList.Count);

            // A change row whose payment type is already present replaces that row with a new
            // entity carrying the combined total, placed at the end of the list; for example, card
            // 50 plus a card change of 10 becomes card 60. Change rows with a new payment type are
            // appended afterwards.
            foreach (var changeEntity in lstChange)
            {
                var sale = returnList.Find(o => o.PaymentTypeID == changeEntity.PaymentTypeID);
                if (sale == null)
                {
                    tempList.Add(changeEntity);
                }
                else
                {
                    var reEnttiy = new OrderPaymentsEntity();
                    reEnttiy.AccountCode = sale.AccountCode;
                    reEnttiy.CompanyID = sale.CompanyID;
                    reEnttiy.FullName = sale.FullName;
                    reEnttiy.Id = sale.Id;
                    reEnttiy.OrderId = sale.OrderId;
                    reEnttiy.PaymentTypeID = sale.PaymentTypeID;
                    reEnttiy.SalePercent = sale.SalePercent;
                    reEnttiy.SaleTotal = sale.SaleTotal;
                    reEnttiy.Total = sale.Total + changeEntity.Total;

                    returnList.Remove(sale);
                    returnList.Add(reEnttiy);
                }
            }
            if (lstChange.Count > 0 && tempList != null && tempList.Count > 0)
            {
                returnList.AddRange(tempList);
            }

            // Each percentage is the row's share of the net total across all payment types,
            // formatted with "P" in the current culture; with cash at 80 and card at 60, cash
            // shows about 57.14%. A zero net total gives "0%", and returns larger than sales can
            // give negative shares or shares above 100%.
            var saleTotal = returnList.Sum(o => o.Total);
            foreach (var x in returnList)
            {
                x.SalePercent = saleTotal == 0 ? 
                    "0%" : (x.Total / saleTotal).ToString("P");

                // SaleTotal is overwritten with the netted Total, so both fields carry the same
                // value.
                x.SaleTotal = x.Total;
            }

            return returnList;
        }

        /// <summary>
        /// 获取交班基本信息
        /// </summary>
        /// <returns></returns>
        public WorkShiftsEntity GetCurrentWorkInfo()
        {
            return GetCurrentWorkInfo(companyId, workId);
        }

        /// <summary>
        /// 交班
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int CloseWork(WorkShiftsEntity entity)
        {
            // Returns 0 for a null entity or when closing the shift fails; otherwise returns 1.
            if (entity == null) return 0;
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // 交班时，执行DELETE FROM BF_Orders WHERE id=? ，删除IsDraft=1的订单
                var orderIds = conn.Query<UInt64>("Select Id From BF_Orders Where IsDraft = 1 And CompanyId = @CompanyId And WorkId = @WorkId", new { CompanyId = entity.CompanyID, WorkId = entity.ID }).ToList();
                // The deletes and the shift update share one transaction; any failure rolls all of
                // them back, logs the exception and returns 0 with nothing changed.
                var trans = conn.BeginTransaction();
                try
                {
                    if (orderIds.Count > 0)
                    {
                        conn.Execute("Delete From BF_Orders Where Id in @OrderIds", new { OrderIds = orderIds }, trans);
                        conn.Execute("Delete From BF_OrderDetail Where OrderId in @OrderIds", new { OrderIds = orderIds }, trans);
                    }
                    // The update matches on both shift id and company id, and it stores the totals
                    // and status supplied in entity, not values recomputed here.
                    conn.Execute(@"Update BF_WorkShifts 
                               Set EndTime=@endTime,SaleCount=@saleCount,SaleTotal=@saleTotal,ReturnCount=@returnCount,InCash=@inCash,OutCash=@outCash,ReturnTotal=@returnTotal,WorkStatus=@workStatus 
                                    ,ChangeCount = @changeCount,ChangeTotal=@changeTotal                               
                               Where Id=@id And CompanyId=@companyId ", new
                    {
                        endTime = entity.EndTime,
                        saleCount = entity.SaleCount,
                        saleTotal = entity.SaleTotal,
                        returnCount = entity.ReturnCount,
                        returnTotal = entity.ReturnTotal,
                        changeCount = entity.ChangeCount,
                        changeTotal = entity.ChangeTotal,
                        id = entity.ID,
                        inCash = entity.InCash,
                        outCash = entity.OutCash,
                        companyId = entity.CompanyID,
                        workStatus = entity.WorkStatus
                    }, trans);
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    trans.Rollback();
                    Loger.WriteErrorLog("交班异常", ex);
                    return 0;
                }
                //交班保存事件
                var workShiftEntity = conn.Get<WorkShiftsEntity>(entity.ID);
                if (workShiftEntity != null)
                {
                    //查询备用金记录 放到交班记录里面保存
                    workShiftEntity.cashEntities = this.GetCashEntities();
                    var saveWorkShiftImpl = new WorkShiftSaveImpl();//交班额外操作实例化
                    saveWorkShiftImpl.Save(workShiftEntity);//额外保存的实现类
                }
                return 1;
            }
        }
        /// <summary>
        /// 获取交班基本信息
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private WorkShiftsEntity GetCurrentWorkInfo(string companyId, string id)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // The left joins keep the shift row when its store or POS record is missing and
                // leave those names null; the result is null when no shift matches.
                return conn.Query<WorkShiftsEntity>(@"Select work.*, store.storename, pos.posname From BF_WorkShifts work 
                                               Left Join BF_Store store On work.storeId = store.id 
                                               Left Join BF_POS pos On pos.id = work.posid
                                               Where work.id=@Id And work.CompanyId = @CompanyId", new { CompanyId = companyId, Id = id }).FirstOrDefault();
            }
        }

        /// <summary>
        /// 交班统计订单支付信息
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="workId">班次号</param>
        /// <param name="orderType">订单类型</param>
        /// <returns></returns>
        public List<OrderPaymentsEntity> GetOrderPaymentsEntities(string companyId, string workId, int orderType = ConstKey.ORDERTYPE_SALE)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Groups one order type's non-draft orders by payment type, summing total*100.0,
                // casting to decimal and dividing by 100. The payment type name comes from a left
                // join and is null when the type row is missing. Each payment type appears once,
                // and the merging in the parameterless overload relies on that.
                return conn.Query<OrderPaymentsEntity>(@"Select payType.fullname,cast(sum(pay.total*100.0) as decimal)/100 as total,pay.PaymentTypeID,orders.OrderType From BF_Orders orders 
                                                  Join BF_OrderPayments pay On orders.id=pay.orderid 
                                                  Left Join BF_PaymentType payType On pay.paymenttypeid = payType.id
                                                  Where orders.CompanyId=@CompanyId And orders.workId=@WorkId And orders.OrderType=@OrderType 
                                                  And orders.IsDraft=0
                                                  group by pay.paymenttypeid", new { CompanyId = companyId, WorkId = workId, OrderType = orderType }).ToList();
            }
        }

        /// <summary>
        /// 获取退货数量
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="workId">班次号</param>
        /// <param name="orderType">订单类型</param>
        /// <returns>退货数量</returns>
        public int GetReturnCount(string companyId, string workId, int orderType)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Counts non-draft orders of whatever type is passed; FirstOrDefault yields 0 if
                // no row comes back.
                return conn.Query<int>(@"Select count(0) From BF_Orders orders Where orders.CompanyId=@CompanyId And orders.workId=@WorkId And orders.OrderType=@OrderType And orders.IsDraft=0"
                    , new { CompanyId = companyId, WorkId = workId, OrderType = orderType }).FirstOrDefault();
            }
        }

        /// <summary>
        /// 获取现金相关订单
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="workId">班次号</param>
        /// <returns>现金支付的销售订单</returns>
        public List<OrderEntity> GetOrderCash(string companyId, string workId)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // The cash payment type is found by its exact name; if the company has none, payId
                // is null, the join matches no rows and the list is empty.
                var payId = conn.Query<string>("Select Id From BF_PaymentType Where fullname = '现金' And CompanyId=@CompanyId", new { CompanyId = companyId }).FirstOrDefault();
                // Only sale orders are included. An order with several cash payment rows appears
                // once per row, each with that row's amount as CashTotal.
                return conn.Query<OrderEntity>(@"Select orders.*,pay.total as CashTotal From BF_Orders orders 
                                          Inner Join BF_OrderPayments pay On orders.id=pay.orderid And paymenttypeid=@PayId
                                          Where orders.workId=@WorkId And orders.CompanyId=@CompanyId And orders.OrderType=@OrderType And orders.IsDraft=0", new { PayId = payId, WorkId = workId, OrderType = ConstKey.ORDERTYPE_SALE, CompanyId = companyId }).ToList();
            }
        }

        /// <summary>
        /// 获取当班相关订单
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="workId">班次号</param>
        /// <returns>当班订单</returns>
        public List<OrderEntity> GetOrderToday(string companyId, string workId)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Returns the shift's non-draft orders of every type; callers split them by
                // OrderType.
                return conn.Query<OrderEntity>("Select * From BF_Orders Where workId = @WorkId And CompanyId = @CompanyId And IsDraft=0", new { WorkId = workId, CompanyId = companyId }).ToList();
            }
        }
        

        /// <summary>
        /// 获取出入款的金额;
        /// </summary>
        /// <returns></returns>
        public List<WorkShiftInOutCashEntity>  GetCashEntities()
        {
            var list = new List<WorkShiftInOutCashEntity>();
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Reads all cash in/out records of this instance's shift without a join, unlike
                // WorkShiftInoutcashEntityBiz, which adds the shift's ETypeName.
                var sqlString = "SELECT * FROM BF_WorkShift_InOutCash where CompanyID=@CompanyID and WorkShiftID=@WorkShiftID;";
                list = conn.Query<WorkShiftInOutCashEntity>(sqlString, new { CompanyID = companyId, WorkShiftID = workId }).ToList();
            }
            return list;
        }
    }
}
