/*
 * Checks a typed password against the stored password of the signed-in user's store.
 */
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.BillPlugin.Model
{
    /// <summary>
    /// 门店登录密码
    /// </summary>
    public class StorePassBiz
    {
        string companyId;

        public StorePassBiz(string companyid)
        {
            companyId = companyid;
        }

        /// <summary>
        /// 检查输入的密码是否与门店密码一致
        /// </summary>
        /// <param name="pass"></param>
        /// <returns></returns>
        public bool CheckStorePass(string pass)
        {
            // The input is converted with MD5Encrypt and then compared by exact, case-sensitive
            // string equality with the value StorePassDB holds for CurrentUser.StoreID. The stored
            // form must therefore match the helper's output exactly.
            pass = TextOperateHelper.MD5Encrypt(pass);
            StorePassDB storePassDB = new StorePassDB();
            string storePass = storePassDB.GetPassByStoreId(CurrentAuthHelper.CurrentUser.StoreID);
            return pass == storePass;
        }
    }
}
