/*
 * Downloads the forbid records for this company from the central API page by page, merges the
 * pages into one response, and then replaces the local BF_BaseInfo_forbid rows for the company and
 * the logged-in user with them. QueryNeedSyncData runs the paging loop and reports progress
 * through the optional callback. SaveData turns the merged response into ForbidEntity rows and
 * hands them to Save. Save opens its own connection and runs the delete and the bulk insert in one
 * transaction, so the table holds either the old rows or the complete new set.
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
using Dapper;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;

namespace Welrera.Retail.Services.Core.Biz
{
    public class ForbidInfoBiz : CommonEntitySyncBiz<GetForbidInfoResponse>
    {
        /// <summary>
        /// Progress callback, called with (current page, total pages) after each page that reports
        /// records; null disables it.
        /// </summary>
        private Action<int, int> CallBack;
        public override SyncType GetSyncType
        {
            get
            {
                return SyncType.Forbid;
            }
        }

        protected int QueryPageSize
        {
            get
            {
                return 30;
            }
        }

        public ForbidInfoBiz(string companyId, string userToken,Action<int, int> callback)
            : base(companyId, userToken)
        {
            CallBack = callback;
        }
        /// <summary>
        /// 保存数据
        /// </summary>      
        /// <returns></returns>
        public override bool SaveData(GetForbidInfoResponse result, bool isFullSync)
        {
            if (result == null)
            {
                return false;
            }
            var remoteList = BuildPTypeEntity(result);
            this.Save(remoteList, true);
            return true;
        }

        protected int SetTotalRecords(GetForbidInfoResponse result)
        {
            return result.TotalResults;
        }

        /// <summary>
        /// Asks the central API for a record count since the last sync, passing the last sync time
        /// through TimeHelper.ToGmtTimestampDelay and using a new client instead of ClientExcute.
        /// </summary>
        public WelreraResult<GetPTypesCountResponse> QueryDataCount(SyncCurrentStatusEntity syncStatusEntity)
        {
            GetPTypesCountRequest request = new GetPTypesCountRequest();
            request.LastSyncTime = TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime);
            var result = ClientUtils.CreateClient().Execute<GetPTypesCountResponse>(request, userToken);
            return result;
        }
        
        public override WelreraResult<GetForbidInfoResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            GetForbidInfoRequest request = new GetForbidInfoRequest();
            request.PageSize = 400;
            request.PageNo = 1;
            request.XType = 1000;
            WelreraResult<GetForbidInfoResponse> resultTemp = new WelreraResult<GetForbidInfoResponse>();
            int currentPage = 1;//当前显示的页数  
            int totalPage = 0;//总页数
            do
            {
                var result = ClientExcute(request, userToken);
                // On a failed page the error fields are copied onto the accumulator and paging
                // stops; if earlier pages succeeded, their merged records stay in the returned
                // result, which is now flagged as an error.
                if (result.Response == null || result.IsError)
                {
                    resultTemp.IsError = true;
                    resultTemp.ErrorMessage = result.ErrorMessage;
                    resultTemp.ErrorCode = result.ErrorCode;
                    break;
                }
                int totalRecords = SetTotalRecords(result.Response);
                // A zero total ends the loop before the accumulator is replaced, so on the first
                // page the caller gets the empty result created above, which has no Response.
                if (totalRecords == 0)
                {
                    break;
                }
                // The first page's result object becomes the accumulator, and later pages append
                // their forbids to its list, so that list must accept Add.
                if (currentPage == 1)
                {
                    resultTemp = result;

                }
                else
                {
                    foreach (var item in result.Response.forbids)
                    {
                        resultTemp.Response.forbids.Add(item);
                    }

                }

                // Page count from the reported total, rounded up: TotalResults 95 with
                // QueryPageSize 30 gives ceil(3.17) = 4, so the loop requests PageNo 1 through 4.
                totalPage = int.Parse(Math.Ceiling(totalRecords * 1.0 / QueryPageSize).ToString());
                if (totalPage > 1)
                {
                    // Waits 100 ms before the next request whenever more than one page is
                    // expected.
                    Thread.Sleep(100);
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
        /// 构造禁止销售信息列表 从云端获取的信息 等同与 本地BF_BaseInfo_forbid 列表数据
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private List<ForbidEntity> BuildPTypeEntity(GetForbidInfoResponse result)
        {
            List<ForbidEntity> forbids = new List<ForbidEntity>();
            // CompanyId comes from this instance, not from the response; the other fields are
            // copied as received.
            result.forbids.ToList().ForEach(forbid =>
            {
                ForbidEntity entity = new ForbidEntity()
                {
                    Etypeid = forbid.Etypeid,
                    Id = forbid.Id,
                    CompanyId = companyId,
                    Roleid = forbid.Roleid,
                    Xtype = forbid.Xtype,
                    Xtypeid = forbid.Xtypeid,
                };
                forbids.Add(entity);
            });
            return forbids;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="remoteList"></param>
        public void Save(List<ForbidEntity> remoteList, bool isFullSync)
        {
            // If either the delete or the insert throws, the transaction is rolled back and the
            // exception is rethrown, leaving the previous rows in place.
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

        private void SaveData(IDbConnection conn, List<ForbidEntity> remoteList)
        {
            // The delete must run before the insert, or the newly inserted rows for this user
            // would be removed; it is keyed on the logged-in user's UserID, not on the Etypeid
            // values in remoteList.
            DeleteForbids(conn, CurrentAuthHelper.CurrentUser.UserID);
            DbHelper.PageInsert(remoteList, conn);
        }

        private void DeleteForbids(IDbConnection conn, string etypeId)
        {
            string strDel = @"delete from BF_BaseInfo_forbid where companyid=@companyid and etypeid=@etypeid";
            conn.Execute(strDel, new { companyid = companyId, etypeid = etypeId });
        }
        #endregion

    }
}
