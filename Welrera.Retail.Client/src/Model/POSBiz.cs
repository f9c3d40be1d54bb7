/*
 * Lists a store's POS terminals from the local database, filtered by the current user's company
 * ID; ExistUseablePos is true when that list is non-empty.
 */
using System.Collections.Generic;
using Welrera.Retail.Client.DB;
using Welrera.Retail.Common.Business;

using Welrera.Retail.Entity;

namespace Welrera.Retail.Client.Model
{
    public class POSBiz
    {
        public POSBiz()
        {
          
            // The company ID is read once here, so an instance built before login keeps the ID
            // that was current then.
            ProfileId = CurrentAuthHelper.CurrentUser.CompanyID;
        }

        string ProfileId;
        public List<POSEntity> GetPostListByStoreID(string storeID)
        {
            return new POSDB().GetPostListByStoreID(storeID,ProfileId);
        }


   

        /// <summary>
        /// 判断指定门店是否存在可用POS
        /// </summary>
        /// <param name="storeid"></param>
        /// <returns></returns>
        public bool ExistUseablePos(string storeid)
        {
            return GetPostListByStoreID(storeid).Count > 0;
        }
    }
}
