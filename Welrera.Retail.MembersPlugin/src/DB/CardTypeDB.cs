/*
 * Loads one company's card types from BF_CardType with Dapper, keeping only rows that are not
 * deleted and whose PlatformType is -1.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;

namespace Welrera.Retail.MembersPlugin.DB
{
    public class CardTypeDB
    {
        public List<CardTypeEntity> GetCardTypeEntities(string companyID)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Each call opens its own connection, and the using block disposes it once ToList
                // has fully read the rows.
                return conn.Query<CardTypeEntity>("Select ID,CardName,Discount,CardTypeId From BF_CardType Where CompanyID=@companyId and deleted=@deleted and PlatformType=-1", new { companyId = companyID, deleted = false }).ToList();
            }
        }
    }
}
