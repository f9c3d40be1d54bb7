/*
 * Uploads pending VIP member consumption records to the central API and then marks them as
 * uploaded locally. Pending records are orders with VipCardUploadStatus 0 that are not drafts.
 * GetRequestList reads these orders together with their employee, shift and customer rows, adjusts
 * signs, repairs the customer link through FixVipInfo and attaches line details. The sync
 * framework path runs in three steps: QueryNeedSyncData groups records by creator, SaveData sends
 * each group with that creator's token, and UpdateData flags the returned ids. UploadOrdersVipData
 * instead sends orders one by one through UploadData, which uses the shared userToken field that
 * SaveData overwrites.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// Sync task whose upload payload is a list of per-creator groups of consumption records, and
    /// whose result is a merged VipMemberConsumeResponse.
    /// </summary>
    public class VipMemberConsumeBiz : CommEntityUploadBiz<List<SyncUploadDataEntity<CustomerConsumeEntity>>, VipMemberConsumeResponse>
    {
        /// <summary>
        /// The base receives null as its second argument, so the token is kept in the inherited
        /// userToken field. UploadData uses that field until SaveData replaces it per group.
        /// </summary>
        public VipMemberConsumeBiz(string companyId, string userToken)
            : base(companyId, null)
        {
            this.userToken = userToken;
        }

        /// <summary>
        /// Tells the sync framework which kind of sync this task performs.
        /// </summary>
        public override SyncType GetSyncType
        {
            get { return SyncType.VipMemberConsume; }
        }

        #region 同步抽象

        /// <summary>
        /// Counts pending order rows for this company and turns the count into a page count of ten
        /// records per page. The status argument is not read.
        /// </summary>
        public override int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var sql = @"select count(*)
                from BF_Orders o  left join BF_Employee e on e.ID=o.CreatorID 
                left join Bf_workshifts w on w.ID=o.WorkID 
                left Join Bf_Customer c on c.ID=o.CustomerID
                where o.companyid=@companyid and o.VipCardUploadStatus=0 and o.isdraft=0 order by o.CreateTime";

                int count = conn.ExecuteScalar<int>(sql, new { companyid = this.companyId });
                // Integer division plus one: 0 rows gives 1 page, 25 rows gives 3, and 30 rows
                // gives 4.
                return count / 10 + 1;
            }
        }

        /// <summary>
        /// Loads every pending record in one call regardless of the page or status passed in. The
        /// paging count above does not limit this query.
        /// </summary>
        public override List<SyncUploadDataEntity<CustomerConsumeEntity>> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                List<CustomerConsumeEntity> requestList = GetRequestList(conn);

                // GetRequestList returns null when no rows match, so that case becomes an empty
                // list here.
                if (null == requestList || requestList.Count == 0)
                {
                    return new List<SyncUploadDataEntity<CustomerConsumeEntity>>();
                }

                List<SyncUploadDataEntity<CustomerConsumeEntity>> groupData = new List<SyncUploadDataEntity<CustomerConsumeEntity>>();

                // Groups records by the string form of CreatorId using a linear Find. Groups
                // appear in the order their first record was read.
                requestList.ForEach(item =>
                {
                    SyncUploadDataEntity<CustomerConsumeEntity> consumeGroup = groupData.Find(m => m.ETypeID == item.CreatorId.ToString());
                    if (consumeGroup == null)
                    {
                        consumeGroup = new SyncUploadDataEntity<CustomerConsumeEntity>();
                        groupData.Add(consumeGroup);
                        consumeGroup.ETypeID = item.CreatorId.ToString();
                        consumeGroup.Data = new List<CustomerConsumeEntity>();
                    }

                    consumeGroup.Data.Add(item);

                });

                return groupData;
            }
        }

        /// <summary>
        /// Each id string is parsed with Convert.ToUInt64, which throws on non-numeric text.
        /// Updates run one by one with no transaction, so ids processed before a failure stay
        /// marked.
        /// </summary>
        public override void UpdateData(VipMemberConsumeResponse result)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                if (result.successIdList != null && result.successIdList.Any())
                {
                    foreach (var id in result.successIdList)
                    {
                        ulong oid = Convert.ToUInt64(id);
                        UpdateLocal(conn, oid);
                    }
                }
            }

        }

        /// <summary>
        /// Sends one request per creator group and merges all responses into a single result. A
        /// group whose call returns no Response adds nothing to either list.
        /// </summary>
        public override VipMemberConsumeResponse SaveData(List<SyncUploadDataEntity<CustomerConsumeEntity>> uploadGroupData)
        {
            // One request object is reused for every group; only its Body is replaced before each
            // call.
            VipMemberConsumeRequest clientRequest = new VipMemberConsumeRequest();
            VipMemberConsumeResponse clientResult = new VipMemberConsumeResponse();
            List<VipMemberConsumeRequestEntity> failedData = new List<VipMemberConsumeRequestEntity>();
            List<string> successIds = new List<string>();

            foreach (var uploadGroup in uploadGroupData)
            {
                List<VipMemberConsumeRequestEntity> consumeList = new List<VipMemberConsumeRequestEntity>();

                uploadGroup.Data.ForEach(item =>
                {
                    VipMemberConsumeRequestEntity reqEntity = ConsumeToReqEntity(item);
                    consumeList.Add(reqEntity);
                });

                //设置为当前用户发生销售的那个账户数据

                this.userToken = GetAuthData(uploadGroup.ETypeID);

                clientRequest.Body = consumeList;
                // The call runs with the token fetched for this group's creator, which also stays
                // in userToken afterwards.
                var result = ClientExcute(clientRequest, userToken);

                if (null != result.Response)
                {
                    if (result.Response.failedList != null && result.Response.failedList.Count > 0)
                    {
                        failedData.AddRange(result.Response.failedList);
                    }

                    if (result.Response.successIdList != null && result.Response.successIdList.Count > 0)
                    {
                        successIds.AddRange(result.Response.successIdList);
                    }
                }

                //防止短时间请求太多.

                if (uploadGroupData.Count > 1)
                {
                    // The pause follows every group, including the last, whenever there is more
                    // than one group.
                    System.Threading.Thread.Sleep(1000);
                }

            }

            // Any failed entry makes the whole batch PartSuccessed; otherwise it counts as
            // AllSuccessed.
            clientResult.ResultType = failedData.Count > 0 ? SyncResultType.PartSuccessed : SyncResultType.AllSuccessed;
            clientResult.failedList = failedData;
            clientResult.successIdList = successIds;
            return clientResult;
        }


        #endregion

        #region 私有
        /// <summary>
        /// Builds the upload records. The order detail helper uses the logged-in user's company,
        /// while the query filters by this.companyId.
        /// </summary>
        private List<CustomerConsumeEntity> GetRequestList(IDbConnection conn)
        {
            var orderbiz = new OrderAddBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID);

            // Column aliases match CustomerConsumeEntity properties for Dapper's name mapping.
            // CustomerID and VipCardId both come from the customer's CustomerId column.
            var sql = @"select o.CreateTime as Date,o.ordertype,o.id as orderId ,o.BonusPoints as Points,o.Discount as Discount,c.CustomerID as CustomerID,o.etypeid,
                o.VipcardAmount as Balance,o.LocalNumber as Number,e.FullName as Opname,o.IntegralExchange as PointsExChange,
w.etypeid as operatorid,
                o.IntegralAmount as PointsExTotal,w.POSID as postd,w.StoreId as StoreId,o.Total as Total , c.VipMemberId as VipMemberId,c.CustomerId as VipCardId
                from BF_Orders o  left join BF_Employee e on e.ID=o.CreatorID 
                left join Bf_workshifts w on w.ID=o.WorkID 
                left Join Bf_Customer c on c.id=o.CustomerID
                where o.companyid=@companyid and o.VipCardUploadStatus=0 and o.isdraft=0 ";

            var vipConsumptionList = conn.Query<CustomerConsumeEntity>(sql, new { companyid = this.companyId }).ToList();

            if (null == vipConsumptionList || vipConsumptionList.Count == 0)
            {
                // Returns null rather than an empty list, so every caller checks for both.
                return null;
            }

            vipConsumptionList.ForEach((item) =>
            {
                item.Points = item.Points;
                // Balance is negated once for every order and again for returns. A sale with
                // VipcardAmount 50 uploads -50, while a return with 50 uploads 50.
                item.Balance = -item.Balance;
                item.Total = item.Total + item.InputPreference;
                // For returns, points, exchanged points and their amount also change sign. For
                // example, PointsExChange 10 is uploaded as -10.
                if (item.OrderType == ConstKey.ORDERTYPE_RETURN)
                {
                    item.PointsExChange = -item.PointsExChange;
                    item.PointsExTotal = -item.PointsExTotal;
                    item.Points = -item.Points;
                    item.Balance = -item.Balance;
                    // For a return, Total already includes InputPreference from the line above,
                    // so only its sign flips. Example: Total 100 and InputPreference 5 give 105
                    // first, then -105.
                    item.Total = -item.Total;
                }
                // FixVipInfo may point the order's customer at another row. When it returns one,
                // that row's VipMemberId and CustomerID replace the order's values.
                var customerinfo = FixVipInfo(item.CustomerID, item.OrderId.ToString());
                if (null != customerinfo)
                {
                    item.VipMemberId = customerinfo.VipMemberId;
                    item.CustomerID = customerinfo.CustomerID;
                }
                // An exception thrown here leaves the ForEach and GetRequestList, so no records
                // are returned for any order. Both callers receive that exception.
                var unupload = new CustomerBiz(this.companyId).ExistsNotUploadedCount(item.CustomerID);
                if (unupload > 0)
                {
                    Loger.WriteSyncErrorLog(string.Format("同步订单时,会员信息未同步,订单同步失败,orderid:{0}", item.CustomerID));
                    throw new Exception("上传订单时,会员信息未上传,请先上传会员信息");
                }
                else
                {
                    // A record linked to a customer that has no VipMemberId also aborts the whole
                    // list.
                    if (string.IsNullOrEmpty(item.VipMemberId) && !string.IsNullOrEmpty(item.CustomerID))
                    {
                        Loger.WriteSyncErrorLog(string.Format("同步订单时,会员信息未同步,订单同步失败,orderid:{0}", item.OrderId));
                        throw new Exception("上传订单时,会员信息未上传,请先上传会员信息");
                    }
                }

                // Failures while building details are logged and the order is left out of this
                // upload, so it stays pending instead of being sent with partial details.
                try
                {
                    // A fresh list is assigned before loading, so a failure below can set it back
                    // to null for removal.
                    item.details = new List<VipMemberConsumeDetail>();
                    var ods = orderbiz.GetOrderDetails(conn, item.OrderId.ToString());
                    ods.ForEach((x) =>
                {
                    var entity = new CentralApiSdk.Domain.VipMemberConsumeDetail();
                    // Convert.ToUInt64 throws on non-numeric product or SKU ids; the catch below
                    // handles that.
                    entity.PTypeId = Convert.ToUInt64(x.PTypeID);
                    entity.UnitRate = x.UnitRate;
                    entity.Qty = x.AssQty;
                    entity.SkuId = Convert.ToUInt64(x.SkuID);
                    // Detail totals carry the line total only; InputPreference stays at order
                    // level.
                    entity.Total = x.Total;
                    entity.Price = x.Price;
                    entity.PtypeCode = x.UserCode;
                    entity.Fullname = x.PTypeName;
                    entity.Standard = x.Standard;
                    entity.Model = x.Type;
                    entity.Prop1 = x.Prop1Name;
                    entity.Prop2 = x.Prop2Name;
                    entity.Assdpprice = x.AssPrice;
                    // Asstpprice takes the line's DisPrice, and TpTotal repeats the line Total.
                    entity.Asstpprice = x.DisPrice;
                    entity.DpTotal = x.DpTotal;
                    entity.TpTotal = x.Total;
                    item.details.Add(entity);
                });
                    // Operator name and POS id come from the logged-in user, not from the shift
                    // row's POSID column.
                    item.InputPeople = CurrentAuthHelper.CurrentUser.UserName;
                    item.PosId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.PosID);
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("---------------------零售单上传失败--------------------", ex);
                    item.details = null;
                }
            });
            // Drops the records whose details failed to load.
            vipConsumptionList.RemoveAll(x => x.details == null);

            return vipConsumptionList;
        }

        /// <summary>
        /// Uploads pending orders one at a time using the current userToken and marks each order as
        /// soon as its upload succeeds. The first exception stops the loop, and orders already
        /// marked stay marked.
        /// </summary>
        public void UploadOrdersVipData()
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                List<CustomerConsumeEntity> requestList = GetRequestList(conn);
                if (null != requestList && requestList.Any())
                {
                    foreach (var consume in requestList)
                    {
                        try
                        {
                            // The isFullSync and orderid arguments do not affect what UploadData
                            // sends.
                            var client = UploadData(consume, true, null);

                            if (client.isSuccess)
                            {
                                UpdateLocal(conn, consume.OrderId);
                            }
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteErrorLog("---------------------会员消费信息上传失败--------------------", ex);
                            throw new Exception("网络未连接或者数据异常,未能上传数据.请联系管理员.");
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Sets VipCardUploadStatus to 1 so the order no longer matches the pending queries; the
        /// scalar result is discarded.
        /// </summary>
        private void UpdateLocal(IDbConnection conn, ulong orderId)
        {
            var sql = "update bf_orders set VipCardUploadStatus=1 where id=@id";
            conn.ExecuteScalar(sql, new { id = orderId });
        }

        /// <summary>
        /// Returns null when the customer is missing, still needs uploading, has a Number, or has
        /// no duplicate. Otherwise it looks for another customer with the same card number, phone
        /// and card type, moves orders to it, deletes the original row and returns the duplicate.
        /// </summary>
        private CustomerEntity FixVipInfo(string customerid, string orderId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var sql = "select * from BF_Customer where companyid=@companyid and id =@cusid";
                var vipinfo = conn.QueryFirstOrDefault<CustomerEntity>(sql, new { companyid = this.companyId, cusid = customerid });
                if (vipinfo == null || vipinfo.NeedUpload)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(vipinfo.Number))
                {
                    // The customername value is passed in, but this query compares only card
                    // number, phone number, card type and id.
                    var cusinfo = conn.QueryFirstOrDefault<CustomerEntity>("select * from BF_Customer where companyid=@companyid and  cardnumber=@cardnumber and phonenumber=@phonenumber and cardtypeid=@cardtypeid and id<>@cusid", new
                    {
                        companyid = this.companyId,
                        customername = vipinfo.CustomerName,
                        phonenumber = vipinfo.PhoneNumber,
                        cardnumber = vipinfo.CardNumber,
                        cardtypeid = vipinfo.CardTypeID,
                        cusid = customerid
                    });
                    if (cusinfo != null)
                    {
                        var trans = conn.BeginTransaction();
                        try
                        {
                            // Reassigns every order of the old customer, not only the current one;
                            // the orderId value is not referenced by this statement.
                            var sql2 = "update bf_orders set customerid=@cusuploadid where customerid=@cusId";
                            conn.Execute(sql2, new { orderId = orderId, cusuploadid = cusinfo.ID, cusId = customerid }, trans);

                            var sql3 = "delete from bf_customer where id=@cusid";
                            var cnt = conn.Execute(sql3, new { cusid = vipinfo.ID }, trans);

                            trans.Commit();
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteErrorLog("更新会员信息的时候发生异常", ex);
                            // On any failure the reassignment and the delete are rolled back
                            // together and no replacement is returned.
                            trans.Rollback();
                            return null;
                        }
                        // Both the original and the replacement records are written to the error
                        // log as JSON after the commit.
                        Loger.WriteErrorLog("修复了错误的会员信息:原本信息:" + vipinfo.ToJson());
                        Loger.WriteErrorLog("修复了错误的会员信息:修复后信息:" + cusinfo.ToJson());
                        return cusinfo;
                    }
                }
            }
            return null;
        }
        #endregion
        /// <summary>
        /// Maps a consumption record to the API entity. Empty EtypeId or VipMemberId values become
        /// 0, while CustomerID is converted directly with Convert.ToUInt64. The local order id is
        /// sent as both OrderId and ClientId.
        /// </summary>
        private VipMemberConsumeRequestEntity ConsumeToReqEntity(CustomerConsumeEntity uploadata)
        {
            var reqEntity = new VipMemberConsumeRequestEntity
            {
                Balance = uploadata.Balance,
                Date = uploadata.Date,
                Discount = uploadata.Discount,
                Number = uploadata.Number,
                Opname = uploadata.Opname,
                OperatorId = uploadata.OperatorId,
                Points = uploadata.Points,
                PointsExChange = uploadata.PointsExChange,
                PointsExTotal = uploadata.PointsExTotal,
                PosId = uploadata.PosId,
                Total = uploadata.Total,
                EtypeId = string.IsNullOrEmpty(uploadata.EtypeId) ? 0 : Convert.ToUInt64(uploadata.EtypeId),
                StoreId = uploadata.StoreId,
                VipMemberId = string.IsNullOrEmpty(uploadata.VipMemberId) ? 0 : Convert.ToUInt64(uploadata.VipMemberId),
                details = uploadata.details,
                PayPassWord = null,
                OrderId = uploadata.OrderId.ToString(),
                ClientId = uploadata.OrderId.ToString(),
                VipCardId = Convert.ToUInt64(uploadata.CustomerID),
                ETypeName = uploadata.ETypeName,
                InputPeople = uploadata.InputPeople,
                OrderType=uploadata.OrderType
            };

            return reqEntity;
          
        }

        /// <summary>
        /// Sends a single record with the current userToken. It returns the server response, or a
        /// new response with isSuccess false when the call yields no Response.
        /// </summary>
        public VipMemberConsumeResponse UploadData(CustomerConsumeEntity uploadata, bool isFullSync, string orderid = null)
        {
            VipMemberConsumeRequest clientRequest = new VipMemberConsumeRequest()
            {
                Body = new List<VipMemberConsumeRequestEntity>() { ConsumeToReqEntity(uploadata) }
            };

            VipMemberConsumeResponse clientResult = new VipMemberConsumeResponse();
            var result = ClientExcute(clientRequest, userToken);
            if (null != result.Response)
            {
                clientResult = result.Response;
            }
            else
            {
                clientResult.isSuccess = false;
            }

            return clientResult;
        }
    }
}
