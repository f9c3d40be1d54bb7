/*
 * Uploads locally created customer cards that have no server number or customer id yet to the
 * central API, then writes the outcome back to BF_Customer. QueryNeedSyncData reads up to ten
 * pending rows and groups them by creator. SaveData sends each group under that creator's auth
 * token and merges the responses. UpdateData then marks accepted rows as uploaded and increments
 * the retry count of rejected ones. GetServerCustomData runs the same upload, save and reread
 * sequence on demand for a chosen list of local ids.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using System.Data;
using System.Data.SqlClient;

namespace Welrera.Retail.Services.Core.Biz
{
    public class CustomerAddBiz : CommEntityUploadBiz<List<SyncUploadDataEntity<CustomerEntity>>, AddVipMembersResponse>
    {
        public CustomerAddBiz(string companyId, Action<int, int> callback = null) : base(companyId, callback) { }

        public override SyncType GetSyncType
        {
            get
            {
                return SyncType.CustomerAdd;
            }
        }

        /// <summary>
        /// Sends one AddVipMembers call per group and merges every group's failed and succeeded
        /// entries into a single response; a group whose call returns no Response adds nothing to
        /// either list, so its rows are reported neither way.
        /// </summary>
        public override AddVipMembersResponse SaveData(List<SyncUploadDataEntity<CustomerEntity>> uploadGroupData)
        {

            // One request object serves all groups; only its Body is replaced on each pass.
            AddVipMembersRequest addReq = new AddVipMembersRequest();

            AddVipMembersResponse result = new AddVipMembersResponse();

            List<SyncCustomerFailedEntity> addFailedList = new List<SyncCustomerFailedEntity>();

            List<AddCustomerRes> addSuccessList = new List<AddCustomerRes>();

            foreach (var uploadGroup in uploadGroupData)
            {
                // Declared inside the loop, so each group's request body carries only its own cards.
                List<Customer> customerList = new List<Customer>();
                // CardTypeID and ID go through ulong.Parse, so an empty or non-numeric value
                // throws and stops the batch before any later group is sent.
                uploadGroup.Data.ForEach(item =>
                {
                    customerList.Add(new Customer()
                    {
                        Balance = item.Balance,
                        CardNumber = item.CardNumber,
                        CardStatus = item.CardStatus,
                        CardTypeID = ulong.Parse(item.CardTypeID),
                        CustomerName = item.CustomerName,
                        Discount = item.Discount,
                        HandOutDate = item.HandOutDate,
                        HolderID = item.HolderID,
                        ID = ulong.Parse(item.ID),
                        ModifiedTime = item.ModifiedTime,
                        Number = item.Number,
                        PhoneNumber = item.PhoneNumber,
                        Points = item.Points,
                        ValidDate = item.ValidDate,
                        IsDeleted = item.Deleted,
                        PayPassWord = item.VipPassword,
                        StoreId = item.StoreIds
                    });

                });

                // The token is kept in the inherited userToken field, so after the loop it holds
                // the last group's token.
                userToken = GetAuthData(uploadGroup.ETypeID);
                addReq.Body = customerList;
                var res = ClientExcute(addReq, userToken);
                if (res.Response != null)
                {
                    if (res.Response.FailedList != null && res.Response.FailedList.Count > 0)
                    {
                        addFailedList.AddRange(res.Response.FailedList);
                    }

                    if (res.Response.SuccessedList != null && res.Response.SuccessedList.Count > 0)
                    {
                        addSuccessList.AddRange(res.Response.SuccessedList);
                    }
                }
                // Whenever more than one group is sent, each group is followed by a one-second
                // pause, the last one included; a single group is sent without delay.
                if (uploadGroupData.Count > 1)
                {
                    System.Threading.Thread.Sleep(1000);
                }
            }
            // Any failure, duplicates included, makes the whole result PartSuccessed.
            result.ResultType = addFailedList.Count > 0 ? SyncResultType.PartSuccessed : SyncResultType.AllSuccessed;
            result.FailedList = addFailedList;
            result.SuccessedList = addSuccessList;
            return result;
        }

        /// <summary>
        /// 获取需要上传的数据
        /// </summary>
        private List<CustomerEntity> GetNeedUploadData(IDbConnection conn, int size)
        {
            // Pending means no number and no CustomerID yet, NeedUpload set and fewer than five
            // failed attempts; least-retried, then oldest-modified rows come first, so a row that
            // keeps failing sinks behind fresh ones and drops out of selection at its fifth
            // increment.
            const string SQL = @"select * from BF_Customer where number='' and CustomerID='' and companyid=@companyid and needupload=1 and retrycount<5 order by retrycount asc,modifiedtime asc limit @size";

            var list = conn.Query<CustomerEntity>(SQL, new { companyid = this.companyId, size = size }).ToList();
            if (list != null && list.Any())
            {
                // Each returned row then costs one more query, which reads its store ids from the
                // card-store link table by local customer id.
                const string SQL2 = @" select storeid from BF_VipUserCard_store where companyid=@companyid and localcusid=@id";
                foreach (var item in list)
                {
                    var storeidlist = conn.Query<ulong>(SQL2, new { companyid = companyId, id = item.ID }).ToList();
                    item.StoreIds = storeidlist;
                }
            }

            return list;
        }

        /// <summary>
        /// 获取需要上传的记录总数
        /// </summary>
        private int GetNeedUploadCount(IDbConnection conn)
        {
            // Same filter as GetNeedUploadData without the limit, so the count and the fetched
            // rows describe the same set.
            const string SQL = @"select count(1) qty from BF_Customer where number='' and CustomerID='' and companyid=@companyid and needupload=1 and retrycount<5 ";
            return conn.ExecuteScalar<int>(SQL, new { companyid = this.companyId });
        }

        public override void UpdateData(AddVipMembersResponse result)
        {
            if (result == null) return;

            List<string> retryIDs = new List<string>();
            List<AddCustomerRes> uploadedList = new List<AddCustomerRes>();

            // 更新失败的数据
            if (result.FailedList != null && result.FailedList.Count > 0)
            {
                result.FailedList.ToList().ForEach(item =>
                {
                    // FailedType 2 is logged as a duplicate; when the server also returns AddRes,
                    // the row is treated as uploaded and takes the server's ids.
                    if (item.FailedType == 2)
                    {
                        if (item.AddRes != null)
                        {
                            uploadedList.Add(item.AddRes);
                        }
                        // A duplicate without AddRes is retry-counted and gets an empty one so the
                        // log line below can read its fields.
                        if (item.AddRes == null)
                        {
                            retryIDs.Add(item.ID.ToString());
                            item.AddRes = new AddCustomerRes();
                        }
                        Loger.WriteSyncErrorLog(string.Format("同步会员信息重复,LocalNumber:{0},VipMemberID:{1},Number:{2},Message:{3}",
                          item.ID, item.AddRes.VipMemberID, item.AddRes.Number, item.SyncMessage));
                    }
                    else
                    {
                        // Every other failure type only raises the retry count and leaves
                        // NeedUpload set, so the row is picked again until the count reaches five.
                        retryIDs.Add(item.ID.ToString());
                        Loger.WriteSyncErrorLog(string.Format("同步会员信息失败,LocalNumber:{0},Message:{1}",
                         item.ID, item.SyncMessage));
                    }
                });
            }

            // 更新成功的数据
            if (result.SuccessedList != null && result.SuccessedList.Count > 0)
            {
                uploadedList.AddRange(result.SuccessedList);
            }

            // Retry counts are written before uploaded rows, and both steps share this connection.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                if (retryIDs.Count > 0)
                {
                    UpdateRetryCount(conn, this.companyId, retryIDs);
                }

                if (uploadedList.Count > 0)
                {
                    UpdateCustomerUploaded(conn, uploadedList);
                }
            }
        }

        /// <summary>
        /// Stores the server's VipMemberCardID as customerid, both here and in the card-store
        /// links, along with the server number and member id, then clears NeedUpload and sets
        /// UploadTime to DateTime.MinValue.
        /// </summary>
        public void UpdateCustomerUploaded(IDbConnection conn, IList<AddCustomerRes> cusList)
        {
            string sql = @"update BF_Customer set customerid=@cusid,number=@number,NeedUpload=@needupload,UploadTime=@uploadtime,ModifiedTime=@modifiedtime, VipMemberId=@vipmemberid where companyid=@companyid and id=@localid  ;";
            var tran = conn.BeginTransaction();
            string storeSql = @"update BF_VipUserCard_store set vipcardid=@cusid where localcusid=@localid and companyid=@companyid";
            List<object> updateParams = new List<object>();
            cusList.ToList().ForEach(item =>
            {
                updateParams.Add(new { cusid = item.VipMemberCardID, number = item.Number, needupload = 0, uploadtime = DateTime.MinValue, modifiedtime = item.ModifiedTime, companyid = companyId, localid = item.ID, vipmemberid = item.VipMemberID });
                conn.Execute(storeSql, new { cusid = item.VipMemberCardID, localid = item.ID, companyid = companyId });
            });
            
            try
            {
                // Dapper runs the statement once for each parameter object in the list.
                conn.Execute(sql, updateParams);
                tran.Commit();
            }
            catch (Exception ex)
            {
                // On failure the transaction is rolled back and the exception is rethrown to
                // UpdateData's caller.
                tran.Rollback();
                throw ex;
            }
        }


        /// <summary>
        /// 上传失败，重试次数
        /// </summary>
        public static void UpdateRetryCount(IDbConnection conn, string companyid, List<string> ids)
        {
            // Dapper expands @ids into one parameter per element of the list.
            const string SQL = @"update BF_Customer set retrycount=retrycount+1 where companyid=@companyid and id in @ids";
            conn.Execute(SQL, new { companyid = companyid, ids = ids });
        }

        public override int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Assumes ten rows per page, the same as the limit in QueryNeedSyncData: 25
                // pending rows give 25/10+1 = 3 pages, and 0 rows still give 1.
                return (GetNeedUploadCount(conn) / 10) + 1;
            }
        }

        public override List<SyncUploadDataEntity<CustomerEntity>> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                int totalRecords = this.GetNeedUploadCount(conn);
                // Returns null, not an empty list, when nothing is pending.
                if (totalRecords == 0) return null;
                List<CustomerEntity> uploadData = GetNeedUploadData(conn, 10);

                List<SyncUploadDataEntity<CustomerEntity>> groupData = new List<SyncUploadDataEntity<CustomerEntity>>();
                uploadData.ForEach(item =>
                {
                    // Groups by CreatorID in order of first appearance: rows created by A, B, A
                    // yield group A with the first and third rows, then group B with the second.
                    SyncUploadDataEntity<CustomerEntity> syncDataEntity = groupData.Find(m => m.ETypeID.Equals(item.CreatorID));
                    if (syncDataEntity == null)
                    {
                        syncDataEntity = new SyncUploadDataEntity<CustomerEntity>();
                        groupData.Add(syncDataEntity);
                        syncDataEntity.ETypeID = item.CreatorID;
                        syncDataEntity.Data = new List<CustomerEntity>();
                    }
                    syncDataEntity.Data.Add(item);
                });
                return groupData;
            }
        }


        /// <summary>
        /// Uploads the given local customers that still lack a server customerid (null or 0), all
        /// under userid's token. Then returns every listed row whose customerid is now above zero,
        /// including rows uploaded earlier.
        /// </summary>
        public List<CustomerEntity> GetServerCustomData(string userid, List<string> localCustomIDList)
        {
            List<CustomerEntity> list = new List<CustomerEntity>();
            // An empty id list returns at once, without a query or an API call.
            if (localCustomIDList.Count == 0)
                return list;

            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                const string SQL = @"select * from BF_Customer where companyid=@companyid and id in @ids and (customerid is null or customerid=0)";
                var localList = conn.Query<CustomerEntity>(SQL, new { companyid = companyId, ids = localCustomIDList }).ToList();

                // Wrapped as one group, so SaveData sends a single request and skips the
                // one-second pause.
                var result = SaveData(new List<SyncUploadDataEntity<CustomerEntity>>(){new SyncUploadDataEntity<CustomerEntity>{
                     ETypeID=userid,
                      Data=localList
                }});

                // Must run before the reread below so that newly uploaded rows already carry their
                // customerid.
                UpdateData(result);

                const string SQL2 = @"select * from BF_Customer where companyid=@companyid and id in @ids and customerid >0";
                list = conn.Query<CustomerEntity>(SQL2, new { companyid = companyId, ids = localCustomIDList }).ToList();

            }
            return list;
        }


    }
}
