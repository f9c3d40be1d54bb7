/*
 * Loads a VIP member by member ID from the central API, together with the member's point rules,
 * and maps it onto a local CustomerEntity. The two-argument Excute checks connectivity first, and
 * the offline path returns null. OnlineExcute sends the member ID plus the UserCardId property,
 * which must be set on the instance beforehand. On success it also stores the returned VipRules in
 * the public vipPointRules field, so callers read the rules from the same instance after the call.
 * An error message containing "token" is raised as an exception, while other errors lead to the
 * result check below.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    /// <summary>
    /// 根据会员Id读取会员信息及会员的第二卡
    /// </summary>
    public class GetVipMember : IOnlineOffline<Welrera.Retail.Entity.CustomerEntity, string>
    {
        /// <summary>
        /// Written only on a successful call, so after an error it still holds the rules from an
        /// earlier call on this instance, or an empty result.
        /// </summary>
        public CentralApiSdk.WelreraResult<CentralApiSdk.Response.GetMemberPointsPulesResponse> vipPointRules = new WelreraResult<GetMemberPointsPulesResponse>();

        /// <summary>
        /// Sent with every online lookup, so set it before calling Excute or OnlineExcute.
        /// </summary>
        public string UserCardId { get; set; }//会员2号卡

        public CustomerEntity Excute(string request, bool allowOffLine)
        {
            if (ClientUtils.ServerConnected())
            {
                return Excute(request);
            }
            else if (allowOffLine)
            {
                return OfflineExcute(request);
            }
            else
            {
                return null;
            }
        }

        public Welrera.Retail.Entity.CustomerEntity Excute(string request)
        {
            return OnlineExcute(request);
        }

        public Welrera.Retail.Entity.CustomerEntity OnlineExcute(string request)
        {
            GetVipMemberByIdWithVipRulesRequest regquest = new CentralApiSdk.Request.GetVipMemberByIdWithVipRulesRequest();
            regquest.VipMemberId = request;
            regquest.UserCardId = UserCardId;

            IWelreraClient Client = ClientUtils.CreateClient();

            // On an error this freshly built response is never replaced, so the check below
            // decides the result from its VipMemberInfo.
            GetVipMemberByIdWithVipRulesResponse QueryResponse = new GetVipMemberByIdWithVipRulesResponse();

            var result = Client.Execute<GetVipMemberByIdWithVipRulesResponse>(regquest, CurrentAuthHelper.CurrentUser.AuthToken);

            if (result.IsError)
            {
                Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", "GetVipMemberById", result.ErrorCode, result.ErrorMessage, result.RequestId));
                // string.Contains is case-sensitive here, so only messages with lowercase "token"
                // become the user-facing exception; other errors fall through to the null check.
                if (result.ErrorMessage.Contains("token"))
                    throw new Exception("会员访问失败，请稍后重试");
            }
            else
            {
                QueryResponse = result.Response;

                // Side effect read by callers through vipPointRules, separate from the returned
                // customer.
                vipPointRules.Response = result.Response.VipRules;
            }

            if (QueryResponse == null || QueryResponse.VipMemberInfo == null)
            {
                return null;
            }
            else
            {
                CustomerEntity customer = new CustomerEntity();
                Customer vip = QueryResponse.VipMemberInfo;

                // Numeric IDs from the API are stored as strings on the local entity.
                customer.CustomerID = vip.VipMemberCardID.ToString();
                // The status is stored as its GetHashCode value; for an enum that is its
                // underlying integer value.
                customer.CardStatus = vip.CardStatus.GetHashCode();
                customer.CardTypeID = vip.CardTypeID.ToString();
                customer.Discount = vip.Discount;
                customer.HandOutDate = vip.HandOutDate;
                customer.Number = vip.Number;
                customer.Points = vip.Points;
                customer.ValidDate = vip.ValidDate;
                customer.Balance = vip.Balance;
                customer.CardNumber = vip.CardNumber;
                customer.HolderID = vip.HolderID;
                customer.ModifiedTime = vip.ModifiedTime;
                customer.PhoneNumber = vip.PhoneNumber;
                customer.CustomerName = vip.CustomerName;
                customer.Deleted = vip.IsDeleted;
                customer.HasPassWord = vip.HasPassWord;
                return customer;
            }
        }

        public Welrera.Retail.Entity.CustomerEntity OfflineExcute(string request)
        {
            return null;
        }
    }
}
