/*
 * Reads one system setting from the server that says whether order bills must be audited. The
 * constructor takes the client and the current user's token once. GetSysDataList sends a config
 * request, picks the requireOrderBillAudited entry and turns it into a bool.
 */
using System;
using System.Linq;
using CentralApiSdk;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Common.Utils;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    public class GetSysDataInfo
    {
        
        private string userToken;
        private IWelreraClient client = null;
        public GetSysDataInfo()
        {
            client = ClientUtils.CreateClient();
            userToken = CurrentAuthHelper.CurrentUser.AuthToken;
        }

        public bool GetSysDataList()
        {
            bool result = false;
            string isattestation = string.Empty;
            try
            {
                SysConfigDataRequest req = new SysConfigDataRequest()
                {
                    LastSyncTime = Welrera.Retail.Common.Helper.TimeHelper.ToGmtTimestampDelay(DateTime.Now)
                };
                WelreraResult<SysConfigDataResponse> response = client.Execute<SysConfigDataResponse>(req, userToken);
                // A missing response or config list leaves the value empty, which gives false.
                if (response !=null && response.Response != null && response.Response.SysConfigList != null)
                {
                    isattestation = response.Response.SysConfigList.Where(p => p.SubName == "requireOrderBillAudited").Select(p => p.SubValue).FirstOrDefault();
                }
                if (!string.IsNullOrEmpty(isattestation))
                {
                    // Any non-zero number means true. A non-numeric value throws here and is
                    // rethrown by the catch below.
                    result = Convert.ToInt32(isattestation) == 0 ? false : true;
                }
            }
            catch (Exception ex)
            {
                string mess = string.Format("获取审核配置信息异常:" + ex.Message);
                // Only the original exception's message is carried into the new exception.
                throw new Exception(mess);
            }
            return result;
        }

    }
}
