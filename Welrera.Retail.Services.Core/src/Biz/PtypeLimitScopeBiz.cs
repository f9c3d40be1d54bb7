/*
 * Downloads the product limit-scope records from the central API in 30-record pages, merges them
 * into one response, and replaces the company's BF_PtypeLimitScope rows for the logged-in user
 * with them. QueryNeedSyncData pages through the API and reports progress through the optional
 * callback. SaveData converts the merged list into PtypeLimitScopeEntity rows with string ids and
 * passes them to Save. Save deletes and bulk-inserts on its own connection inside one transaction,
 * so a failure leaves the earlier rows untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using CentralApiSdk.Domain;
using Dapper;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;

namespace Welrera.Retail.Services.Core.Biz
{
    public class PtypeLimitScopeBiz : CommonEntitySyncBiz<GetPTypeLimitScopeResponse>
    {
        /// <summary>
        /// Optional progress callback taking (current page, total pages); it is skipped when null.
        /// </summary>
        private Action<int, int> CallBack;
        public override SyncType GetSyncType
        {
            get
            {
                return SyncType.PtypeLimitScope;
            }
        }

        protected int QueryPageSize
        {
            get
            {
                return 30;
            }
        }

        public PtypeLimitScopeBiz(string companyId, string userToken,Action<int, int> callback)
            : base(companyId, userToken)
        {
            CallBack = callback;
        }
        /// <summary>
        /// 保存数据
        /// </summary>      
        /// <returns></returns>
        public override bool SaveData(GetPTypeLimitScopeResponse result, bool isFullSync)
        {
            if (result == null)
            {
                return false;
            }
            var remoteList = BuildPTypeEntity(result);
            this.Save(remoteList, true);
            return true;
        }

        protected int SetTotalRecords(GetPTypeLimitScopeResponse result)
        {
            return result.TotalResults;
        }

        /// <summary>
        /// Requests a record count since the last sync on a new client, with the last sync time
        /// converted by TimeHelper.ToGmtTimestampDelay.
        /// </summary>
        public WelreraResult<GetPTypesCountResponse> QueryDataCount(SyncCurrentStatusEntity syncStatusEntity)
        {
            GetPTypesCountRequest request = new GetPTypesCountRequest();
            request.LastSyncTime = TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime);
            var result = ClientUtils.CreateClient().Execute<GetPTypesCountResponse>(request, userToken);
            return result;
        }
        
        public override WelreraResult<GetPTypeLimitScopeResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            WelreraResult<GetPTypeLimitScopeResponse> resultTemp = new WelreraResult<GetPTypeLimitScopeResponse>();
            GetPTypeLimitScopeRequest request = new GetPTypeLimitScopeRequest();
            request.PageSize = 30;
            request.PageNo = 1;
            int currentPage = 1;//当前显示的页数  
            int totalPage = 0;//总页数
            do
            {
                var result = ClientExcute(request, userToken);
                // A failed page copies its error onto the accumulator and stops; records merged
                // from earlier pages remain, but the result is flagged as an error.
                if (result.Response == null || result.IsError)
                {
                    resultTemp.IsError = true;
                    resultTemp.ErrorMessage = result.ErrorMessage;
                    resultTemp.ErrorCode = result.ErrorCode;
                    break;
                }
                int totalRecords = SetTotalRecords(result.Response);
                // A zero total stops paging; on the first page the fresh, Response-less result
                // above is returned.
                if (totalRecords == 0)
                {
                    break;
                }
                // Page one's result object becomes the accumulator, and each later page appends
                // its PTypeLimitScopes to that list.
                if (currentPage == 1)
                {
                    resultTemp = result;

                }
                else
                {
                    foreach (var item in result.Response.PTypeLimitScopes)
                    {
                        resultTemp.Response.PTypeLimitScopes.Add(item);
                    }

                }

                // Ceiling of total over 30: TotalResults 65 gives ceil(2.17) = 3 pages, so
                // requests go out for PageNo 1, 2 and 3.
                totalPage = int.Parse(Math.Ceiling(totalRecords * 1.0 / QueryPageSize).ToString());
                if (totalPage > 1)
                {
                    // Waits 300 ms between requests when more than one page is expected.
                    Thread.Sleep(300);
                }
                if (CallBack != null && totalRecords > 0)
                {
                    CallBack(currentPage, totalPage);
                }
                request.PageNo++;
                currentPage++;
            } while (totalPage >= currentPage);
            return resultTemp;
        }


        #region private
        /// <summary>
        /// 构造商品限制范围列表 从云端获取的信息 等同与 本地BF_PtypeLimitScope 列表数据
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private List<PtypeLimitScopeEntity> BuildPTypeEntity(GetPTypeLimitScopeResponse result)
        {
            List<PtypeLimitScopeEntity> forbids = new List<PtypeLimitScopeEntity>();
            // Numeric ids from the response are stored as strings, and CompanyID is taken from
            // this instance.
            result.PTypeLimitScopes.ToList().ForEach(forbid =>
            {
                PtypeLimitScopeEntity entity = new PtypeLimitScopeEntity()
                {
                    EtypeId=forbid.Etypeid.ToString(),//员工ID
                    ID=forbid.Id.ToString(),//ID
                    CompanyID=companyId,//公司ID
                   PtypeId=forbid.Ptypeid.ToString(),//商品ID
                };
                forbids.Add(entity);
            });
            return forbids;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="remoteList"></param>
        public void Save(List<PtypeLimitScopeEntity> remoteList, bool isFullSync)
        {
            // The delete and the insert share one transaction; on any exception it rolls back and
            // the exception is rethrown.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                IDbTransaction tran = conn.BeginTransaction();
                try
                {
                    SaveData(conn, remoteList);
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    throw ex;
                }
            }
        }

        private void SaveData(IDbConnection conn, List<PtypeLimitScopeEntity> remoteList)
        {
            // The delete runs first so it cannot remove the rows just inserted; it targets the
            // logged-in user's UserID, not the Etypeid values in remoteList.
            DeleteForbids(conn, CurrentAuthHelper.CurrentUser.UserID);
            DbHelper.PageInsert(remoteList, conn);
        }

        private void DeleteForbids(IDbConnection conn, string etypeId)
        {
            string strDel = @"delete from BF_PtypeLimitScope where companyid=@companyid and etypeid=@etypeid";
            conn.Execute(strDel, new { companyid = companyId, etypeid = etypeId });
        }
        #endregion

    }
}
