/*
 * Wraps the serial-number lookups and checks on the central API. Each method sends its request
 * with the current user's auth token through one client created in the constructor and returns the
 * result unchanged. Only GetPtypeBySnno catches exceptions and turns them into null; the other
 * methods let client exceptions reach the caller.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;

namespace Welrera.Retail.Services.Core.Biz
{
    public class SerialnoBiz
    {
        /// <summary>
        /// Shared by every method; created once per instance.
        /// </summary>
        IWelreraClient client;
        public SerialnoBiz()
        {
            client = ClientUtils.CreateClient();
        }

        /// <summary>
        /// 获取对已出库的序列好进行场所内编号
        /// 权限：门店和运营方
        /// </summary>
        /// <returns></returns>
        public WelreraResult<GetPtypeBySnnoResponse> GetPtypeBySnno(GetPtypeBySnnoRequest request)
        {
            // Any exception from the client becomes a null return, so callers of this method must
            // check for null as well as IsError.
            try
            {
                return client.Execute<GetPtypeBySnnoResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region 检查商品的序列号是否已经被其他商品使用
        /// <summary>
        /// 检查商品的序列号是否已经被其他商品使用，只有云端发出的序列号才调用这个接口
        /// 权限：门店和巨二
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public WelreraResult<CheckSnnoUsedTypeResponse> GetInStockSnnos(CheckSnnoUsedTypeRequest request)
        {
            // No exception handling: client failures propagate to the caller.
            return client.Execute<CheckSnnoUsedTypeResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);
        }
        #endregion

        #region 检测商品序列号是否属于同个商品
        /// <summary>
        /// 检测商品序列号是否属于同个商品
        /// 权限：门店和巨二
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public WelreraResult<CheckSamePtypeSnnoResponse> CheckSamePtypeSnno(CheckSamePtypeSnnoRequest request)
        {
            // The request and result pass straight through, with the token read from the current
            // user on each call.
            return client.Execute<CheckSamePtypeSnnoResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);
        }
        #endregion

        /// <summary>
        /// 平台退货通过序列号获取商品信息(退货)
        /// </summary>
        /// <returns></returns>
        public WelreraResult<GetRefundPtypeBySnnoResponse> GetRefundPtypeBySnno(GetRefundPtypeBySnnoRequest request)
        {
            // The request and result pass straight through, with the token read from the current
            // user on each call.
            return  client.Execute<GetRefundPtypeBySnnoResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);
        }

         /// <summary>
        /// 批量获取商品信息(退货)
        /// </summary>
        /// <returns></returns>
        public WelreraResult<GetSnnosResponse> GetSnnoList(GetSnnosRequest request)
        {
            // Batch lookup; any exception propagates to the caller.
            return client.Execute<GetSnnosResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);

        }
    }
}
