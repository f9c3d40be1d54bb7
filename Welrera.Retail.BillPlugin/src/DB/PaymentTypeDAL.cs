/*
 * Keeps the company id passed to its constructor in a private field; the class defines no queries
 * or other methods.
 */
using Welrera.Retail.Common.Utils;
using Dapper;
using Welrera.Retail.Entity;

namespace Welrera.Retail.BillPlugin.DB
{
    /// <summary>
    /// 付款方式访问数据库类
    /// </summary>
    public class PaymentTypeDAL
    {
        string companyId;

        /// <summary>
        /// 付款方式访问数据库类
        /// </summary>
        /// <param name="companyid"></param>
        public PaymentTypeDAL(string companyid)
        {
            this.companyId = companyid;
        }   
    }
}
