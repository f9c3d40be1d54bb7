/*
 * Serves the order notice screens by counting unsent delivery orders, listing orders for a query,
 * and sending verify or delivery requests. Each operation checks the server connection first. It
 * then builds a fresh query or send object and runs it through a new SyncFactory made from the
 * company id and token captured at construction. Listing throws on failure, counting logs errors
 * and returns 0, and verifying reports failure through a bool and an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralApiSdk.Domain;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.Services.Core.Biz
{
    public class OrderNoticeBiz
    {
        private SyncFactory factory = null;
        private string companyId = null;
        private string authToken = null;

        public OrderNoticeBiz()
        {
            // Both values are captured once, so changes to the current user after construction do
            // not reach this instance's requests.
            companyId = CurrentAuthHelper.CurrentUser.CompanyID;
            authToken = CurrentAuthHelper.CurrentUser.AuthToken;  
        }

        /// <summary>
        /// 获取订单通需要显示的条数
        /// </summary>
        /// <returns>返回条数</returns>
        public int GetOrderNoticeCount(EshopDeliverQueryParam initPara)
        {
            if (!ClientUtils.ServerConnected())
            {
                Loger.WriteErrorLog("订单通---获取订单通数据时网络未连接！");
                return 0;
            }
            int count = 0;

            try
            {
                EshopDeliverQueryParam para = new EshopDeliverQueryParam();
                para.StoreId = CurrentAuthHelper.CurrentUser.StoreID;
                // Store and processing status are always the current store and unsent; from
                // initPara only SendType and the time range are taken.
                para.ProcessStatus = EshopDeliveryProcessStatus.UnSent;
                para.SendType = -1;
                
                if (initPara == null)
                {
                    // Default window runs from midnight seven days ago until now, so a call at
                    // 15:00 covers seven full days plus today's first fifteen hours.
                    para.BeginTime = DateTime.Now.AddDays(-7).Date;
                    para.EndTime = DateTime.Now;
                }
                else {
                    para.SendType = initPara.SendType;
                    para.BeginTime = initPara.BeginTime;
                    para.EndTime = initPara.EndTime;
                }

                // GetOrdersByCondition throws when there is no connection or the sync fails; the
                // catch below logs that and the method falls back to 0.
                List<EshopDeliverEntity> lst = this.GetOrdersByCondition(para);

                if (lst != null)
                {
                    return lst.Count;
                }
            }
            catch(Exception ex)
            {
                Loger.WriteErrorLog("订单通---查询订单通条数出错！", ex);
            }

            return count;
        }

        /// <summary>
        /// 根据条件查询单据数据
        /// </summary>
        /// <returns>返回查询结果</returns>
        public List<EshopDeliverEntity> GetOrdersByCondition(EshopDeliverQueryParam para)
        {
            if (!ClientUtils.ServerConnected())
            {
                Loger.WriteErrorLog("订单通---获取数据时网络未连接！");
                throw new Exception("订单通---获取数据时网络未连接！");
            }

            if (para == null) {
                Loger.WriteErrorLog("订单通---获取数据错误,查询参数为null！");
                throw new Exception("订单通---获取数据错误,查询参数为null！");
            }

            List<EshopDeliverEntity> lstEntity = new List<EshopDeliverEntity>();

            try
            {               
                // A new factory and query object per call means the query object's list starts
                // empty, so pages from earlier calls never mix in.
                factory = new SyncFactory(companyId, authToken);
                OrderNoticeQueryBiz queryBiz = new OrderNoticeQueryBiz(companyId, authToken);
                queryBiz.QueryPara = para;

                SyncResultEntity result = factory.SyncData(queryBiz, false);
                if (!result.IsSuccessed)
                {
                    Loger.WriteErrorLog("订单通---请求获取数接口失败：原因：" + result.ResMessage);
                    throw new Exception("订单通---请求获取数接口失败：原因：" + result.ResMessage);
                }

                // When the query object holds no list, null is returned instead of the empty list
                // created above.
                lstEntity = queryBiz.lstOrderNoticeEntity;
                
                if (lstEntity != null)
                {
                    // Orders are sorted newest first by TradeCreateTime and then numbered from 1,
                    // so with three orders the newest gets Index 1 and the oldest Index 3.
                    lstEntity = lstEntity.OrderByDescending(m => m.TradeCreateTime).ToList();
                    for (int i = 0; i < lstEntity.Count; i++)
                    {
                        lstEntity[i].Index = i+1;
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("订单通---【GetOrdersByCondition】获取数据异常：" + ex.Message);
                // The exception is logged once more with the method name and passed on to the
                // caller.
                throw ex;
            }

            return lstEntity;
        }

       /// <summary>
       /// 核销订单
       /// </summary>
       /// <param name="para">订单信息</param>
       /// <param name="errorMsg">错误信息</param>
       /// <returns>成功返回true，失败返回false</returns>
        public bool OrderVerify(EshopDeliverSendParam para,out string errorMsg)
        {
            // errorMsg stays empty whenever true is returned.
            errorMsg = string.Empty;
            if (!ClientUtils.ServerConnected())
            {
                Loger.WriteErrorLog("订单通---核销、配送订单时网络未连接！");
                errorMsg = "订单通---核销、配送订单时网络未连接！";
                return false;
            }

            if (para == null) {
                Loger.WriteErrorLog("订单通---核销订单出错，参数为null！");
                errorMsg = "订单通---核销订单出错，参数为null！";
                return false;
            }
            try
            {
                OrderNoticeSendBiz biz = new OrderNoticeSendBiz(companyId, authToken);
                biz.SendPara = para;

                factory = new SyncFactory(companyId, authToken);
                // The outcome depends on the factory's IsSuccessed; exceptions raised while
                // sending land in the catch below and also return false.
                SyncResultEntity result = factory.SyncData(biz, false);
                if (!result.IsSuccessed)
                {
                    errorMsg = ErrorMessageUtils.FormartErrorMsg("请求核销、配送订单接口失败" + result.ResMessage);
                    Loger.WriteErrorLog("订单通---请求核销、配送订单接口失败:" + result.ResMessage);
                    return false;
                }
            }
            catch(Exception ex)
            {
                errorMsg = "订单通---【OrderVerify】核销订单异常：" + ex.Message;
                Loger.WriteErrorLog("订单通---【OrderVerify】核销订单异常：" + ex.Message);
                return false;
            }

            return true;
        }


    }
}
