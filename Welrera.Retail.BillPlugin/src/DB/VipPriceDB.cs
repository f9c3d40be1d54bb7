/*
 * Reads per-goods, per-unit member prices from BF_VipPrice through Dapper; each query opens and
 * disposes its own connection. The list lookup filters the whole company's rows in memory.
 * GetPtypeVipPrice picks one of five member price tiers from a stored row.
 */
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.BillPlugin.Enums;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Utils;
using Dapper;

namespace Welrera.Retail.BillPlugin.DB
{
    using System;
    using System.Data;

    public class VipPriceDB
    {
        /// <summary>
        /// Returns the first row matching goods, unit and company, or null when none match.
        /// </summary>
        public PtypeVipPriceModel GetVipPriceEntity(string ptypeId, int unit, string companyId)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var sql = @"SELECT * from BF_VipPrice where ptypeid = @PtypeId and unit = @Unit and companyid = @CompanyId";
                return conn.Query<PtypeVipPriceModel>(sql, new { PtypeId = ptypeId, Unit = unit, CompanyId = companyId }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Goods id and unit are matched as pairs: with input (A,1),(B,2) a
        /// stored row (A,2) is not returned. Loads every price row of the company before
        /// filtering.
        /// </summary>
        public List<PtypeVipPriceModel> GetPtypeVipPriceList(List<Tuple<string, int>> ptypeList, string companyId)
        {
            var result = new List<PtypeVipPriceModel>();
            var allVipPrice = GetAllPtypeVipPrice(companyId);
            // Each stored row is compared with every requested pair; an empty request list yields
            // an empty result.
            result = allVipPrice.Where(s => ptypeList.Any(p => s.PtypeId.Equals(p.Item1) &&
                                                               s.Unit.Equals(p.Item2))).ToList();
            return result;
        }

        private List<PtypeVipPriceModel> GetAllPtypeVipPrice(string companyId)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var sql = @"SELECT * from BF_VipPrice where companyid = @CompanyId";
                return conn.Query<PtypeVipPriceModel>(sql, new {CompanyId = companyId}).ToList();
            }
        }

        /// <summary>
        /// The tier name is parsed with Enum.TryParse, which is case-sensitive and also accepts
        /// numeric text. Text that does not parse, or a number outside the five tiers, returns -1,
        /// so callers must treat -1 as "no member price".
        /// </summary>
        public decimal GetPtypeVipPrice(string vipPriceType, PtypeVipPriceModel model)
        {
            VipPriceType vipType;
            if (Enum.TryParse(vipPriceType, out vipType))
            {
                switch (vipType)
                {
                    case VipPriceType.FirstVipPrice:
                        return model.FirstVipPrice;
                    case VipPriceType.SecondVipPrice:
                        return model.SecondVipPrice;
                    case VipPriceType.ThirdVipPrice:
                        return model.ThirdVipPrice;
                    case VipPriceType.FourthVipPrice:
                        return model.FourthVipPrice;
                    case VipPriceType.FifthVipPrice:
                        return model.FifthVipPrice;
                    default:
                        return -1;
                }
            }
            return -1;
        }
    }
}
