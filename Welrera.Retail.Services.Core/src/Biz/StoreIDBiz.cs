/*
 * Asks the central server for the store ID bound to the account and keeps it in the StoreID
 * property. QueryNeedSyncData ignores the sync status and sends a plain request, and SaveData only
 * copies the answer into memory.
 */
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Services.Core.Entity;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 获取当前账号绑定的门店ID，0表示未绑定
    /// </summary>
    public class StoreIDBiz : CommonEntitySyncBiz<GetStoreIDResponse>
    {
        /// <summary>
        /// 门店ID
        /// </summary>
        public ulong StoreID { get; set; }

        public StoreIDBiz(string companyId, string userToken)
            : base(companyId, userToken)
        {
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.StoreID; }
        }

        public override WelreraResult<GetStoreIDResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            return ClientExcute(new GetStoreIDRequest(), userToken);
        }

        public override bool SaveData(GetStoreIDResponse result, bool isFullSync)
        {
            // Nothing is written to the database, so the ID lives only on this instance. True is
            // returned for any ID, 0 included.
            StoreID = result.StoreID;
            return true;
        }
    }
}
