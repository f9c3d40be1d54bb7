/*
 * Runs one pay-password request for a VIP member through the entity sync framework. The request is
 * supplied in the constructor. QueryNeedSyncData sends it with the user token and keeps the
 * server's reply on the instance. SaveData stores nothing and reports success, so the reply is
 * only available through the response property.
 */
namespace Welrera.Retail.Services.Core.Biz
{
    using CentralApiSdk;
    using CentralApiSdk.Domain;
    using CentralApiSdk.Request;
    using CentralApiSdk.Response;
    using Welrera.Retail.Common;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Common.Utils;
    using Welrera.Retail.Services.Core.Utils;
    using Dapper;
    using Dapper.Contrib.Extensions;
    using Entity;
    using Welrera.Retail.Common.Helper;
    using Welrera.Retail.Entity;

    public class VipMemberPaypassBiz : CommonEntitySyncBiz<VipMemberPayPassWordResponse>
    {
        public VipMemberPayPassWordRequest request { get; set; }
        public VipMemberPayPassWordResponse response { get; set; }

        public VipMemberPaypassBiz(string companyId, string userToken,VipMemberPayPassWordRequest request)
            : base(companyId, userToken) { this.request = request; }

        /// <summary>
        /// 当前同步类型
        /// </summary>
        public override SyncType GetSyncType
        {
            get { return SyncType.VipMemberPaypass; }
        }

        /// <summary>
        /// 从远程服务器上查询，指定的最后同步时间，获取该同步时间之后的数据
        /// </summary>
        /// <param name="syncStatusEntity"></param>
        /// <returns></returns>
        public override WelreraResult<VipMemberPayPassWordResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {

            // With no request, this returns null instead of a result object, and the sync status
            // argument is never used.
            if (this.request == null) return null;

            var result = this.ClientExcute(request, this.userToken);

            // The reply is kept so callers can read it after the sync run.
            this.response = result.Response;

            return result;


        }

        /// <summary>
        /// 数据保存
        /// </summary>
        /// <param name="result"></param>
        /// <param name="isFullSync">是否全同步</param>
        /// <returns></returns>
        public override bool SaveData(VipMemberPayPassWordResponse result, bool isFullSync)
        {
          
           // Nothing is written locally, and the call reports true whatever it is given.
           return true;

        }
        }

    }
