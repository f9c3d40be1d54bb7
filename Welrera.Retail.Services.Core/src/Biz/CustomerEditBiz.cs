/*
 * Uploads locally edited member rows from BF_Customer to the central API and records the outcome
 * locally. QueryNeedSyncData reads up to 10 pending rows, attaches each row's store ids and groups
 * the rows by CreatorID. SaveData turns each group into SDK Customer objects, sends one
 * ModifyVipMembersRequest per group under that group's token, gathers the failures and fills the
 * static SuccessIds list. UpdateData then marks the successes as uploaded and raises the retry
 * count of the failures, so it must run after SaveData, whose SuccessIds it reads.
 * GetServerCustomData runs the same SaveData and UpdateData pair for chosen local ids and returns
 * those rows that then have a positive customerid.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 会员编辑
    /// </summary>
    public class CustomerEditBiz : CommEntityUploadBiz<List<SyncUploadDataEntity<CustomerEntity>>, ModifyVipMembersResponse>
    {
        /// <summary>
        /// Fallback token identity, used by SaveData when a group's ETypeID is null or whitespace.
        /// </summary>
        private string etypeid;
        public CustomerEditBiz(string companyId, string eTypeId, Action<int, int> callback = null)
            : base(companyId, callback)
        {
            this.etypeid = eTypeId;
        }
        public override SyncType GetSyncType
        {
            get { return SyncType.CustomerAdd; }
        }
        //调用同步接口保存到服务器
        public static List<ulong> SuccessIds;
        /// <summary>
        /// String ids are parsed with ulong.Parse, so a null or non-numeric ID, VipMemberId or
        /// CardTypeID throws and stops the whole call. A null CustomerID is sent as VipMemberCardID
        /// 0.
        /// </summary>
        public override ModifyVipMembersResponse SaveData(List<SyncUploadDataEntity<CustomerEntity>> uploadGroupData)
        {
            ModifyVipMembersRequest request = new ModifyVipMembersRequest();
            ModifyVipMembersResponse response = new ModifyVipMembersResponse();
            List<SyncCustomerFailedEntity> failedList = new List<SyncCustomerFailedEntity>();
            // Reset on every call, so after SaveData it holds only this call's ids; being static,
            // it is shared by every instance.
            SuccessIds = new List<ulong>();
            List<Customer> list = new List<Customer>();

            foreach (var item in uploadGroupData)
            {
                List<Customer> groupList = new List<Customer>();
                foreach (var customerEntity in item.Data)
                {
                    groupList.Add(new CentralApiSdk.Domain.Customer
                    {
                        Balance = customerEntity.Balance,
                        CardNumber = customerEntity.CardNumber,
                        CardStatus = customerEntity.CardStatus,
                        CardTypeID = ulong.Parse(customerEntity.CardTypeID),
                        CustomerName = customerEntity.CustomerName,
                        Discount = customerEntity.Discount,
                        VipMemberID = ulong.Parse(customerEntity.VipMemberId),
                        HandOutDate = customerEntity.HandOutDate,
                        HolderID = customerEntity.HolderID,
                        ID = ulong.Parse(customerEntity.ID),
                        ModifiedTime = customerEntity.ModifiedTime,
                        Number = customerEntity.Number,
                        PhoneNumber = customerEntity.PhoneNumber,
                        Points = customerEntity.Points,
                        ValidDate = customerEntity.ValidDate,
                        IsDeleted = customerEntity.Deleted,
                        VipMemberCardID = customerEntity.CustomerID == null ? 0 : ulong.Parse(customerEntity.CustomerID),
                        PayPassWord = customerEntity.VipPassword,
                        StoreId = customerEntity.StoreIds
                    });
                }
                // Picks the token per group, e.g. a group with ETypeID null or "  " uses the
                // constructor's eTypeId.
                var etypeId = string.IsNullOrWhiteSpace(item.ETypeID) ? this.etypeid : item.ETypeID;
                userToken = GetAuthData(etypeId);
                // Each request carries only this group's customers; list gathers every group's
                // customers, so the final success list covers all groups.
                list.AddRange(groupList);
                request.Body = groupList;
                // Failures are taken only from the response's FailedInfo; a result whose Response
                // is null adds nothing to failedList, so that group's customers are counted in
                // SuccessIds.
                var ret = ClientExcute(request, userToken);
                if (ret.Response != null && ret.Response.FailedInfo != null && ret.Response.FailedInfo.Count > 0)
                {
                    failedList.AddRange(ret.Response.FailedInfo);
                }
                // With two or more groups the loop waits one second after each group, the last one
                // included; a single group is sent with no wait.
                if (uploadGroupData.Count > 1)
                {
                    System.Threading.Thread.Sleep(1000);
                }
            }

            response.ResultType = failedList.Count > 0 ? SyncResultType.PartSuccessed : SyncResultType.AllSuccessed;
            response.FailedInfo = failedList;
            List<ulong> failedIds = failedList.Select(p => p.ID).ToList();
            // Success is every sent customer whose ID is not in the failures, e.g. ids 1, 2 and 3
            // sent with 2 failed gives SuccessIds [1, 3].
            SuccessIds.AddRange(list.Where(p => !failedIds.Contains(p.ID)).ToList().Select(p => p.ID).ToList());
            return response;
        }

        //查询出来需要上传最新的。  
        private List<CustomerEntity> GetNeedUploadData(IDbConnection conn, int size)
        {
            // Skips rows without a number or CustomerID and rows already retried 5 times; the
            // least-retried, then the oldest modified, go first, limited to size rows.
            string sql = @"select * from BF_Customer where number<>'' and CustomerID<>'' and companyid=@companyid and needupload=1 and retrycount<5 order by retrycount asc,modifiedtime asc limit @size";
            List<CustomerEntity> uploadData = conn.Query<CustomerEntity>(sql, new { companyid = companyId, size = size }).ToList();
            if (uploadData != null && uploadData.Any())
            {
                string sql2 = @" select storeid from BF_VipUserCard_store where companyid=@companyid and localcusid=@id";
                foreach (var item in uploadData)
                {
                    // One extra query per row fetches the stores linked to that row's local id.
                    var storeids = conn.Query<ulong>(sql2, new { companyid = companyId, id = item.ID }).ToList();
                    item.StoreIds = storeids;
                }
            }
            return uploadData;
        }

        //需要上传数据的条数
        private int GetNeedUploadCount(IDbConnection conn)
        {
            // Uses the same filter as GetNeedUploadData but without the limit, so the count can
            // exceed one batch.
            string sql = @"select count(1) qty from BF_Customer where number<>'' and CustomerID<>'' and companyid=@companyid and needupload=1 and retrycount<5 ";
            return conn.ExecuteScalar<int>(sql, new
            {
                companyid = companyId
            });
        }

        //状态更新
        public override void UpdateData(ModifyVipMembersResponse result)
        {
            // FailedType 2 counts as uploaded, and any other type is queued for a retry.
            // SuccessIds are then merged in without duplicates, so an id in both lists is marked
            // uploaded only once.
            if (result == null) return;
            List<string> retryIds = new List<string>();
            List<ulong> uploadedList = new List<ulong>();
            if (result.FailedInfo != null && result.FailedInfo.Count > 0)
            {
                result.FailedInfo.ToList().ForEach(item =>
                {
                    //如果失败类型等于2，则标识唯一凭证冲突，将直接将此记录默认为成功
                    if (item.FailedType == 2)
                    {
                        uploadedList.Add(item.ID);
                        Loger.WriteSyncErrorLog(string.Format("同步会员信息重复,LocalNumber:{0},Message:{1}", item.ID, item.SyncMessage));
                    }
                    else
                    {
                        retryIds.Add(item.ID.ToString());
                        Loger.WriteSyncErrorLog(string.Format("同步会员信息失败,LocalNumber:{0},Message:{1}", item.ID, item.SyncMessage));
                    }
                });
            }
            foreach (var item in SuccessIds)
            {
                if (!uploadedList.Contains(item))
                {
                    uploadedList.Add(item);
                }
            }
            // Retry counts are raised before the successes are marked, each on the same
            // connection.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                //更新失败的上传
                if (retryIds.Count > 0)
                {
                    UpdateRetryCount(conn, companyId, retryIds);
                }

                //更新成功的上传
                if (uploadedList.Count > 0)
                {
                    UpdateCustomerUploaded(conn, uploadedList);
                }
            }
        }

        //更新会员上传状态
        public void UpdateCustomerUploaded(IDbConnection conn, IList<ulong> cusList)
        {
            // Builds one update statement per id and runs them together, with the same local time
            // as UploadTime for every row.
            string sql = @"update BF_Customer set NeedUpload={0},UploadTime='{1}' where companyid=@companyid and id={2};";
            StringBuilder sqlStr = new StringBuilder();
            cusList.ToList().ForEach(item =>
            {
                sqlStr.AppendFormat(sql, 0, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), item);
            });
            // On any error the transaction is rolled back and the exception rethrown, so no row in
            // cusList is marked uploaded.
            IDbTransaction tran = conn.BeginTransaction();
            try
            {
                conn.Execute(sqlStr.ToString(), new { companyid = companyId });
                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw ex;
            }
        }

        //更新自动重试次数
        public static void UpdateRetryCount(IDbConnection conn, string companyid, List<string> ids)
        {
            // Dapper expands the ids list into the IN clause; a row whose count reaches 5 drops
            // out of GetNeedUploadData.
            string sql = @"update BF_Customer set retrycount=retrycount+1 where companyid=@companyid and id in @ids";
            conn.Execute(sql, new { companyid = companyid, ids = ids });
        }

        public override int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                int qty = GetNeedUploadCount(conn);
                // Page count assumes batches of 10: 0 pending gives 1, 10 gives 2, 25 gives 3.
                return qty / 10 + 1;
            }
        }

        public override List<SyncUploadDataEntity<CustomerEntity>> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                int qty = GetNeedUploadCount(conn);
                // Returns null rather than an empty list when nothing is pending.
                if (qty == 0)
                {
                    return null;
                }
                // Batch size 10 matches the divisor in QueryNeedSyncData's page count.
                List<CustomerEntity> needUploadData = this.GetNeedUploadData(conn, 10);
                List<SyncUploadDataEntity<CustomerEntity>> groupData = new List<SyncUploadDataEntity<CustomerEntity>>();
                needUploadData.ForEach(item =>
                {
                    // Groups rows by CreatorID so each upload uses that creator's token. A null
                    // CreatorID forms its own group.
                    SyncUploadDataEntity<CustomerEntity> dataEntity = groupData.Find(p => string.Equals(p.ETypeID, item.CreatorID));
                    if (dataEntity == null)
                    {
                        dataEntity = new SyncUploadDataEntity<CustomerEntity>();
                        groupData.Add(dataEntity);
                        dataEntity.ETypeID = item.CreatorID;
                        dataEntity.Data = new List<CustomerEntity>();
                    }
                    dataEntity.Data.Add(item);
                });
                return groupData;
            }
        }

        /// <summary>
        /// An empty id list returns an empty result without touching the database. Otherwise every
        /// selected row is sent as one group under userid, and the rows are re-read after
        /// UpdateData has run.
        /// </summary>
        public List<CustomerEntity> GetServerCustomData(string userid, List<string> localCustomIDList)
        {
            List<CustomerEntity> data = new List<CustomerEntity>();
            if (localCustomIDList.Count == 0)
                return data;

            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // These rows have a null or zero customerid; SaveData sends a null one as 0.
                string sql = @"select * from BF_Customer where companyid=@companyid and id in @ids and (customerid is null or customerid=0)";
                // Only ids from localCustomIDList that still lack a server customer id are
                // uploaded here.
                List<CustomerEntity> customers = conn.Query<CustomerEntity>(sql, new { companyid = this.companyId, ids = localCustomIDList }).ToList();

                List<SyncUploadDataEntity<CustomerEntity>> list = new List<SyncUploadDataEntity<CustomerEntity>>();
                var model = new SyncUploadDataEntity<CustomerEntity> { ETypeID = userid, Data = customers };
                list.Add(model);
                var responseEntitys = this.SaveData(list);
                this.UpdateData(responseEntitys);

                // Rows already having a customerid before the call are included along with the
                // ones just uploaded.
                sql = @"select * from BF_Customer where companyid=@companyid and id in @ids and customerid >0";
                data = conn.Query<CustomerEntity>(sql, new { companyid = this.companyId, ids = localCustomIDList }).ToList();
            }
            return data;
        }

        /// <summary>
        /// Adds balance to the stored value, so a negative amount lowers it; rows are matched by
        /// CustomerID in any company, and the result is true when at least one row changed.
        /// </summary>
        public bool UpdateCustomerBalance(string customerID, decimal balance)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string sql = @"update BF_Customer set Balance=Balance+@balance where CustomerID=@customerID ;";

                return conn.Execute(sql, new { customerID = customerID, balance = balance }) > 0;
            }
        }

    }
}
