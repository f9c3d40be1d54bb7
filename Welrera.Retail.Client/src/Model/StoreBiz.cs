/*
 * Reads the local store list for the current user's company ID, which is captured once when the
 * object is built.
 */
namespace Welrera.Retail.Client.Model
{
    using System.Collections.Generic;
    using Welrera.Retail.Client.DB;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Entity;

    public class StoreBiz
    {
        public StoreBiz()
        {
            ProfileId = CurrentAuthHelper.CurrentUser.CompanyID;
        }

        private string ProfileId;
        public List<StoreEntity> GetStoreList()
        {
            return new StoreDB().GetStoreList(ProfileId);
        }
    }
}
