/*
 * Sends modified member records: the whole Customer list is serialized to a single JSON string
 * under the key body, extra otherParams entries are appended, and the API name is fixed.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 会员修改请求
    /// </summary>
    public class ModifyVipMembersRequest : BaseWelreraRequest<ModifyVipMembersResponse>
    {
        /// <summary>
        /// 会员信息
        /// </summary>
        public List<Customer> Body { get; set; }
        
        /// <summary>
        /// 验证请求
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
            // ToJson comes from the CentralApiSdk.Util extensions; the list travels as one string
            // value because the returned dictionary maps strings to strings.
            parameters.Add("body", Body.ToJson());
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
            return "central.vipmember.modifyvipmembers";
        }
        
    }
}
