/*
 * Fetches store records for the current user's company, creating a fresh SelectStoreDB for each
 * call. The company ID is captured once at construction, while GetUsetStoreList reads the user ID
 * from CurrentAuthHelper at call time.
 */
using System.Collections.Generic;
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.BillPlugin.Model
{
    public class SelectStoreBiz
    {
        string companyID;
        public SelectStoreBiz()
        {
            companyID = CurrentAuthHelper.CurrentUser.CompanyID;
        }

        /// <summary>
        /// Id查询门店
        /// </summary>
        /// <param name="storeId">门店Id</param>
        /// <returns></returns>
        public StoreEntity GetStore(string storeId)
        {
            SelectStoreDB selectStoreDB = new SelectStoreDB();

            return selectStoreDB.GetStore(companyID, storeId);
        }

        /// <summary>
        /// 查询门店列表
        /// </summary>
        /// <param name="filter">查询条件</param>
        /// <returns></returns>
        public List<StoreEntity> GetStoreList(string filter)
        {
            SelectStoreDB selectStoreDB = new SelectStoreDB();

            return selectStoreDB.GetStoreList(companyID, filter);
        }

        /// <summary>
        /// 查询用户可用门店列表
        /// </summary>
        /// <returns></returns>
        public List<StoreEntity> GetUsetStoreList()
        {
            SelectStoreDB selectStoreDB = new SelectStoreDB();

            // Unlike companyID, the user ID is not cached, so this uses whoever is signed in when
            // the method runs.
            return selectStoreDB.GetUserStoreList(companyID, CurrentAuthHelper.CurrentUser.UserID);
        }

        #region 套料开单

        /// <summary>
        /// 根据门店名称获取门店
        /// </summary>
        /// <param name="storeName"></param>
        /// <returns></returns>
        public StoreEntity GetStoreByName(string storeName)
        {
            // Null or empty names return null without touching the database; a whitespace-only
            // name is still passed through to the query.
            if (string.IsNullOrEmpty(storeName))
                return null;
            return new SelectStoreDB().GetStoreByName(companyID, storeName);
        }
        #endregion
    }
}
