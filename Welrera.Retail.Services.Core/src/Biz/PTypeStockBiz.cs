/*
 * Forwards a stock query to the API client, which is created once in the constructor, and sends
 * the current user's auth token with each call.
 */
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Utils;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 查询门店商品实时库存
    /// </summary>
    public class PTypeStockBiz
    {
        private IWelreraClient client;

        public PTypeStockBiz()
        {
            client = ClientUtils.CreateClient();
        }

        /// <summary>
        /// 获取商品库存
        /// </summary>
        public WelreraResult<GoodStockResponse> GetGoodStock(GoodStockhRequest request)
        {
            // The token is read on every call, so it belongs to whoever is logged in at that
            // moment.
            return client.Execute(request, CurrentAuthHelper.CurrentUser.AuthToken);
        }
    }
}
