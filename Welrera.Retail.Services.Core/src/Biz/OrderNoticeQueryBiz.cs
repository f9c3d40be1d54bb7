/*
 * Queries delivery orders from the central API page by page and collects them in
 * lstOrderNoticeEntity. QueryPara must be set before paging. Each page wraps that same parameter
 * object in a new request with its own page number and size. Transport or API failures surface as
 * exceptions from QueryNeedSyncDataByPager and SaveData. GetOrdersCount is a separate one-row
 * request that only reads the reported total for the last seven days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralApiSdk.Domain;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common.Business;
using CentralApiSdk;

namespace Welrera.Retail.Services.Core.Biz
{
    public class OrderNoticeQueryBiz : CommonListPagerSyncBiz<EshopDeliverQueryResponse>
    {
        /// <summary>
        /// 接收查询到的订单通单据
        /// </summary>
        public List<EshopDeliverEntity> lstOrderNoticeEntity { get; private set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; private set; }

        /// <summary>
        /// 查询参数
        /// </summary>
        public EshopDeliverQueryParam QueryPara { get; set; }


        /// <summary>
        /// 订单通查询业务构造函数
        /// </summary>
        /// <param name="companyId">连锁ID</param>
        /// <param name="userToken">登录token</param>
        /// <param name="callback">回调函数</param>
        public OrderNoticeQueryBiz(string companyId, string userToken, Action<int, int> callback)
            : base(companyId, userToken, callback)
        {

        }

        /// <summary>
        /// Shorthand constructor with no progress callback.
        /// </summary>
        public OrderNoticeQueryBiz(string companyId, string userToken)
            : this(companyId, userToken, null)
        {

        }


        /// <summary>
        /// 查询页大小
        /// </summary>
        protected override int QueryPageSize
        {
            get
            {
                return 10;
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
        /// 获取满足要显示的订单通单据条数
        /// </summary>
        /// <returns>显示在订单通中的单据总数</returns>
        public int GetOrdersCount()
        {
            EshopDeliverQueryParam para = new EshopDeliverQueryParam();
            // Same fixed filter as OrderNoticeBiz's default count: current store, unsent, SendType
            // -1 (marked as all states), and from midnight seven days ago until now.
            para.StoreId = CurrentAuthHelper.CurrentUser.StoreID;
            para.ProcessStatus = EshopDeliveryProcessStatus.UnSent;  //未处理
            para.SendType = -1; //单据状态为全部

            para.BeginTime = DateTime.Now.AddDays(-7).Date;
            para.EndTime = DateTime.Now;

            EshopDeliverQueryRequest request = new EshopDeliverQueryRequest();
            request.QueryParam = para;
            // One row per page suffices because only TotalResults is read; the returned order
            // itself is discarded.
            request.PageSize = 1;
            request.PageNo = 1;

            WelreraResult<EshopDeliverQueryResponse> httpResult = ClientExcute(request, userToken);
            if (httpResult == null || httpResult.Response == null)
            {
                // A missing result or response counts as zero orders.
                return 0;
            }
            else
            {
                return httpResult.Response.TotalResults;
            }

        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="syncStatusEntity">当前操作状态实体</param>
        /// <param name="pageIndex">访问分页下标，从1开始</param>
        /// <param name="pageSize">分页大小</param>
        /// <returns>如果查询到数据，返回不为null的结果，如果没有需要同步的数据，返回null</returns>    

        public override WelreraResult<EshopDeliverQueryResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            EshopDeliverQueryRequest request = new EshopDeliverQueryRequest();
            // No QueryPara means nothing to page through, so null is returned.
            if (QueryPara == null) return null;
            // Every page shares this one QueryPara object; only PageSize and PageNo differ from
            // request to request.
            request.QueryParam = QueryPara;

            //设置分页大小
            request.PageSize = pageSize;
            //设置下标
            request.PageNo = pageIndex;

            //发送请求
            WelreraResult<EshopDeliverQueryResponse> httpResult = ClientExcute(request, userToken);
            if (httpResult == null)
            {
                // A null transport result becomes an exception rather than being treated as no
                // data.
                throw new Exception("请求数据查询接口返回的结果为null");
            }

            EshopDeliverQueryResponse result = httpResult.Response;
            
            // A response reporting failure marks the result as an error with the API message
            // before throwing; a null Response passes through unchecked.
            if (result != null && result.IsSuccess == false)
            {
                httpResult.IsError = true;
                httpResult.ErrorMessage = result.ErrMsg;
                throw new Exception("请求数据查询接口返回错误：" + result.ErrMsg);
            }
            return httpResult;
        }

        /// <summary>
        /// 设置查询结果总数
        /// </summary>
        /// <param name="result">查询返回结果</param>
        /// <returns></returns>
        protected override int SetTotalRecords(EshopDeliverQueryResponse result)
        {
            return result.TotalResults;
        }

        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="Result">云端返回的数据信息</param>
        /// <param name="isFullSync">是否是全同步标志位</param>
        /// <returns>是否成功</returns>
        public override bool SaveData(EshopDeliverQueryResponse Result, bool isFullSync)
        {
            if (Result == null)
            {
                // Unlike OrderInOutListBiz, a null page throws instead of returning false.
                throw new Exception("查询出错，接口返回结果为空！");
            }
            if (Result.IsSuccess == false)
            {
                ErrorMsg = Result.ErrMsg;
                // A failed page discards everything gathered so far, so callers see null rather
                // than a partial list.
                lstOrderNoticeEntity = null;
                return false;
            }

            // Pages accumulate: the first creates the list and later ones append; OrderNoticeBiz
            // creates a fresh instance per query, so each query starts empty.
            if (lstOrderNoticeEntity != null)
            {
                lstOrderNoticeEntity.AddRange(Result.DeliverBillList.ToList());
            }
            else
            {
                lstOrderNoticeEntity = Result.DeliverBillList.ToList();
            }                        

            return true;
        }

       

    }
}
