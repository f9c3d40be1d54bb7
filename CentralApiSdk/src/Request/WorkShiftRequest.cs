/*
 * Uploads shift handover data: the list of WorkShiftRequestEntity records is serialized to one
 * JSON string under the key workshifts, extra otherParams entries are appended, and the API name
 * is fixed.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 交接班请求
    /// </summary>
    public class WorkShiftRequest : BaseWelreraRequest<WorkShiftResponse>
    {
        /// <summary>
        /// 交接班数据
        /// </summary>
        public List<WorkShiftRequestEntity> WorkShifts { set; get; }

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
            // All shift records go in a single parameter, so one request carries the whole batch
            // rather than one shift per call.
            parameters.Add("workshifts", WorkShifts.ToJson());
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
            return "central.workshift.addworkshift";
        }
    }
}
