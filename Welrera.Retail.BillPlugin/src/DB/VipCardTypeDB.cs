/*
 * Looks up one card type row in BF_CardType by card type id and company id through Dapper, using a
 * connection that is opened and disposed on each call.
 */
using System.Linq;
using System.Data;
using Welrera.Retail.Entity;
using Dapper;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.BillPlugin.DB
{
    public class VipCardTypeDB
    {
        /// <summary>
        /// 按卡等级Id查找
        /// </summary>
        /// <param name="cardTypeId"></param>
        /// <returns></returns>
        public CardTypeEntity GetCardTypeByCardTypeId(string cardTypeId, string companyId)
        {
            using (IDbConnection sqlconn = DbCreator.GetOpenConn())
            {
                string sql = "SELECT * from BF_CardType WHERE CardTypeId = @CardTypeId and CompanyID = @CompanyID";
                // FirstOrDefault gives null when no row matches both ids, and the first row when
                // several do.
                return sqlconn.Query<CardTypeEntity>(sql, new
                {
                    CardTypeId = cardTypeId,
                    CompanyID = companyId
                }).FirstOrDefault();
            }
        }
    }
}
