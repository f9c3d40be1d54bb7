/*
 * Fetches the store list for a login user from the central API and maps each store to a local
 * StoreEntity holding its ID and name. The client and auth token are captured once at
 * construction.
 */
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System.Collections.Generic;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    public class QueryStoreOneGroup
    {
        IWelreraClient client = null;
        private string userToken = string.Empty;
        public QueryStoreOneGroup()
        {
            client = ClientUtils.CreateClient();
            userToken = CurrentAuthHelper.CurrentUser.AuthToken;
        }
        public List<StoreEntity> GetGoodsStock(ulong loginUserId=0)
        {
            GetStoreOneGroupRequest request = new GetStoreOneGroupRequest();
            request.loginUserId = loginUserId;
            WelreraResult<GetStoreOneGroupResponse> response = client.Execute(request, userToken);
            // A null result, a null response or a false Status all yield an empty list rather than
            // an error.
            if (response != null && response.Response != null)
            {
                if (response.Response.Status)
                {
                    var newRtn = response.Response.Stores;
                    return BuilderEntity(newRtn);
                }
               
            }
            
            return new List<StoreEntity>() ;
        }

        public List<StoreEntity> BuilderEntity(List<StoreFromApiEntity> list)
        {
            List<StoreEntity> storeList = new List<StoreEntity>();
            // The list must not be null, because a null Stores on a successful response throws
            // here.
            foreach (var v in list)
            {
                StoreEntity item = new StoreEntity();
                item.ID = v.StoreId.ToString();
                item.StoreName = v.StoreName;
                // StoreCode is set to an empty string for every mapped store.
                item.StoreCode = "";
                storeList.Add(item);
            }
            return storeList;
        }

    }
}
