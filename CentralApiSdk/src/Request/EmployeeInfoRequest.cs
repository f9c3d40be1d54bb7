/*
 * Requests a page of employees through central.employeeinfo.getemployees, passing LastSyncTime as
 * a plain long beside PageNo and PageSize.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 增量同步员工
    /// </summary>
    public class EmployeeInfoRequest : BaseWelreraRequest<EmployeeInfoResponse>
    {
        /// <summary>
        /// Because this is a long and not a DateTime, no date conversion happens in this class, and
        /// the caller chooses the unit of the value.
        /// </summary>
        public long LastSyncTime { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            textParams.Add("lastsynctime", this.LastSyncTime);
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
            return "central.employeeinfo.getemployees";
        }
    }

}
