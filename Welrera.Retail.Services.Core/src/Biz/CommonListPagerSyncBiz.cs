/*
 * Extends the single-request sync with paged downloads. A derived class supplies the per-page
 * query and the total record count read from a response, and DoSyncData turns that total into a
 * page count using QueryPageSize. PTypeBiz and CustomerBiz fetch all pages through ParallelTask;
 * every other type walks the pages in order with a pause between them. Each page goes to SaveData,
 * PageChangeCallback (when set) gets the current and total page after each page, and the result is
 * true once any SaveData call returned true, unless a null response ends the run with false.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Response;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 通用数据分页下载同步实现类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class CommonListPagerSyncBiz<T> : CommonEntitySyncBiz<T> where T : CentralApiSdk.WelreraResponse
    {
        /// <summary>
        /// 执行期间分页时行为
        /// </summary>
        public Action<int/*当前分页*/, int/*总共多少页*/> PageChangeCallback;
        /// <summary>
        /// 设置总数
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected abstract int SetTotalRecords(T result);
        /// <summary>
        /// 查询需要同步的数据，传入页码，pageSize
        /// </summary>
        /// <param name="syncStatusEntity"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public abstract WelreraResult<T> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize);

        /// <summary>
        /// 单次查询即取第一页
        /// </summary>
        public override WelreraResult<T> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            // Keeps the base DoSyncData usable by reading page 1 only.
            return QueryNeedSyncDataByPager(syncStatusEntity, 1, QueryPageSize);
        }
 
        /// <summary>
        /// 限制上传数据分页数量
        /// </summary>
        protected virtual int QueryPageSize
        {
            // Page size used for every page query and every page-count calculation; derived
            // classes may override it.
            get { return 30; }
        }
        /// <summary>
        /// 分页之间休眠时间
        /// </summary>
        protected virtual int GetPagerSheepTime
        {
            // Milliseconds slept after each page in the sequential path, only when there is more
            // than one page.
            get { return 300; }
        }

        /// <summary>
        /// 1-based page number for the sequential loop; the parallel path sets it to 1 and uses it
        /// only for the first CustomerBiz query.
        /// </summary>
        protected int CurrentIndex { get; set; }

        public CommonListPagerSyncBiz(string companyId, string userToken, Action<int, int> callBack)
            : base(companyId, userToken)
        {
            PageChangeCallback = callBack;
        }
        /// <summary>
        /// 执行具体同步下载逻辑
        /// </summary>
        /// <param name="syncStatusEntity"></param>
        /// <returns></returns>
        public override bool DoSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            WelreraResult<T> Result;

            var syncSys = new SysConfigBiz(this.companyId, CurrentAuthHelper.CurrentUser.AuthToken);
            string sourceVal = syncSys.GetRebuildFalg();
            SysConfigEntity sysEntity = syncSys.GetConfigRebuildflag(CurrentAuthHelper.CurrentUser.CompanyID);
            // Same rebuild-flag check as the base class, repeated because this override does not
            // call base.DoSyncData.
            if (!string.IsNullOrEmpty(sourceVal)
                && (sysEntity != null && sourceVal != sysEntity.ConfigValue || sysEntity == null))
            {
                var pluginMsg = new Common.Message.PluginMessage
                {
                    Message = "loginoutflag",
                    UniqueMark = "UserExitPlugin"
                };
                Common.Message.MessagerManager.SendMessage(new Common.Message.MainMessage
                {
                    Sender = pluginMsg,
                    Type = Common.Message.MessageType.RunPlugin
                });
            }
            CurrentIndex = 1;
            var totalPage = 0;
            bool isUpdated =false;
            // Only these two types are fetched in parallel; PTypeBiz gets its total from a
            // separate count query, CustomerBiz from the first page.
            if (this is PTypeBiz || this is CustomerBiz)
            {
                #region 多线程_商品
                if (this is PTypeBiz)
                {
                    var rs = ((this as PTypeBiz).QueryDataCount(syncStatusEntity));
                    // An error from the count query ends the run with false instead of throwing.
                    if (rs.IsError) return false;
                    int totalNum = rs.Response.PTypesCount;
                    totalPage = GetTotalPage(totalNum);
                }
                else
                {
                    // Page 1 is fetched here only to read the total; the parallel pass below
                    // fetches and saves it again.
                    Result = QueryNeedSyncDataByPager(syncStatusEntity, CurrentIndex, QueryPageSize);
                    if (Result.Response == null)
                    {
                        return false;
                    }
                    int _total = SetTotalRecords(Result.Response);
                    totalPage = GetTotalPage(_total);
                }
                // A zero total gives zero pages, so nothing is saved and false is returned.
                if (totalPage <= 0)return false;

                IList<int> pageList = BuildPageNum(totalPage);
                // The counter is static, so all instances share it; it is reset here and increased
                // after each saved page, so progress is reported in completion order rather than
                // by page number.
                FictitiousPageCurIndex = 0;
                // The lambda receives a collection of page numbers and returns one success flag
                // per page, and s1 gathers those flags.
                var s1 = ParallelTask.Exec<int, Boolean>(p =>
                {
                    IList<Boolean> isSuccList=new List<Boolean>{};
                    foreach (var curpage in p)
                    {
                       var pageResult = QueryNeedSyncDataByPager(syncStatusEntity, curpage, QueryPageSize);
                       bool isSucc = SaveData(pageResult.Response,syncStatusEntity.IsFullSync);
                       isSuccList.Add(isSucc);
                       FictitiousPageCurIndex++;
                       if (PageChangeCallback != null)
                       {
                           PageChangeCallback.Invoke(FictitiousPageCurIndex, totalPage);
                       }
                    }
                    return isSuccList;
                }, pageList);

                // True when any page's SaveData reported an update.
                isUpdated = s1.Where(a => a).Count() > 0;
                #endregion
            }
            else
            {
                #region 单个下载_非商品基础
                do
                {
                    Result = QueryNeedSyncDataByPager(syncStatusEntity, CurrentIndex, QueryPageSize);
                    if (Result.Response == null)
                    {
                        // A null response on any page returns false, even if earlier pages were
                        // saved.
                        return false;
                    }
                    int total = SetTotalRecords(Result.Response);
                    // A zero total on any page ends the loop; on page 1 it leaves isUpdated false.
                    if (total == 0)
                    {
                        //第一页就没更新数据
                        break;
                    }
                    // Recomputed from each page's total, e.g. 65 records at 30 per page give
                    // ceil(2.17) = 3 pages.
                    totalPage = int.Parse(Math.Ceiling(total * 1d / QueryPageSize).ToString());
                    bool isUpdateSucccess = SaveData(Result.Response,syncStatusEntity.IsFullSync);
                    // Once a page reports an update, later pages returning false do not reset it.
                    if (!isUpdated)
                    {
                        isUpdated = isUpdateSucccess;
                    }
                    if (totalPage > 1)
                    {
                        System.Threading.Thread.Sleep(GetPagerSheepTime);
                    }
                    //执行进度回调
                    if (PageChangeCallback != null && total > 0)
                    {
                        PageChangeCallback.Invoke(CurrentIndex, totalPage);
                    }
                    // With 3 pages the loop runs for pages 1, 2 and 3 and stops when CurrentIndex
                    // reaches 4.
                    CurrentIndex++;
                } while (totalPage >= CurrentIndex);
                #endregion
            }
            return isUpdated;
        }

        /// <summary>
        /// Builds the page numbers 1 through totalPage, e.g. 3 gives [1, 2, 3]; zero or less gives
        /// an empty list.
        /// </summary>
        private IList<int> BuildPageNum(int totalPage)
        {
            IList<int> pageList = new List<int> { };
            for (int i = 1; i <= totalPage; i++)
            {
                pageList.Add(i);
            }
            return pageList;
        }
        private int GetTotalPage(int totalNum)
        {
            // Rounds up so a partial page counts, e.g. 61 records at 30 per page give 3 pages; 0
            // records give 0.
            int totalPage = (int)Math.Ceiling(totalNum * 1d / QueryPageSize);
            return totalPage;
        }

        private static int FictitiousPageCurIndex = 0;
    }
}
