/*
 * Reads VIP prices from the local BF_VipPrice table with Dapper, always filtered by the current
 * user's company ID. The single lookup matches one product type ID and unit. The batch lookup
 * returns one entry per input pair, in input order, with null where no price exists.
 */
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Interface;
using Dapper;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    public class GetVipPrice
    {
        public BFVipPriceEntity GetVipPriceForSimplePtype(string ptypeid, string unit)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                string strSql = "select * from BF_VipPrice where companyid = @companyId and ptypeid= @ptypeId and unit = @unit";

                // FirstOrDefault gives null when no row matches; with several matches, which row
                // comes first is not fixed, because the query has no ORDER BY.
                return conn.Query<BFVipPriceEntity>(strSql, new
                {
                    companyId = CurrentAuthHelper.CurrentUser.CompanyID,
                    ptypeId = ptypeid,
                    unit = unit
                }).FirstOrDefault();
            }
        }

        public List<BFVipPriceEntity> GetAllVipPrice()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                string strSql = "select * from BF_VipPrice where companyid = @companyId";

                return conn.Query<BFVipPriceEntity>(strSql, new
                {
                    companyId = CurrentAuthHelper.CurrentUser.CompanyID
                }).ToList();
            }
        }

        public List<BFVipPriceEntity> GetVipPriceForBatchPtype(List<System.Tuple<string, int>> list)
        {
            List<BFVipPriceEntity> priceList = new List<BFVipPriceEntity>();
            BFVipPriceEntity vipPriceEntity;
            foreach (var item in list)
            {
                // GetAllVipPrice runs a fresh query on every iteration, so n pairs cost n database
                // round trips.
                vipPriceEntity = GetAllVipPrice().Where(p => p.PtypeId == item.Item1 && p.Unit == item.Item2).FirstOrDefault();
                // Null is added when nothing matches, so the output count always equals the input
                // count and index i matches pair i; empty input returns an empty list without a
                // query.
                priceList.Add(vipPriceEntity);
            }

            return priceList;
        }
    }
}
