/*
 * Sends one verify or delivery request for an order to the central API as a single-entity sync.
 * SendPara must be set first. QueryNeedSyncData wraps it in a request, returns null when it is
 * missing, and throws when the call returns nothing or the response reports failure. SaveData
 * turns a response into a bool and keeps the API message in ErrorMsg when the server refuses.
 */
using System;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using CentralApiSdk;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 发送订单核销、配送请求到服务端的业务类
    /// </summary>
    public class OrderNoticeSendBiz: CommonEntitySyncBiz<EShopDeliverSendResponse>
    {  
        /// <summary>
        /// 订单通核销、配送信息发送业务构造函数
        /// </summary>
        /// <param name="companyId">连锁ID</param>
        /// <param name="userToken">登录token</param>
        public OrderNoticeSendBiz(string companyId, string userToken)
            : base(companyId, userToken)
        {
          
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; private set; }

        /// <summary>
        /// 发送参数
        /// </summary>
        public EshopDeliverSendParam SendPara { get;  set; }


        /// <summary>
        /// 业务类型
        /// </summary>
        public override SyncType GetSyncType
        {
            get { return SyncType.OrderNoticeDeliver; }
        }

        /// <summary>
        /// 发送核销、配送订单请求
        /// </summary>
        /// <param name="syncStatusEntity">当前操作状态实体</param>
        /// <returns>正常返回请求结果，如果没有发送参数，返回null</returns>
        public override WelreraResult<EShopDeliverSendResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            EShopDeliverSendRequest request = new EShopDeliverSendRequest();
            if (SendPara == null) return null;
            request.SendParam = SendPara;

            //发送请求
            WelreraResult<EShopDeliverSendResponse> httpResult = ClientExcute(request, userToken);

            if (httpResult == null)
            {
                // A missing transport result is treated as a hard failure, not as nothing to send.
                throw new Exception("请求核销配送接口返回的结果为null");
            }

            EShopDeliverSendResponse result = httpResult.Response;

            // A failure reported by the API marks the result as an error carrying its message and
            // then throws; a null Response is returned as is.
            if (result != null && result.IsSuccess == false)
            {
                httpResult.IsError = true;
                httpResult.ErrorMessage = result.ErrMsg;
                throw new Exception("请求核销配送接口返回错误：" + result.ErrMsg);
            }

            return httpResult;
        }


        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="result">云端返回的数据信息</param>
        /// <param name="isFullSync">是否是全同步标志位</param>
        /// <returns>是否成功</returns>
        public override bool SaveData(EShopDeliverSendResponse result, bool isFullSync)
        {
            // A null response counts as a failed request, and ErrorMsg is left unchanged in that
            // case.
            if (result == null)
            {
                //请求失败
                return false;
            }
            if (result.IsSuccess == false)
            {
                ErrorMsg = result.ErrMsg;
                return false;
            }
            // True only when a response exists and its IsSuccess is not false.
            return true;
        }

       
    }
}
