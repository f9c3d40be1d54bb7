/*
 * Fetches transfer bills from the central API page by page for the current store and collects them
 * in lstOrderInoutEntity. GetOrderInOutTotal builds QueryPara and reads only the reported total.
 * QueryNeedSyncDataByPager then reuses that same QueryPara, changing only its page number and
 * size, so it returns null until QueryPara has been set by that call or by a caller. SaveData
 * appends each page's bills, so the list grows across the pages of one run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Services.Core.Biz
{
    public class OrderInOutListBiz : CommonListPagerSyncBiz<GetTransBillsResponse>
    {
        /// <summary>
        /// 每次查询间隔时间
        /// </summary>
        protected override int GetPagerSheepTime
        {
            // Zero requests no interval between consecutive page queries.
            get { return 0; }
        }

        /// <summary>
        /// 接收查询到的订单数据
        /// </summary>
        public List<TransBillEntity> lstOrderInoutEntity { get; private set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; private set; }

        /// <summary>
        /// 查询条件参数
        /// </summary>
        public GetTransBillRequest QueryPara { get; set; }


        /// <summary>
        /// 调拨单查询业务构造函数
        /// </summary>
        /// <param name="companyId">连锁ID</param>
        /// <param name="userToken">登录token</param>
        /// <param name="callback">回调函数</param>
        public OrderInOutListBiz(string companyId, string userToken, Action<int,int> callback)
            : base(companyId, userToken, callback)
        {

        }


        /// <summary>
        /// 查询页大小
        /// </summary>
        protected override int QueryPageSize
        {
            get
            {
                // Thirty rows per page; GetOrderInOutTotal also sets 30 directly, but
                // QueryNeedSyncDataByPager overwrites PageSize with whatever pageSize it is given.
                return 30;
            }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        public override SyncType GetSyncType
        {
            get { return SyncType.OrderNoticeQuery; }
        }

        /// <summary>
        /// 获取满足条件的数据总条数
        /// </summary>
        /// <returns>查询数据条数</returns>
        public int GetOrderInOutTotal()
        {
            //构造获取总条数的查询条件
            QueryPara = new GetTransBillRequest();
            QueryPara.EndDate = DateTime.Now;
            // Starting at the Unix epoch with EndDate at the current time makes the range cover
            // every bill up to now.
            QueryPara.StartDate = Convert.ToDateTime("1970-01-01 00:00:00");  
            QueryPara.AuditState = 0;
            // Convert.ToUInt64 throws if StoreID cannot be represented as an unsigned 64-bit
            // value.
            QueryPara.StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID);
            QueryPara.PageSize = 30;
            QueryPara.PageNo = 1;
            // Only TotalResults of this first page is used; its bills are not saved here, and
            // QueryPara stays set for later paging.
            WelreraResult<GetTransBillsResponse> httpResult = ClientExcute(QueryPara, userToken);
            if (httpResult == null || httpResult.Response == null)
            {
                // A missing result or response reports zero bills rather than failing.
                return 0;
            }
            else
            {
                GetTransBillsResponse result = httpResult.Response;
                return result.TotalResults;
            }

        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="syncStatusEntity">当前操作状态实体</param>
        /// <param name="pageIndex">访问分页下标，从1开始</param>
        /// <param name="pageSize">分页大小</param>
        /// <returns>如果查询到数据，返回不为null的结果，如果没有需要同步的数据，返回null</returns>    

        public override WelreraResult<GetTransBillsResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            // Without QueryPara there is nothing to query, so null is returned, which the method's
            // contract reads as no data to sync.
            if (QueryPara == null) return null;

            //设置分页大小
            QueryPara.PageSize = pageSize;
            //设置下标
            QueryPara.PageNo = pageIndex;

            //发送请求
            WelreraResult<GetTransBillsResponse> result = ClientExcute(QueryPara, userToken);
            if (result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// 设置查询结果总数
        /// </summary>
        /// <param name="result">查询返回结果</param>
        /// <returns></returns>
        protected override int SetTotalRecords(GetTransBillsResponse result)
        {
            return result.TotalResults;
        }

        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="Result">云端返回的数据信息</param>
        /// <param name="isFullSync">是否是全同步标志位</param>
        /// <returns>是否成功</returns>
        public override bool SaveData(GetTransBillsResponse Result, bool isFullSync)
        {
            if (Result == null)
            {
                // A null page records the error message and reports failure without touching the
                // list.
                ErrorMsg = "查询出错，接口返回结果为空！";
                return false;                
            }
            // The first saved page creates the list and later pages append, so pages of 30, 30 and
            // 12 bills leave 72 in it; nothing here clears the list, so reusing one instance keeps
            // earlier bills.
            if (lstOrderInoutEntity != null)
            {
                lstOrderInoutEntity.AddRange(Result.TransBills.ToList());
            }
            else
            {
                lstOrderInoutEntity = Result.TransBills.ToList();
            }
            return true;
        }


       
    }
}
