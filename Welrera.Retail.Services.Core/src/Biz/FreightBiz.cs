/*
 * Sends freight-method queries and the three receipt delivery settings (pickup store, delivery
 * method, freight) to the central API and returns each result unchanged. All four methods share
 * one client, which is created in the constructor. Each call reads the auth token from the current
 * user at the moment it runs. No method catches exceptions, so client failures reach the caller.
 */
using CentralApiSdk;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Utils;

namespace Welrera.Retail.Services.Core.Biz
{
    public class FreightBiz
    {
        /// <summary>
        /// Created once per instance and reused by every method below.
        /// </summary>
        IWelreraClient client;
        public FreightBiz()
        {
            client = ClientUtils.CreateClient();
        }

        #region 运费方式查询
        /// <summary>
        /// 运费方式查询
        /// </summary>
        /// <returns></returns>
        public WelreraResult<FreightGetResponse> GetFreightList(FreightGetRequest request)
        {
            // The token is read from CurrentAuthHelper on each call, not captured at construction,
            // so a change of user between calls is picked up.
            WelreraResult<FreightGetResponse> result = client.Execute<FreightGetResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);
            return result;
        }
        #endregion

        #region 零售小票收运设置，统一提货门店设置
        /// <summary>
        /// 零售小票收运设置，统一提货门店设置
        /// 权限：运营方
        /// </summary>
        /// <returns></returns>
        public WelreraResult<EShopDeliverModifyStoreResponse> EshopDeliverModifyStore(EShopDeliverModifyStoreRequest request)
        {
            // Result is passed back as is; the caller checks IsError and ErrorMessage.
            WelreraResult<EShopDeliverModifyStoreResponse> result = client.Execute<EShopDeliverModifyStoreResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);
            return result;
        }
        #endregion

        #region 零售小票收运设置，统一收运方式设置
        /// <summary>
        /// 零售小票收运设置，统一收运方式设置
        /// 权限：运营方
        /// </summary>
        /// <returns></returns>
        public WelreraResult<EShopDeliverModifySendTypetResponse> EshopDeliverModifySendType(EShopDeliverModifySendTypeRequest request)
        {
            // Same pattern as the other setting calls: one request with the current user's token.
            WelreraResult<EShopDeliverModifySendTypetResponse> result = client.Execute<EShopDeliverModifySendTypetResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);
            return result;
        }
        #endregion

        #region 零售小票收运设置，统一运费设置
        /// <summary>
        /// 零售小票收运设置，统一运费设置
        /// 权限：运营方
        /// </summary>
        /// <returns></returns>
        public WelreraResult<EShopDeliverModifyFreightResponse> EshopDeliverModifyFreight(EShopDeliverModifyFreightRequest request)
        {
            // Same pattern as the other setting calls: one request with the current user's token.
            WelreraResult<EShopDeliverModifyFreightResponse> result = client.Execute<EShopDeliverModifyFreightResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);
            return result;
        }
        #endregion
    }
}
