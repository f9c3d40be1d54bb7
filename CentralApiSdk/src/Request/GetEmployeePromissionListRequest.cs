/*
 * Asks central.employeeinfo.getemployeepromissionlist for one page of results for a UserId, with
 * GetEmployeePromissionListResponse as the result type.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 获取自己和下属门店员工权限
    /// </summary>
    public class GetEmployeePromissionListRequest : BaseWelreraRequest<GetEmployeePromissionListResponse>
    {
        /// <summary>
        /// UserId is a string, so a null value reaches Add as null, while the int paging values are
        /// 0 when left unset.
        /// </summary>
        public string UserId { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            textParams.Add("userid", this.UserId);
            textParams.Add("pageno", this.PageNo);
            textParams.Add("pagesize", this.PageSize);

            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.employeeinfo.getemployeepromissionlist";
        }
    }

}
