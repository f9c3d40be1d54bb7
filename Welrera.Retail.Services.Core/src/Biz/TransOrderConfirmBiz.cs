/*
 * Uploads transfer bills to the central API for confirmation, one request per group, and folds the
 * answers for all groups into a single TransBillsConfirmResponse. For each group, GetAuthData in
 * the base class supplies the token from that group's ETypeID. Successful ids and failure entries
 * from all groups are collected, and the combined result is marked AllFailed as soon as any
 * failure exists. QueryNeedSyncDataPage derives a page count from a pending-upload count read on a
 * fresh connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;

namespace Welrera.Retail.Services.Core.Biz
{
    public class TransOrderConfirmBiz
        : CommEntityUploadBiz<List<SyncUploadDataEntity<TransBillEntity>>, TransBillsConfirmResponse>
    {
        private string loginUserId;
        /// <summary>
        /// Company and optional progress callback go to the base class.
        /// </summary>
        public TransOrderConfirmBiz(string companyId, Action<int, int> callback = null)
            : base(companyId, callback)
        {
        }
        public TransOrderConfirmBiz(string companyId, string loginUserId, Action<int, int> callback = null)
            : this(companyId, callback)
        {
            this.loginUserId=loginUserId;
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.OrdersAdd; }
        }

      

        public override TransBillsConfirmResponse SaveData(List<SyncUploadDataEntity<TransBillEntity>> groupData)
        {
            // One request object is reused for every group; its TransBills is replaced on each
            // pass before sending.
            TransBillsConfirmRequest request = new TransBillsConfirmRequest();
            TransBillsConfirmResponse resultResponse = new TransBillsConfirmResponse();
            List<TransBillEntity> transBills = new List<TransBillEntity>();
            //存储上传失败或成功的单据号
            List<string> successUploadBills = new List<string>();
            List<SyncConfirmFailedEntity> failList = new List<SyncConfirmFailedEntity>();
            foreach (SyncUploadDataEntity<TransBillEntity> conOrder in groupData)
            {
                transBills = conOrder.Data;
                // Writes the inherited userToken field, so after the loop it holds the token of
                // the last group.
                userToken = base.GetAuthData(conOrder.ETypeID);
                request.TransBills = transBills;
                var result = ClientExcute(request, userToken);
                // If a group has no Response, its error is added as a failure entry, so the
                // upload as a whole is marked as failed and the caller can show the message.
                if (result.Response != null)
                {
                    // When a Response is present, both SuccessedIds and FailedList must be
                    // non-null, since AddRange throws on null.
                    successUploadBills.AddRange(result.Response.SuccessedIds);
                    failList.AddRange(result.Response.FailedList);
                }
                else
                {
                    failList.Add(new SyncConfirmFailedEntity { SyncMessage = result.ErrorMessage });
                }
                // The 2-second pause also follows the last group, so 3 groups add about 6 s in
                // total.
                if (groupData.Count > 1)//上传数据大于1组时则每隔两秒上传一次给中心端
                {
                    Thread.Sleep(2000);
                }
            }
            // A single failed bill marks the whole upload AllFailed, even though SuccessedIds
            // still lists the bills that went through.
            resultResponse.ResultType = failList.Count > 0
                                            ? SyncResultType.AllFailed
                                            : SyncResultType.AllSuccessed;
            resultResponse.FailedList = failList;
            resultResponse.SuccessedIds = successUploadBills;
            return resultResponse;
        }

        public override void UpdateData(TransBillsConfirmResponse result)
        {
        }

        #region overrie
        private int GetNeedUploadCount(IDbConnection conn)
        {
            return 0;
        }

        /// <summary>
        /// Integer division plus one: a count of 25 gives 25 / 10 + 1 = 3, and a count of 0 still
        /// gives 1.
        /// </summary>
        public override int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                return GetNeedUploadCount(conn) / 10 + 1;
            }
        }

        public override List<SyncUploadDataEntity<TransBillEntity>> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                if (GetNeedUploadCount(conn) == 0)
                {
                    return null;
                }
                return null;
            }
        }
        #endregion
    }
}
