/*
 * Handles member stored-value recharge by count. The caller sets request, then QueryNeedSyncData
 * sends it and keeps the reply in respone, flagging the result as an error when the reply is
 * missing or its isSuccess is false. SaveData only keeps the reply and never touches the database.
 */
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;


namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 储值时间.
    /// </summary>
    public class CustomerTimeRechargeBiz : CommonEntitySyncBiz<VipMemberRechargeNumberResponse>
    {
        public CustomerTimeRechargeBiz(string companyId, string userToken)
            : base(companyId, userToken)
        {
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.CustomerRecharge; }
        }

        public VipMemberRechargeNumberResponse respone { get; set; }


        public VipMemberRechargeNumberRequest request { get; set; }

        public override WelreraResult<VipMemberRechargeNumberResponse> QueryNeedSyncData(Welrera.Retail.Services.Core.Entity.SyncCurrentStatusEntity syncStatusEntity)
        {
            if (this.request == null)
            {
                // With no request set by the caller, null is returned and nothing is sent.
                return null;
            }

            var response = ClientExcute(request, this.userToken);
            // A null result is replaced by a synthetic 404 error, whose Response, and so respone,
            // stays null.
            if (response == null)
            {
                response = new WelreraResult<VipMemberRechargeNumberResponse>();
                response.IsError = true;
                response.ErrorMessage = "未请求到数据,返回数据为空.";
                response.ErrorCode = 404;
            }

            this.respone = response.Response;
            var user = response.Response;
            // A failed reply copies only its Message into the result; ErrorCode keeps whatever the
            // service returned.
            if (user != null && !respone.isSuccess)
            {
                response.IsError = true;
                response.ErrorMessage = user.Message;
            }

            return response;
        }

        /// <summary>
        /// 保存远程数据至本地数据
        /// </summary>
        /// <param name="result">响应数据</param>
        /// <param name="isFullSync">是否全量更新</param>
        public override bool SaveData(VipMemberRechargeNumberResponse result, bool isFullSync)
        {
            this.respone = result;
            return true;
        }
    }
}
