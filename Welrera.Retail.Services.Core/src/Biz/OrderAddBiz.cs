/*
 * Uploads locally stored sales orders to the central retail API and records the outcome in the
 * local database. QueryNeedSyncData reads up to ten pending orders from BF_Orders, loads each
 * one's details, combos, payments and work shift, and groups the orders by owner. SaveData turns
 * each group into SDK Order objects, checks customer and card data first, and posts one
 * AddOrdersRequest per group with that owner's token. UpdateData takes the combined response,
 * marks accepted orders as uploaded and raises the retry count of rejected ones, which decides
 * whether they are picked up again.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// Takes grouped local orders as input and returns one merged AddOrdersResponse covering every
    /// group.
    /// </summary>
    public class OrderAddBiz : CommEntityUploadBiz<List<SyncUploadDataEntity<OrderShowEntity>>, AddOrdersResponse>
    {
        /// <summary>
        /// Used only to fetch the server-side customer records that a group's orders reference.
        /// </summary>
        private CustomerAddBiz customBiz;
        /// <summary>
        /// When set, replaces each order's CreatorId as the group key and so as the owner whose
        /// token is used for the upload.
        /// </summary>
        private string loginUserId;
        public OrderAddBiz(string companyId, Action<int, int> callback = null)
            : base(companyId, callback)
        {
            // The customer helper gets no progress callback, so its lookups report nothing through
            // the caller's callback.
            customBiz = new CustomerAddBiz(companyId, null);

        }
        public OrderAddBiz(string companyId, string loginUserId, Action<int, int> callback = null) :
            this(companyId, callback)
        {
            this.loginUserId = loginUserId;
        }

        public override SyncType GetSyncType
        {
            get
            {
                return SyncType.OrdersAdd;
            }
        }

        /// <summary>
        /// Each group is converted order by order, sent in one request, and its success IDs and
        /// failures are appended to shared lists. An exception from the customer or card checks
        /// stops the loop, so later groups are not sent.
        /// </summary>
        public override AddOrdersResponse SaveData(List<SyncUploadDataEntity<OrderShowEntity>> groupData)
        {
            Order apiOrder = null;
            List<CustomerEntity> localCusList = null;
            AddOrdersRequest ordersRequest = new AddOrdersRequest();
            AddOrdersResponse response = new AddOrdersResponse();
            List<Order> orderList = new List<Order>();
            List<string> successIdList = new List<string>();
            List<SyncOrderFailedEntity> failedList = new List<SyncOrderFailedEntity>();
            foreach (var item in groupData)
            {
                // The list is rebuilt for every group, but the request object is reused and only
                // its Orders and StoreId are overwritten.
                orderList = new List<Order>();
                //上传之前，需要先取到已同步客户的ID
                localCusList = GetSyncedCustomerList(item);
                for (int i = 0; i < item.Data.Count; i++)
                {
                    apiOrder = new Order();
                    OrderShowEntity order = item.Data[i];

                    //填充会员卡机构ID
                    SetLocalCustomer(apiOrder, order, localCusList);
                    // Runs before BuildOrderEntity, which assigns bonusPoints again from the same
                    // source value.
                    SetCustomerBonusPoints(apiOrder, order);
                    //创建订单内容
                    BuildOrderEntity(apiOrder, order);
                    orderList.Add(apiOrder);
                }
                ordersRequest.Orders = orderList;
                // The store comes from the logged-in user, not from the orders' work shifts.
                ordersRequest.StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID);
                //设置访问token
                userToken = GetAuthData(item.ETypeID);
                //执行客户端上传操作
                var itemResult = ClientExcute(ordersRequest, userToken);
                // A null Response adds nothing to either list, so those orders stay pending in
                // UpdateData and their retry count is not raised.
                if (itemResult.Response != null)
                {
                    successIdList.AddRange(itemResult.Response.SuccessedIds);
                    failedList.AddRange(itemResult.Response.FailedList);
                }
                // The pause also follows the last group, so three groups add six seconds in total.
                if (groupData.Count > 1)
                {
                    Thread.Sleep(2000);//停顿两秒，防止retailapi处理不过来
                }

            }
            // A single failed order from any group marks the whole result AllFailed. Successes are
            // still listed, so UpdateData can mark them uploaded.
            response.ResultType = failedList.Count > 0 ? SyncResultType.AllFailed : SyncResultType.AllSuccessed;
            response.FailedList = failedList;
            response.SuccessedIds = successIdList;
            return response;
        }

        /// <summary>
        /// Copies header fields, then fills the detail, combo and payment collections. Empty
        /// creator and type IDs become 0; any non-numeric ID makes UInt64.Parse throw.
        /// </summary>
        private void BuildOrderEntity(Order order, OrderShowEntity item)
        {
            if (order == null || item == null)
                return;
            order.CreateTime = item.CreateTime;
            order.CreatorID = UInt64.Parse(string.IsNullOrEmpty(item.CreatorId) ? "0" : item.CreatorId);
            order.Discount = item.Discount;
            order.ETypeID = UInt64.Parse(string.IsNullOrEmpty(item.ETypeId) ? "0" : item.ETypeId);
            order.integralAmount = item.IntegralAmount;
            order.integralExchange = item.IntegralExchange;
            order.LocalNumber = item.LocalNumber;
            order.OrderType = item.OrderType;
            //填充工作台标识
            if (item.WorkShift != null)
            {
                // Both values are parsed without a fallback, so a loaded shift must carry numeric
                // IDs; without a shift these fields keep their defaults.
                order.POSID = UInt64.Parse(item.WorkShift.POSId);
                order.StoreId = UInt64.Parse(item.WorkShift.StoreID);
            }
            order.SettleTotal = item.SettleTotal;
            // Unlike the creator ID there is no "0" fallback here, so every order needs a numeric
            // WorkID or UInt64.Parse throws.
            order.WorkID = UInt64.Parse(item.WorkID);
            order.Preference = item.Preference;
            order.Total = item.Total;
            order.integralExchange = item.IntegralExchange;
            order.integralAmount = item.IntegralAmount;
            order.bonusPoints = item.BonusPoints;
            order.IsNumberCard = item.IsNumberCard;
            // Each collection is created before its helper runs, because the helpers only add to
            // the list and never create it.
            order.OrderDetails = new List<OrderDetail>();
            SetOrderDetails(order, item);
            order.OrderCombos = new List<OrderCombo>();
            SetOrderCombos(order, item);
            order.OrderPayments = new List<OrderPayment>();
            order.IsRefund = item.IsRefund;
            order.WxUserCode = item.WxOrderCode;
            SetOrderPayments(order, item);
        }

        /// <summary>
        /// 设置订单明细
        /// </summary>
        private static void SetOrderDetails(Order order, OrderShowEntity item)
        {
            if (order == null || item == null)
                return;
            // Blank Prop1 and Prop2 are written back as "0" on the local detail entity itself, not
            // only on the outgoing copy.
            item.OrderDetails.ForEach(detitem =>
            {
                if (string.IsNullOrEmpty(detitem.Prop1))
                    detitem.Prop1 = "0";
                if (string.IsNullOrEmpty(detitem.Prop2))
                    detitem.Prop2 = "0";
                // Price and quantity are taken from the AssPrice and AssQty fields, and Prop3 is
                // always sent as 0.
                order.OrderDetails.Add(
                    new OrderDetail()
                    {
                        Prop1 = Convert.ToUInt64(detitem.Prop1),
                        Prop2 = Convert.ToUInt64(detitem.Prop2),
                        Prop3 = 0,
                        PTypeName = detitem.PTypeName,
                        PTypeID = UInt64.Parse(string.IsNullOrWhiteSpace(detitem.PTypeID) ? "0" : detitem.PTypeID),
                        Discount = detitem.Discount,
                        IsCombo = detitem.IsCombo,
                        IsGift = detitem.IsGift,
                        OrderComboID = string.IsNullOrEmpty(detitem.OrderComboID) ? 0 : UInt64.Parse(detitem.OrderComboID),
                        Price = detitem.AssPrice,
                        DisPrice = detitem.DisPrice,
                        Comment = detitem.Comment,
                        Qty = detitem.AssQty,
                        SkuID = UInt64.Parse(string.IsNullOrWhiteSpace(detitem.SkuID) ? "0" : detitem.SkuID),
                        Total = detitem.Total,
                        DpTotal = detitem.DpTotal,
                        Unit = detitem.Unit,
                        URate = detitem.UnitRate,
                        SnEnabled = detitem.SnEnabled,
                        Snno = string.IsNullOrWhiteSpace(detitem.Snno) ? "" : detitem.Snno,
                        Batchno = string.IsNullOrWhiteSpace(detitem.Batchno) ? "" : detitem.Batchno,
                        Producedate = detitem.Producedate,
                        ExpirationDate = detitem.Expirationdate,
                        KtypeId = UInt64.Parse(string.IsNullOrWhiteSpace(detitem
                            .KTypeId) ? "0" : detitem.KTypeId),
                    });
            });
        }

        /// <summary>
        /// Adds one OrderCombo per local combo row; empty IDs become 0.
        /// </summary>
        private static void SetOrderCombos(Order order, OrderShowEntity item)
        {
            if (order == null || item == null)
                return;
            item.OrderCombos.ForEach(coitem =>
            {
                // The combo's own ID is sent as OrderComboID, the same numeric field that detail
                // lines fill from their OrderComboID.
                order.OrderCombos.Add(
                     new OrderCombo()
                     {
                         ComboID = UInt64.Parse(string.IsNullOrWhiteSpace(coitem.ComboID) ? "0" : coitem.ComboID),
                         Discount = coitem.Discount,
                         OrderComboID = UInt64.Parse(string.IsNullOrWhiteSpace(coitem.ID) ? "0" : coitem.ID),
                         Price = coitem.Price,
                         Qty = coitem.Qty,
                         Total = coitem.Total,
                         DpTotal = coitem.DpTotal,
                         OrderID = coitem.OrderID
                     });
            });
        }

        /// <summary>
        /// Adds one OrderPayment per local payment row, with an empty payment type sent as 0.
        /// </summary>
        private static void SetOrderPayments(Order order, OrderShowEntity item)
        {
            if (order == null || item == null)
                return;
            item.OrderPayments.ForEach(payitem =>
            {
                order.OrderPayments.Add(
                    new OrderPayment()
                    {
                        PaymentTypeID = UInt64.Parse(string.IsNullOrWhiteSpace(payitem.PaymentTypeID) ? "0" : payitem.PaymentTypeID),
                        Total = payitem.Total,
                        Accountcode = payitem.AccountCode
                    });
            });
        }

        /// <summary>
        /// 设置积分信息
        /// </summary>
        /// <param name="order">上传的订单</param>
        /// <param name="item">本地的订单</param>
        private void SetCustomerBonusPoints(Order order, OrderShowEntity item)
        {
            if (order == null || item == null)
                return;
            // An order that carries card amount, bonus points or points spent cannot go up until
            // its card data is uploaded (status 1). The exception leaves SaveData, so no later
            // group in this call is sent.
            if ((item.VipcardAmount != 0 || item.BonusPoints != 0 || item.IntegralExchange != 0) && item.VipCardUploadStatus != 1)
            {
                Loger.WriteSyncErrorLog(string.Format("同步订单时，会员积分信息未同步，订单同步失败，orderid:{0}", item.ID));
                throw new Exception("订单会员积分信息未上传，请重试！");
            }
            // Reaching here means either the status is already 1 or the amount and points are all
            // zero. Such a member order is then marked as card-uploaded in the database. Its
            // in-memory entity keeps status 0.
            if (item.VipCardUploadStatus == 0 && !string.IsNullOrEmpty(item.CustomerId))
            {
                UpdateOrderVipCardUploadStatus(item.ID);
            }
            order.bonusPoints = item.BonusPoints;
            order.VipcardAmount = item.VipcardAmount;
        }

        /// <summary>
        /// 填充本地客户信息
        /// </summary>
        private void SetLocalCustomer(Order order, OrderShowEntity item, List<CustomerEntity> localCustomerList)
        {
            // With a null or empty customer list the method returns before any check, leaving the
            // VIP fields unset.
            if (order == null || item == null || localCustomerList == null || !localCustomerList.Any())
                return;
            // Matches on the local ID; the server-side ID is held in CustomerID and is what gets
            // uploaded.
            CustomerEntity cusEntity = localCustomerList.Find(customer => customer.ID.Equals(item.CustomerId));
            if (!string.IsNullOrEmpty(item.CustomerId) && (cusEntity == null || string.IsNullOrEmpty(cusEntity.CustomerID)))//有会员但是还没有上传至服务端
            {
                Loger.WriteSyncErrorLog(string.Format("同步订单时,会员信息未同步,订单同步失败,orderid:{0}", item.ID));
                throw new Exception("上传订单时,会员信息未上传,请先上传会员信息");
            }
            if (!string.IsNullOrEmpty(item.CustomerId) && cusEntity != null)
            {
                // The server customer ID must be numeric; the check above has already ensured it
                // is not empty.
                order.VipMemberID = UInt64.Parse(cusEntity.CustomerID);
                order.vipCardNo = cusEntity.CardNumber;
                order.VipmemberName = cusEntity.CustomerName;
            }
        }

        /// <summary>
        ///  获取已同步的会员信息
        /// </summary>
        /// <param name="uploadData">需要上传的数据包含数据所属人信息、上传单据内容</param>
        private List<CustomerEntity> GetSyncedCustomerList(SyncUploadDataEntity<OrderShowEntity> uploadData)
        {
            // Customer IDs are not deduplicated, so two orders for the same customer add that ID
            // twice.
            List<string> hasCustomerIDList = new List<string>();
            uploadData.Data.ForEach(tempCus =>
            {
                if (!string.IsNullOrEmpty(tempCus.CustomerId))
                    hasCustomerIDList.Add(tempCus.CustomerId);
            });
            // The lookup is scoped to the group's ETypeID, the same owner whose token sends the
            // orders.
            var localCusList = customBiz.GetServerCustomData(uploadData.ETypeID, hasCustomerIDList);
            return localCusList;
        }

        /// <summary>
        /// Sorts the response into local numbers to mark as uploaded and numbers to retry, then
        /// applies both updates on one connection.
        /// </summary>
        public override void UpdateData(AddOrdersResponse result)
        {
            //准备更新上传标识
            List<string> retryIds = new List<string>();
            List<string> uploadedList = new List<string>();
            if (result.FailedList != null && result.FailedList.Count > 0)
            {
                result.FailedList.ToList().ForEach(item => 
                {
                    // Failure type 2 is treated like a success and marked uploaded; every other
                    // failure type only raises the retry count.
                    if (item.FailedType == 2)
                        uploadedList.Add(item.LocalNumber.ToLower());
                    else
                        retryIds.Add(item.LocalNumber.ToLower());
                });
            }
            if (result.SuccessedIds != null && result.SuccessedIds.Count > 0)
            {
                result.SuccessedIds.ToList().ForEach(localNumber => 
                {
                    // Lower-casing here pairs with LOWER(LocalNumber) in the SQL, so matches
                    // ignore case.
                    uploadedList.Add(localNumber.ToLower());
                });
            }
            //更新上传标识
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Each update runs only when its list has entries.
                if (retryIds.Count > 0)
                    UpdateRetryCount(conn, companyId, retryIds);
                if (uploadedList.Count > 0)
                    UpdateOrderAddUploaded(conn, uploadedList);
            }
        }

        /// <summary>
        /// Opens its own connection, separate from the one UpdateData uses, and sets the card
        /// status on a single order.
        /// </summary>
        private void UpdateOrderVipCardUploadStatus(string ID)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string sql = "update BF_Orders set VipCardUploadStatus=1 where ID=@ID";
                conn.Execute(sql, new { ID });
            }
        }

        private void UpdateOrderAddUploaded(IDbConnection conn, IList<string> cusList)
        {
            string sql = "update BF_Orders set UploadStatus=1,UploadTime=@uploadTime where companyid=@companyid and LOWER(LocalNumber)=LOWER(@localNumber);";
            // Dapper runs the statement once per element of this list; each element gets a
            // local-time timestamp string.
            var parameters = cusList.Select(item => new { uploadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), companyid = companyId, localNumber = item }).ToList();
            conn.Execute(sql, parameters);
        }

        private static void UpdateRetryCount(IDbConnection conn, string companyid, List<string> ids)
        {
            // Dapper expands the list into an IN clause. An order at retrycount 4 that fails again
            // reaches 5 and is then excluded by the retrycount<5 filter.
            string updateSql = "update BF_Orders set retrycount=retrycount+1 where companyid=@companyid and LOWER(LocalNumber) in @numbers";
            conn.Execute(updateSql, new { companyid, numbers = ids });
        }

        /// <summary>
        /// Picks at most size pending orders, loads their children, and splits them into groups by
        /// owner.
        /// </summary>
        private List<SyncUploadDataEntity<OrderShowEntity>> GetNeedUploadData(IDbConnection conn, int size)
        {
            // Orders with the fewest retries come first, oldest first within a retry count, so
            // repeatedly failing orders do not block new ones.
            string sql = "select * from BF_Orders where companyid=@companyid and UploadStatus=0 and isdraft=0 and IsLocalSaving=0 and retrycount<5  order by retrycount,CreateTime asc limit @size";
            var orderList = conn.Query<OrderShowEntity>(sql, new { companyid = companyId, size = size }, buffered: true).ToList();
            if (orderList == null || orderList.Count == 0)
            {
                return new List<SyncUploadDataEntity<OrderShowEntity>>();
            }
            orderList.ForEach(order =>
            {

                // Issues four queries per order, so a batch of ten orders costs forty extra round
                // trips.
                order.OrderDetails = GetOrderDetails(conn, order.ID);
                order.OrderCombos = GetOrderCombos(conn, order.ID);
                order.OrderPayments = GetOrderPayments(conn, order.ID);
                order.WorkShift = GetWorkShelft(conn, order.WorkID);
            });
            //拆分数据
            var groupData = new List<SyncUploadDataEntity<OrderShowEntity>>();
            orderList.ForEach(item =>
            {
                // Groups are keyed by CreatorId, but when loginUserId is set the group's ETypeID
                // becomes loginUserId. A later order joins an existing group when its key
                // equals that stored value.
                var dataEntity = groupData.Find(m => m.ETypeID.Equals(string.IsNullOrEmpty(loginUserId) ? item.CreatorId : loginUserId));
                if (dataEntity == null)
                {
                    dataEntity = new SyncUploadDataEntity<OrderShowEntity>();
                    groupData.Add(dataEntity);
                    dataEntity.ETypeID = string.IsNullOrEmpty(loginUserId) ? item.CreatorId : loginUserId;
                    dataEntity.Data = new List<OrderShowEntity>();
                }
                dataEntity.Data.Add(item);
            });
            return groupData;
        }

        /// <summary>
        /// Returns null when no matching shift exists, and BuildOrderEntity then leaves POSID and
        /// StoreId unset.
        /// </summary>
        private WorkShiftsEntity GetWorkShelft(IDbConnection conn, string workID)
        {
            string sql = "select *  from BF_WorkShifts where companyid=@companyid and id=@id ";
            return conn.QueryFirstOrDefault<WorkShiftsEntity>(sql, new { companyid = companyId, id = workID });
        }

        private int GetNeedUploadCount(IDbConnection conn)
        {
            // This count does not apply the isdraft and IsLocalSaving filters of
            // GetNeedUploadData, so it can be nonzero while the batch query returns no rows.
            string sql = "select count(1) qty from BF_Orders where companyid=@companyid and UploadStatus=0  and retrycount<5 ";
            return conn.ExecuteScalar<int>(sql, new { companyid = companyId });
        }

        /// <summary>
        /// Returns an empty list rather than null when an order has no payments.
        /// </summary>
        private List<OrderPaymentsEntity> GetOrderPayments(IDbConnection conn, string orderID)
        {
            string sql = "select * from BF_OrderPayments where companyid=@companyid and orderid=@orderid";
            var data = conn.Query<OrderPaymentsEntity>(sql, new { companyid = companyId, orderid = orderID }, buffered: true);
            // The result is buffered, so Count() walks an in-memory list rather than querying
            // again.
            if (data != null && data.Count() > 0)
            {
                return data.ToList();
            }
            return new List<OrderPaymentsEntity>();
        }

        public List<OrderDetailEntity> GetOrderDetails(IDbConnection conn, string orderID)
        {
            // The left join adds product code, standard and type, and keeps detail rows whose
            // product is missing, with those columns null.
            string sql = "select bod.*,bp.UserCode,bp.Standard,bp.Type from BF_OrderDetail bod left join BF_PTypes bp on bod.ptypeid=bp.id   where bod.companyid=@companyid and bod.orderid=@orderid";
            var data = conn.Query<OrderDetailEntity>(sql, new { companyid = companyId, orderid = orderID }, buffered: true);
            if (data != null && data.Count() > 0)
            {
                return data.ToList();
            }
            return new List<OrderDetailEntity>();
        }
        /// <summary>
        /// Returns an empty list rather than null when an order has no combos.
        /// </summary>
        private List<OrderCombosEntity> GetOrderCombos(IDbConnection conn, string orderID)
        {
            string sql = "select * from BF_OrderCombos where companyid=@companyid and orderid=@orderid";
            var data = conn.Query<OrderCombosEntity>(sql, new { companyid = companyId, orderid = orderID }, buffered: true);
            if (data != null && data.Count() > 0)
            {
                return data.ToList();
            }
            return new List<OrderCombosEntity>();
        }

        public override int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                int qty = GetNeedUploadCount(conn);
                // Integer division plus one: 25 orders give 3 pages, 20 give 3 and 0 give 1; the
                // divisor matches the batch size of 10.
                return qty / 10 + 1;
            }
        }
        //分组
        public override List<SyncUploadDataEntity<OrderShowEntity>> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                int qty = GetNeedUploadCount(conn);
                if (qty == 0)
                {
                    // Null here signals that there is nothing to do, while GetNeedUploadData
                    // returns an empty list when its own filters match no rows.
                    return null;
                }
                // Fetches one batch of ten; later batches come from later calls once UpdateData
                // has changed the statuses.
                return GetNeedUploadData(conn, 10);
            }
        }
        //检测是否存未上传的单据
        public bool ExistsNotUploaded()
        {
            // Uses the same count as the paging logic, including orders that are drafts or still
            // being saved.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                return GetNeedUploadCount(conn) > 0;
            }
        }
        public int ExistsNotUploadedCount()
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Filters out drafts but not IsLocalSaving, so this number can differ from both
                // ExistsNotUploaded and the upload query.
                string sql = "select count(1) qty from BF_Orders where companyid=@companyid and UploadStatus=0 and IsDraft=0  and retrycount<5 ";
                return conn.ExecuteScalar<int>(sql, new { companyid = companyId });
            }
        }
    }
}
