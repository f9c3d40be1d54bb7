/*
 * Sends one member points transaction (points redeemed, amount offset and points awarded) to the
 * server through VipMemberConsumeBiz, using the signed-in user's company and auth token, and logs
 * before and after the call. A failed response is turned into an exception, and messages
 * mentioning a token or insufficient points are rethrown with user-facing text. The method returns
 * true only when the server reports the whole upload as AllSuccessed.
 */
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Interface;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Linq;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common;

namespace Welrera.Retail.Services.Core.Impl.SaveCustomer
{
    public class VipMemberConsumeSaveImpl
    {
        public bool OnlineSave(CustomerConsumeEntity request, string orderid = null)
        {
            VipMemberConsumeBiz biz = new VipMemberConsumeBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);

            VipMemberConsumeResponse response = new VipMemberConsumeResponse();
            try
            {
                Loger.WriteErrorLog($"保存会员积分开始,orderid:{orderid}，抵扣积分：{request.PointsExChange}，抵扣金额：{request.PointsExTotal},赠送积分：{request.Points}");
                // The true flag and orderid are passed straight to UploadData; a response with
                // isSuccess false is thrown as an exception so the catch block below can remap its
                // message.
                response = biz.UploadData(request, true, orderid);
                if (response.isSuccess)
                {
                    Loger.WriteErrorLog($"保存会员积分成功,orderid:{orderid}");
                }
                else
                {
                    throw new Exception(response.ErrorMsg);
                }

            }
            catch (Exception ex)
            {
                //token失效了
                if (ex.Message.Contains("token")) throw new Exception("会员访问失败，请稍后重试");
                // The checks run in order, so a message containing both "token" and the
                // insufficient-points text gets the token message; only unmatched errors are
                // logged before being rethrown.
                if (ex.Message.Contains("积分不足")) throw new Exception("积分不足,线上会员不允许积分为负");
                Loger.WriteErrorLog("保存会员积分出错" , ex);
                throw ex;
            }

            // Reached only when isSuccess was true, yet the result is still false unless
            // ResultType is exactly AllSuccessed.
            return response.ResultType == SyncResultType.AllSuccessed;
        }
    }
}
