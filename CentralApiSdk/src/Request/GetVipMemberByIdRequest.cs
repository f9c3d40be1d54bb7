/*
 * Describes a lookup of one member by member id or card number: GetParameters puts both values
 * into a WelreraDictionary under lowercase keys, adds any extra parameters from otherParams, and
 * GetApiName returns the constant API name for the lookup.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
   /// <summary>
    /// 据会员id获取会员信息
   /// </summary>
    public class GetVipMemberByIdRequest : BaseWelreraRequest<GetVipMemberByIdResponse>
    {
        /// <summary>
        /// 会员id
        /// </summary>
        public string VipMemberId { get; set; }

       /// <summary>
        /// 会员卡号
       /// </summary>
        public string UserCardId { get; set; }

        /// <summary>
        /// 请求验证
        /// </summary>
        public override void Validate()
        {
          
        }

        /// <summary>
        /// 获得请求参数
        /// </summary>
        public override IDictionary<string, string> GetParameters()
        {
            var parameters = new WelreraDictionary();
            // Both identifiers are added together; this method does not pick between them, so the
            // caller sets whichever the lookup needs.
            parameters.Add("vipmemberid", VipMemberId);
            parameters.Add("usercardid", UserCardId);
            if (otherParams != null)
            {
                parameters.AddAll(otherParams);
            }
            return parameters;
        }

        /// <summary>
        /// api名称
        /// </summary>
        public override string GetApiName()
        {
            return "central.vipmember.getvipmemberbyid";
        }
    }
}
