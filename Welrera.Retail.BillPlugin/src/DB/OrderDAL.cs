/*
 * Reads retail bill data for one company and hands saving, list queries and face-to-face payment
 * to service classes. The constructor fixes a company ID, and the hand-written queries bind it as
 * @companyid. Many methods open their own connection through DbCreator, run Dapper SQL, and log
 * any exception through Loger before rethrowing it. GetPtypeEntity, GetComEntity and GetCreator
 * instead log the error and return null or an empty string. Full bill loads read the header first,
 * then fill employee and member through SetOrderBillAssInfo on the same connection, then read
 * lines and combos. Mini-program orders are rebuilt into an OrderBillEntity from the first element
 * of the fetched list.
 */
namespace Welrera.Retail.BillPlugin.DB
{
    using CentralApiSdk.Domain;

    using Welrera.Retail.Common;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Common.Utils;
    using Welrera.Retail.Entity;
    using Welrera.Retail.Entity.Enum;
    using Welrera.Retail.Entity.F2fPay;
    using Welrera.Retail.Services.Core.Biz;
    using Welrera.Retail.Services.Core.Impl.Query;
    using Welrera.Retail.Services.Core.Impl.SaveOrder;
    using Dapper;
    using Dapper.Contrib.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
    /// Apart from the company ID it keeps no state. One instance can serve every call for that
    /// company, and each method opens and disposes its own connection unless the caller passes one
    /// in.
    /// </summary>
    public class OrderDAL
    {
        private string companyId;

        public OrderDAL(string companyid)
        {
            // The value is stored without checks, and every company-filtered query later binds it
            // as given.
            companyId = companyid;
        }

        /// <summary>
        /// 保存订单信息
        /// </summary>
        /// <param name="showEntity"></param>
        /// <returns></returns>
        public bool SaveBill(OrderShowEntity showEntity,string orderId,string vipNumberId)
        {
            // A new saver is created per call, so the VipNumberId set on it does not carry over to
            // other saves.
            var saveUtil = new OrderSaveImpl();
            // OldOrderId and VipNumberId reach the saver through the entity and the saver instance
            // rather than as Save arguments, so both must be set before Save runs.
            showEntity.OldOrderId = orderId;
            saveUtil.VipNumberId = vipNumberId;
            return saveUtil.Save(showEntity);
        }

        /// <summary>
        /// 取得消费单流水数
        /// </summary>
        /// <param name="orderType"></param>
        /// <returns></returns>
        public int GetTodayMaxNumber(int orderType)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Formatting the current time as a short date and parsing it back drops the
                    // time of day, so date is today at midnight. Its ToString text is what gets
                    // compared with TodayStr, so the stored text has to use the same format to
                    // match.
                    var date = DateTime.Parse(DateTime.Now.ToShortDateString());
                    // Looks up the counter row for this company, bill type and day; limit 1 keeps
                    // a single row.
                    const string sql =
                        "SELECT * from BF_SysNumber where companyId=@companyid and TypeID=@ordertype and TodayStr=@nowDate limit 1";
                    var entity = conn.QueryFirstOrDefault<SysNumberEntity>(sql,
                        new { companyid = companyId, ordertype = orderType, nowDate = date.ToString() });

                    if (entity != null)
                    {
                        // The next serial is the stored current number plus one, for example
                        // CurNumber 41 gives 42. The increment only changes the in-memory entity,
                        // so this method reads the counter without updating the table.
                        entity.CurNumber = entity.CurNumber + 1;
                        return entity.CurNumber;
                    }
                    // No counter row for today means numbering starts at 1.
                    return 1;
                }
            }
            catch (Exception ex)
            {
                // Logs the message with the exception, then throw; rethrows with the original
                // stack trace so callers still see the failure.
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }

        }

        /// <summary>
        /// 获取营业员信息
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeEntity> GetEmployeeEntityByIds(List<string> ids)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Dapper expands the ids list into an IN list. Ids with no row for this
                    // company are simply absent, and the result order need not follow the order of
                    // ids.
                    var sql = "SELECT * FROM BF_Employee WHERE companyId=@companyid and id in @Ids ";
                    var result = conn.Query<EmployeeEntity>(sql, new {companyid = companyId, Ids = ids}).ToList();
                    return result;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }


        /// <summary>
        /// 获取会员信息
        /// </summary>
        /// <returns></returns>
        public IList<CustomerEntity> GetCustomerEntityByIds(List<string> ids)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Matches only on the CustomerID column. GetCustomerEntityById also accepts
                    // the row id.
                    var sql = "SELECT * FROM BF_Customer WHERE companyId=@companyid and CustomerID in @Ids ";
                    var result = conn.Query<CustomerEntity>(sql, new { companyid = companyId, Ids = ids }).ToList();
                    return result;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }


        public IList<OrderBillEntity> GetBills(QueryOrderBillParam param)
        {
            var queryByNumberUtil = new OrderQueryByNumber();
            // The company on param is overwritten with this instance's value before the query
            // object runs, so the query always uses this company.
            param.CompanyId = this.companyId;
            var result = queryByNumberUtil.Excute(param);
            return result;
        }

        public IList<OrderBillEntity> GetSaleOrders(QueryOrderBillParam param)
        {
            var queryByNumberUtil = new OrderQueryByNumber();
            param.CompanyId = this.companyId;
            // Same setup as GetBills, but calls GetOrderByNumber on the query object instead of
            // Excute.
            var result = queryByNumberUtil.GetOrderByNumber(param);
            return result;
        }

        public EmployeeEntity GetOperatorEntityById(string id)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Dapper.Contrib Get looks up by key alone, with no companyId filter, and
                    // returns null when no row has that key.
                    return conn.Get<EmployeeEntity>(id);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 获取会员信息
        /// customerId可能是自定义编码或,任意会员卡号,服务卡号
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CustomerEntity GetCustomerEntityById(string id)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // The card type join supplies CanDeposit and CanIntegral. The argument is
                    // compared with both the row id and the customerid column, and limit 1 returns
                    // one row even if the two forms hit different customers.
                    var sql = "select CanDeposit,CanIntegral,BF_Customer.* from BF_Customer Left Join BF_CardType on BF_Customer.CardTypeID=BF_CardType.CardTypeID where BF_Customer.companyId=@companyid and (BF_Customer.id=@cusId or BF_Customer.customerid=@cusId) limit 1";
                    // Returns null when no customer matches.
                    return conn.QueryFirstOrDefault<CustomerEntity>(sql, new { companyid = companyId, cusId = id });
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Loads a full bill for display on one connection: header, employee and member, detail
        /// lines, then combos. The vchType argument takes no part in any query.
        /// </summary>
        public OrderBillEntity GetOrderBillDetail(string orderId, VchTypes vchType)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = "SELECT * FROM BF_Orders WHERE companyId=@companyid and id=@id ";
                    var order = conn.QueryFirstOrDefault<OrderBillEntity>(sql,
                                new {companyid = companyId, id = orderId});

                    // A missing header, or one without an ID, returns null before any further
                    // query runs.
                    if (order == null || string.IsNullOrEmpty(order.ID)) return null;
                    // Fills employee and member from the header's ETypeId and CustomerId, so it
                    // needs the header loaded first.
                    SetOrderBillAssInfo(order, conn);
                    
                    // Column fragment spliced into the {0} slot of the detail query. It starts and
                    // ends with a comma so it fits between Unit1 and prop1id. The unit SKU sale
                    // price fills both saleprice and oldprice, and the stored assist price becomes
                    // price.
                    var discount = ",o.unit as Unit,o.UnitRate as UnitRate,us.saleprice as saleprice,o.assprice as price,us.saleprice as oldprice,";

                    // Fragment for the {0} slot of the combo query, mapping the stored combo price
                    // to totalprice.
                    var comTotalPrice = ",o.price as totalprice,";

                    // Each line joins its goods row, the unit SKU row for the same SKU and unit,
                    // and the three property names. The inner join to BF_PtypeSku, plus the
                    // company filters on p and b, drop lines whose SKU row is missing. The literal
                    // must hold no braces besides {0}, because string.Format would read them as
                    // placeholders.
                    sql = @"
                               SELECT o.id,o.comment as promoname,o.comment,o.producedate,o.expirationdate,o.batchno,p.brand,p.Type,p.standard,p.ProtectDays,p.SnEnabled,o.snno,o.iscombo as IsCombos,o.DisPrice as JPrice,
                                o.OrderComboID as promovchcode,o.IsGift as IsGift,o.IsGift as IsGiveaway,o.ordercomboid as ComboId,o.assqty as Count,o.assqty as oldcount,o.discount as discount,o.discount as olddiscount,
                                p.id,p.FullName,p.Brand,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1 {0}
                                b.prop1 as prop1id,b.prop2 as prop2id,b.prop3 as prop3id,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name ,us.minprice as minprice,o.total as LightTotal,o.dptotal as retailtotal,o.IsGift as IsGiveaway,p.Pic_Url,o.promodlyorder,o.isbarcodescale
                               FROM BF_OrderDetail as o left join 
	                           BF_PTypes AS p on o.ptypeid=p.id left join
                               BF_PTypeUnitSku as us on p.id = us.ptypeid and o.skuid=us.skuid and o.unit=us.unit
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid and o.orderid=@orderid";
                    sql = string.Format(sql, discount);
                    order.OrderDetails =
                        conn.Query<PtypeShowEntity>(sql, new {companyid = companyId, orderid = orderId}).ToList();
                    // The raw comment is copied to a local first because item.Comment is
                    // overwritten before PromoName is taken from the same text. Part 2 becomes the
                    // comment and part 1 the promotion name.
                    order.OrderDetails.ForEach(item =>
                    {
                        string comment = item.Comment;
                        item.Comment = StringUtils.GetCommentSplitStr(comment, 2);
                        item.PromoName = StringUtils.GetCommentSplitStr(comment, 1);
                    }
                        );

                    // Reads the bill's combos with the combo definition's name, code and type. The
                    // p.companyId condition in WHERE drops combos whose definition is missing.
                    sql = @"select o.qty as count,o.discount as discount {0} p.id,o.id as OrderComboId ,p.ComboName,p.ComboCode,p.ComboType
	                           FROM BF_OrderCombos as o left join 
	                           BF_PTypeCombo AS p on o.comboid=p.id 
	                           WHERE p.companyId=@companyid AND o.companyId=@companyid and o.orderid=@orderid ";


                    sql = string.Format(sql, comTotalPrice);
                    // The chained assignment puts one list instance into both ComboShowEntities
                    // and OldComboShowEntities, so a change made through either property is seen
                    // through the other.
                    order.ComboShowEntities = order.OldComboShowEntities =
                        conn.Query<ComboShowEntity>(sql, new {companyid = companyId, orderid = orderId})
                            .ToList();
                    return order;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Completes an order whose lines were loaded elsewhere: it sets this company on the order,
        /// splits line comments, then fills employee and member on its own connection.
        /// </summary>
        public OrderBillEntity GetOrderBillAssInfo(OrderBillEntity order)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    order.CompanyID = companyId;

                    if (order == null || string.IsNullOrEmpty(order.ID)) return null;
                    
                    // Same comment split as in GetOrderBillDetail, applied to the lines already on
                    // the order. OrderDetails must be non-null here.
                    order.OrderDetails.ForEach(item =>
                    {
                        string comment = item.Comment;
                        item.Comment = StringUtils.GetCommentSplitStr(comment, 2);
                        item.PromoName = StringUtils.GetCommentSplitStr(comment, 1);
                    }
                        );

                    // Runs after the ID check, so employee and member lookups only happen for
                    // orders that have an ID.
                    SetOrderBillAssInfo(order, conn);

                    return order;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Opens its own connection and lets exceptions through without logging. It selects a fixed
        /// column list, while the private overload taking a connection selects every column.
        /// </summary>
        public List<OrderPaymentsEntity> GetOrderPayments(string orderId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                const string sql =
                    "select ID,CompanyID,OrderID,PaymentTypeID,Total,Accountcode from BF_OrderPayments where companyid=@companyid and orderid=@orderid";
                var result =
                    conn.Query<OrderPaymentsEntity>(sql, new {companyid = companyId, orderid = orderId});
                return result.ToList();
            }
        }

        /// <summary>
        /// Needs an open connection from the caller and writes EtypeEntity and VipMemerEntity on
        /// the order. GetOrderBillDetail, GetOrderBillAssInfo and GetWxOrderDetails share it.
        /// </summary>
        private void SetOrderBillAssInfo(OrderBillEntity order, IDbConnection conn)
        {
            // Get returns null when ETypeId matches no employee key, so EtypeEntity can be null.
            order.EtypeEntity = conn.Get<EmployeeEntity>(order.ETypeId);
            // Unlike GetCustomerEntityById, this query also brings the card name. It matches
            // CustomerId against both the row id and customerid.
            var sql =
                "select cus.*,ct.CanDeposit,ct.CanIntegral,ct.CardName from BF_Customer cus left join BF_CardType ct on ct.cardtypeid =cus.CardTypeID where cus.companyId=@companyid and (cus.id=@cusId or cus.customerid=@cusId) limit 1";
            if (string.IsNullOrEmpty(order.CustomerId))
            {
                // An empty CustomerId gives a blank member entity instead of null, so walk-in
                // bills still carry an object. A non-empty ID that matches nothing leaves null.
                order.VipMemerEntity = new CustomerEntity();
            }
            else
            {
                order.VipMemerEntity =
                            conn.QueryFirstOrDefault<CustomerEntity>(sql, new {companyid = companyId, cusId = order.CustomerId});
            }
        }



        public OrderShowEntity GetOrderModel(string workId, int vchType)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Selects a saved, non-draft bill of the given type in the given shift. With no
                // ORDER BY, if several match, whichever row the database returns first is used.
                const string sql =
                    "select * from  BF_Orders where companyid=@companyid and workid=@workid and OrderType=@vchtype and isdraft=0";
                var result = conn.QueryFirstOrDefault<OrderShowEntity>(sql,
                    new { companyid = companyId, workid = workId, vchtype = vchType });
                // Children load only when a header was found. All four use this connection, so
                // they run before it is disposed.
                if (result != null)
                {
                    result.OrderDetails = GetOrderDetails(conn, result.ID);
                    result.OrderCombos = GetOrderCombos(conn, result.ID);
                    result.OrderPayments = GetOrderPayments(conn, result.ID);
                    // Loads the shift by the header's WorkID, not by the workId argument, although
                    // the query made them equal.
                    result.WorkShift = GetWorkShelft(conn, result.WorkID);
                }
                return result;
            }
        }

        /// <summary>
        /// Runs on the caller's open connection and selects every column. It returns an empty list
        /// rather than null when the bill has no combos, so callers can iterate directly.
        /// </summary>
        public List<OrderCombosEntity> GetOrderCombos(IDbConnection conn, string orderID)
        {
            const string sql =
                    "select * from BF_OrderCombos where companyid=@companyid and orderid=@orderid";
            var result =
                    conn.Query<OrderCombosEntity>(sql, new { companyid = companyId, orderid = orderID });
            if (result != null && result.Count() > 0)
            {
                return result.ToList();
            }
            return new List<OrderCombosEntity>();
        }

        /// <summary>
        /// Opens its own connection and left-joins the combo definition to add print flag, code,
        /// name and type. A combo whose definition is missing still appears, with those columns
        /// null.
        /// </summary>
        public List<OrderCombosShowEntity> GetOrderCombos(string orderID)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                const string sql =
                @"select oc.*,pc.IsPrintName,pc.ComboCode,pc.ComboName,pc.ComboType from BF_OrderCombos  oc
left join BF_PtypeCombo pc on pc.id = oc.comboid
 where oc.companyid = @companyid and oc.orderid = @orderid";
                var result =
                    conn.Query<OrderCombosShowEntity>(sql, new { companyid = companyId, orderid = orderID });
                if (result != null && result.Count() > 0)
                {
                    return result.ToList();
                }
                return new List<OrderCombosShowEntity>();
            }
        }

        /// <summary>
        /// Reads the shift row by id within the company and returns null if there is none.
        /// </summary>
        private WorkShiftsEntity GetWorkShelft(IDbConnection conn, string workID)
        {
            const string sql =
                             "select *  from BF_WorkShifts where companyid=@companyid and id=@id ";
            return conn.QueryFirstOrDefault<WorkShiftsEntity>(sql,
                                      new { companyid = companyId, id = workID });
        }

        /// <summary>
        /// Overload used by GetOrderModel: all columns, the caller's connection, and an empty list
        /// when the bill has no payments.
        /// </summary>
        private List<OrderPaymentsEntity> GetOrderPayments(IDbConnection conn, string orderID)
        {
            const string sql =
                "select * from BF_OrderPayments where companyid=@companyid and orderid=@orderid";
            var result =
                conn.Query<OrderPaymentsEntity>(sql, new { companyid = companyId, orderid = orderID });
            if (result != null && result.Count() > 0)
            {
                return result.ToList();
            }
            return new List<OrderPaymentsEntity>();
        }

        /// <summary>
        /// The left join keeps lines whose goods row is missing, with UserCode, Standard and Type
        /// left null. The result is an empty list rather than null when there are no lines.
        /// </summary>
        public List<OrderDetailEntity> GetOrderDetails(IDbConnection conn, string orderID)
        {
            const string sql =
                @"select bod.*,bp.UserCode,bp.Standard,bp.Type from BF_OrderDetail bod left join BF_PTypes bp on bod.ptypeid=bp.id   where bod.companyid=@companyid and bod.orderid=@orderid";
            var result =
                conn.Query<OrderDetailEntity>(sql, new { companyid = companyId, orderid = orderID });
            if (result != null && result.Count() > 0)
            {
                return result.ToList();
            }
            return new List<OrderDetailEntity>();
        }

        public PrintJsonModel GetLastOrderPrintModel(string workId, int vchType)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Takes the newest non-draft bill of this type in the shift, by CreateTime
                    // desc limit 1. The payment join can give one row per payment, and limit 1
                    // keeps one, so Accountcode comes from one of the bill's payment rows when
                    // there are several.
                    const string sql =
                        @"SELECT a.CreateTime as MakeInvoiceTime, op.Accountcode,d.fullname as ETypeName,a.id as Id,a.IntegralExchange,a.IntegralAmount,a.OrderType,a.LocalNumber,a.OrginalTotal as TotalPrice,a.Discount,a.BonusPoints as Points,c.Points as TotalPoints,c.Balance as VipBalance,ct.CardName as VipType,a.Preference,a.total,a.SettleTotal,a.ChangeMoney,e.FullName as ETypeName,c.CustomerName as UserName,c.CardNumber as UserCode ,a.CustomerID,a.createtime
                                 ,a.vipcardamount                                
                              FROM BF_Orders as a left join BF_Operator as e on a.ETypeID=e.id
                              left join BF_Customer as c on a.CustomerID=c.id left join BF_OrderPayments as op on a.ID=op.OrderID left join BF_Employee as d on a.ETypeID=d.id left join BF_CardType ct on ct.CardTypeID=c.CardTypeID WHERE a.companyId=@companyid and a.workid=@workid and a.OrderType=@vchtype and a.IsDraft=0 order by CreateTime desc limit 1";
                    var main =
                        conn.QueryFirstOrDefault<PrintJsonModel>(sql,
                            new { companyid = companyId, workid = workId, vchtype = vchType });
                    // An Id of 0 is treated like no row, so callers get null rather than an empty
                    // print model.
                    if (main == null || main.Id == 0)
                    {
                        return null;
                    }
                    #region 处理明细
                    // The inner joins drop lines whose SKU is stopped or has no unit SKU row for
                    // the line's unit, so fewer lines can be printed than are stored.
                    const string sqlDetail =
                         @" SELECT  p.ID,p.Brand,p.Standard,p.Type,p.FullName as GoodsName,p.UserCode as GoodsCode, o.assqty as GoodsNum,o.IsCombo,o.OrderComboID
                               ,o.assprice as GoodsPrice,o.DisPrice as JPrice,o.Discount as Discount,o.Total as SubTotal,v1.fullname as Prop1Name, v2.fullname as Prop2Name,v3.fullname as Prop3Name,o.IsGift,us.SalePrice as SalePrice
                                ,o.Comment,o.Snno
	                           FROM BF_OrderDetail as o left join 
	                           BF_PTypes AS p on o.ptypeid=p.id 
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and o.skuid=b.id and b.IsStop=0
                               INNER JOIN BF_PTypeUnitSku as us on p.id = us.ptypeid and o.skuid=us.skuid and o.unit=us.unit
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
                               WHERE p.companyId=@companyid AND o.companyId=@companyid and o.orderid=@orderid 
                              ";
                    // Details are tied to the header through main.Id.
                    main.PrintDataModels = conn.Query<GoodsDataModel>(sqlDetail, new { companyid = companyId, orderid = main.Id }).ToList();

                    #endregion
                    return main;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        public PrintJsonModel GetOrderPrintModelByNumber(string localNumber)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Same header columns as GetLastOrderPrintModel, but found by LocalNumber
                    // across all shifts and bill types, with no payment join and so no
                    // Accountcode. If numbers repeat, the newest match is used.
                    const string sql =
                        @"SELECT a.CreateTime as MakeInvoiceTime, d.fullname as ETypeName,a.id as Id,a.IntegralExchange,a.IntegralAmount,a.OrderType,a.LocalNumber,a.OrginalTotal as TotalPrice,a.Discount,a.BonusPoints as Points,c.Points as TotalPoints,c.Balance as VipBalance,ct.CardName as VipType,a.Preference,a.total,a.SettleTotal,a.ChangeMoney,e.FullName as ETypeName,c.CustomerName as UserName,c.CardNumber as UserCode ,a.CustomerID
                                FROM BF_Orders as a left join BF_Operator as e on a.ETypeID=e.id
                              left join BF_Customer as c on a.CustomerID=c.id left join BF_Employee as d on a.ETypeID=d.id left join BF_CardType ct on ct.CardTypeID=c.CardTypeID WHERE a.companyId=@companyid  and a.IsDraft=0 and LocalNumber=@LocalNumber order by CreateTime desc limit 1";
                    var main =
                        conn.QueryFirstOrDefault<PrintJsonModel>(sql,
                            new { companyid = companyId, LocalNumber = localNumber });
                    if (main == null || main.Id == 0)
                    {
                        return null;
                    }
                    #region 处理明细
                    // Same joins as the last-order detail query, but without JPrice and Comment.
                    const string sqlDetail =
                         @" SELECT  p.ID,p.Brand,p.Standard,p.Type,p.FullName as GoodsName,p.UserCode as GoodsCode, o.assqty as GoodsNum,o.IsCombo,o.OrderComboID
                               ,o.assprice as GoodsPrice,o.Discount as Discount,o.Total as SubTotal,v1.fullname as Prop1Name, v2.fullname as Prop2Name,v3.fullname as Prop3Name,o.IsGift,us.SalePrice as SalePrice
                                ,o.Snno
	                           FROM BF_OrderDetail as o left join 
	                           BF_PTypes AS p on o.ptypeid=p.id 
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and o.skuid=b.id and b.IsStop=0
                               INNER JOIN BF_PTypeUnitSku as us on p.id = us.ptypeid and o.skuid=us.skuid and o.unit=us.unit
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
                               WHERE p.companyId=@companyid AND o.companyId=@companyid and o.orderid=@orderid 
                              ";
                    main.PrintDataModels = conn.Query<GoodsDataModel>(sqlDetail, new { companyid = companyId, orderid = main.Id }).ToList();

                    #endregion
                    return main;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 微信支付-刷卡支付 （当面付）
        /// </summary>
        /// <param name="payEntity"></param>
        /// <returns></returns>
        public OrderPayResultEntity PayOrder(OrderPayEntity payEntity)
        {
            // Face-to-face payment is delegated to F2fPayBiz as is; this class adds no company or
            // connection.
            var queryByNumberUtil = new F2fPayBiz();
            var result = queryByNumberUtil.Excute(payEntity);
            return result;
        }

        /// <summary>
        /// 转账查询
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public OrderQueryResultEntity QueryResultEntity(OrderQueryEntity queryEntity)
        {
            // The payment status query is delegated to SearchF2fPay with the entity unchanged.
            var queryByNumberUtil = new SearchF2fPay();
            var result = queryByNumberUtil.Excute(queryEntity);
            return result;
        }

        /// <summary>
        /// 判断本地是不是存在这样的orderID
        /// </summary>
        /// <param name="orderid"></param>
        /// <returns></returns>
        public bool ExistOrder(string orderid)
        {
            // The saver does the check on a connection opened here and disposed on return, with
            // this instance's company passed along.
            var saveUtil = new OrderSaveImpl();
            using (var conn = DbCreator.GetOpenConn())
            {
                return saveUtil.CheckHaveOrder(orderid, conn, companyId);
            }
        }

        /// <summary>
        /// A null bill counts as not settled. Otherwise the bill is settled when a non-draft row
        /// with the same local number, voucher code and the bill's own CompanyID exists.
        /// </summary>
        internal bool IsSettleOrder(OrderBillEntity orderBill) {
            if (orderBill == null) {
                return false;
            }
            var result = false;
            var sql = "select * from BF_Orders where LocalNumber=@localNumber and VchCode=@vchCode and CompanyID=@companyID and IsDraft=0";
            using (var conn = DbCreator.GetOpenConn()) {
                // The lookup uses the bill's CompanyID rather than this instance's company.
                var list = conn.Query<OrderEntity>(sql,new { localNumber= orderBill.LocalNumber,vchCode= orderBill.VchCode,companyID= orderBill.CompanyID });
                if (list != null && list.Count() > 0) {
                    result = true;
                    // For a settled bill, a draft helper is built with the logged-in user's
                    // company, the bill's creator and its card number. It is then asked to
                    // UpdateVchCode with a model that carries only the voucher code, before true
                    // is returned.
                    RetailBillDraftBiz rbd = new RetailBillDraftBiz(CurrentAuthHelper.CurrentUser.CompanyID, orderBill.CreatorId, orderBill.VipCardNumber, false);                    
                    OrderShowEntity model =new OrderShowEntity();
                    model.VchCode = orderBill.VchCode;
                    rbd.UpdateVchCode(model);
                }
            }
            return result;
        }
        /// <summary>
        /// 获取微信小程序订单详情
        /// </summary>
        /// <param name="userCode"></param>
        /// <returns></returns>
        public OrderBillEntity GetWxOrderDetails(string userCode)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Fetches the mini-program order by user code. A null or empty list returns
                    // null before anything is built.
                    var wxOrderList = new GetWxOrderListQuery().GetWxOrderList(userCode);
                    if (wxOrderList == null || !wxOrderList.Any())
                    {
                        return null;
                    }

                    // The header is taken from the first list entry only.
                    OrderBillEntity order = BuilderEntity(wxOrderList);
                    order.WxOrderCode = userCode;
                    // The member and employee lookups use CustomerId and ETypeId, which
                    // BuilderEntity sets, so this call must come after it.
                    SetOrderBillAssInfo(order, conn);
                    // Lines and combos come from the same first entry. Combos are assigned only to
                    // OldComboShowEntities, and ComboShowEntities stays as BuilderEntity left it.
                    order.OrderDetails = GetWxDetails(wxOrderList);
                    // GetComEntity returns null when its query fails, so OldComboShowEntities can
                    // be null here.
                    order.OldComboShowEntities = GetComEntity(wxOrderList);
                    return order;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }
        
        /// <summary>
        /// Copies header fields from the first order. A null or empty list gives a blank entity, so
        /// callers get an object either way.
        /// </summary>
        public OrderBillEntity BuilderEntity(List<Wxappdlyorder> list)
        {
            OrderBillEntity Entity = new OrderBillEntity();
            if (list != null && list.Any())
            {
                Wxappdlyorder wxOrder = list.FirstOrDefault();
                Entity.CashTotal = wxOrder.Settletotal;
                // Company and, below, POS name come from the logged-in user, not from this
                // instance.
                Entity.CompanyID = Welrera.Retail.Common.Business.CurrentAuthHelper.CurrentUser.CompanyID;
                Entity.CreateTime = wxOrder.Date;
                // GetCreator opens its own connection. A failed lookup gives an empty name rather
                // than an exception.
                Entity.Creator = GetCreator(wxOrder.Inputno.ToString(), Entity.CompanyID);
                Entity.CreatorId = wxOrder.Inputno.ToString();
                // Vipcardid fills both CustomerId and VipCardNumber, and Settletotal fills both
                // CashTotal and SettleTotal.
                Entity.CustomerId = wxOrder.Vipcardid.ToString();
                Entity.Discount = wxOrder.Vipdiscount;
                Entity.ETypeId = wxOrder.Etypeid.ToString();
                Entity.IntegralAmount = wxOrder.IntegralAmount;
                Entity.IntegralExchange = wxOrder.IntegralExchange;
                Entity.IsDraft = false;
                Entity.LocalNumber = wxOrder.Number;
                Entity.PosName = Welrera.Retail.Common.Business.CurrentAuthHelper.CurrentUser.PosName;
                Entity.Preference = wxOrder.Preference;
                Entity.SettleTotal = wxOrder.Settletotal;
                Entity.Total = wxOrder.Total;
                Entity.VchCode = wxOrder.Vchcode.ToString();
                Entity.VipcardAmount = wxOrder.VipcardAmount;
                Entity.VipCardNumber = wxOrder.Vipcardid.ToString();
                Entity.WorkID = wxOrder.Workshiftid.ToString();
                Entity.OrderType = wxOrder.Vchtype;
                Entity.Comment = wxOrder.Comment;
            }
            return Entity;
        }

        public List<PtypeShowEntity> GetWxDetails(List<Wxappdlyorder> list)
        {
            List<PtypeShowEntity> type = new List<PtypeShowEntity>();
            // Only the first order's details are used. Each one is matched to goods data, and
            // lines with no match are skipped, so the result can be shorter than the detail list.
            if (list!=null&& list.Any()&& list.FirstOrDefault().details!=null&&list.FirstOrDefault().details.Any())
            {
                foreach (var item in list.FirstOrDefault().details)
                {
                    // One query, on its own connection, runs per detail line.
                    var _item = GetPtypeEntity(item);
                    if (_item!=null)
                    {
                        // Prefixes the line note with a fixed marker, and clears production date,
                        // expiry and batch number on the line.
                        _item.Comment = "[来自微信小程序的订单]" + item.Comment;
                        _item.ProduceDate = null;
                        _item.ExpirationDate = null;
                        _item.BatchNo = "";
                        _item.MainSnno = item.Snno;
                        _item.IsCombos = item.IsCombo;
                        // PromoVchCode takes the line's combo id as text.
                        _item.PromoVchCode = item.DlycomboId.ToString();
                        // Count and OldCount both start at AssQty, and Discount and OldDiscount
                        // both start at the line discount, so the line begins with nothing marked
                        // as changed.
                        _item.Count = item.AssQty;
                        _item.OldCount = item.AssQty;
                        _item.Discount = item.Discount;
                        _item.OldDiscount = item.Discount;
                        _item.lightTotal = item.Total;
                        _item.IsGiveaway = item.IsGift;
                        _item.Unit = item.Unit;
                        _item.UnitRate = item.UnitRate;
                        _item.Price = item.AssPrice;
                        type.Add(_item);
                    }
                }
            }
            return type;
        }
        public PtypeShowEntity GetPtypeEntity(WxappdlyorderDetail item)
        {
            try
            {
                // Uses the logged-in user's company. With the inner join on BF_PtypeSku and
                // us.SkuID = @skuid in WHERE, goods with no unit SKU row for that SKU and unit
                // give no row, and the method returns null.
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT
	                                    p.brand,
	                                    p.ProtectDays,
	                                    p.SnEnabled,
	                                    p.id,
	                                    p.FullName,
	                                    p.Brand,
	                                    p.ShortName,
	                                    p.UserCode,
	                                    b.id AS skuid,
	                                    us.Barcode AS P_BarCode,
	                                    us.uname AS Unit1 ,
                                      us.saleprice as saleprice,
                                      us.saleprice as oldprice, 
                                      v1.fullname AS prop1name,
	                                    v2.fullname AS prop2name,
	                                    v3.fullname AS prop3name,
	                                    us.minprice AS minprice,
	                                    p.Pic_Url
                                    FROM BF_PTypes AS p 
                                    LEFT JOIN BF_PTypeUnitSku AS us ON p.id = us.ptypeid
                                    AND us.skuid = @skuid AND us.unit = @unit
                                    INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid
                                    AND us.skuid = b.id
                                    LEFT JOIN BF_PTypePropValue AS v1 ON b.prop1 = v1.id
                                    LEFT JOIN BF_PTypePropValue AS v2 ON b.prop2 = v2.id
                                    LEFT JOIN BF_PTypePropValue AS v3 ON b.prop3 = v3.id
                                    WHERE p.companyId =@companyid
                                    AND b.companyId =@companyid
                                    and p.id = @ptypeid and us.SkuID = @skuid";

                    return conn.Query<PtypeShowEntity>(sql, new { skuid = item.Skuid, unit = item.Unit, companyid = Welrera.Retail.Common.Business.CurrentAuthHelper.CurrentUser.CompanyID, ptypeid = item.Ptypeid }).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the message only and return null, which GetWxDetails
                // treats as a skipped line.
                Loger.WriteErrorLog("获取商品额外信息异常：" + ex.Message);
                return null;
            }
        }
        public List<ComboShowEntity> GetComEntity(List<Wxappdlyorder> list)
        {
            List<ComboShowEntity> type = new List<ComboShowEntity>();
            try
            {
                // One connection is shared by all per-line combo queries.
                using (var conn = DbCreator.GetOpenConn())
                { 
                // Only the first order's details are scanned, one combo query per line. A combo
                // referenced by several lines is added once per line.
                if (list!=null&& list.Any()&& list.FirstOrDefault().details!=null&&list.FirstOrDefault().details.Any())
                {
                    foreach (var item in list.FirstOrDefault().details)
                    {
                        var sql = @"SELECT
	                                o.qty AS count,
	                                o.discount AS discount,
	                                o.price AS totalprice,
	                                p.id,
	                                o.id AS OrderComboId,
	                                p.ComboName,
	                                p.ComboCode,
	                                p.ComboType
                                FROM
	                                BF_OrderCombos AS o
                                LEFT JOIN BF_PTypeCombo AS p ON o.comboid = p.id
                                WHERE
	                                p.companyId =@companyid
                                AND o.companyId =@companyid
                                and o.ComboID = @comboid";

                            // The query filters by combo id and company only, so FirstOrDefault
                            // takes the first of possibly many bill combo rows for that combo.
                            var val = conn.Query<ComboShowEntity>(sql, new { companyid = companyId, comboid = item.DlycomboId }).FirstOrDefault();
                        if (val!=null)
                        {
                            type.Add(val);
                        }
                    }
                }

                }
            }
            catch (Exception ex)
            {
                // Any error makes the whole result null rather than a partial list.
                Loger.WriteErrorLog("获取商品套餐信息异常：" + ex.Message);
                return null;
            }
            return type;
        }
        /// <summary>
        /// 查看是否存在微信订单
        /// </summary>
        /// <param name="orderid"></param>
        /// <returns></returns>
        public bool WxExistOrder(string orderid, string userCode)
        {
            var saveUtil = new OrderSaveImpl();
            using (var conn = DbCreator.GetOpenConn())
            {
                // Same pattern as ExistOrder, passing the mini-program user code together with the
                // order id.
                return saveUtil.CheckHaveWxOrder(orderid,userCode, conn, companyId);
            }
        }
        /// <summary>
        /// The companyId parameter hides the field, so the caller's company is used here. It
        /// returns the operator's full name; Dapper's ExecuteScalar gives null when no row matches.
        /// </summary>
        public string GetCreator(string creatorId,string companyId)
        {
            var result = string.Empty;
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = "select fullname from BF_Operator where companyId = @CompanyId and id = @Id";
                    result = conn.ExecuteScalar<string>(sql, new { CompanyId = companyId, Id = creatorId });
                }
            }
            catch (Exception ex)
            {
                // A failed query is logged and leaves result as the empty string, so callers never
                // see the exception.
                Loger.WriteErrorLog("获取录单人[creator]信息异常：" + ex.Message);
            }

            return result;
        }

    }
}
