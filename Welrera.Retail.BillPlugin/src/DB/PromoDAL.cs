/*
 * Reads retail promotion data for one company from the database through Dapper and returns it as
 * show entities for the billing screen. Each public method opens its own connection, runs
 * parameterised SQL scoped to the stored company id, logs any exception and rethrows it. The bulk
 * loaders read headers that are active today for the current user's store, then fetch child rows
 * for all of them in one extra query per child table on the same connection, and attach the
 * children in memory by matching keys. Two families are served: the BF_promotionndx promotions and
 * the ERP retail promotion rules.
 */
using Dapper;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.ErpPromo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Welrera.Retail.Common.Business;
namespace Welrera.Retail.BillPlugin.DB
{
    /// <summary>
    /// Each instance is bound to one company at construction, and the store filters come from
    /// CurrentAuthHelper at call time, so a single instance can serve different stores if the
    /// logged-in user changes.
    /// </summary>
    public class PromoDAL
    {
        private string companyId;
        public PromoDAL(string companyid)
        {
            companyId = companyid;
        }
        /// <summary>
        /// 通过助记码获取会员价或促销价最新的商品
        /// </summary>
        /// <param name="cmfilter"></param>
        /// <returns></returns>
        public PromotionShowEntity GetPromoByMcode(string cmfilter)
        {
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    // The CASE turns the numeric type into a display TypeName: 1 bundle, 2 special
                    // price, 3 quantity threshold, anything else amount threshold. A promotion
                    // matches when it is linked to the current store or is flagged for all points
                    // of sale (allpos=1).
                    string sql = @"SELECT *,case p.type when 1 then '套餐' when 2 then '特价' when 3 then '满量' else '满额' end as TypeName from BF_promotionndx as p 
                    left join BF_PromotionStores ps on ps.vchcode=p.vchcode where p.mcode=@filter and  p.type=1 and p.isstop=0 and p.companyId=@companyid and p.deleted=0 and (ps.storeid=@storeid or p.allpos=1)";

                    // The left join can produce one row per linked store, so several rows may
                    // match; QueryFirstOrDefault keeps the first row and returns null when none
                    // match.
                    var item = conn.QueryFirstOrDefault<PromotionShowEntity>(sql, new { companyid = companyId, filter = cmfilter, storeid= CurrentAuthHelper.CurrentUser.StoreID });

                    return item;
                }

            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown with a bare throw, which keeps the
                // original stack trace for the caller.
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 通过助记码获取会员价或促销价最新的商品
        /// </summary>
        /// <param name="cmfilter"></param>
        /// <returns></returns>
        public IList<PromotionShowEntity> GetPromoModels(string cmfilter)
        {

            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {

                    // A blank or whitespace filter returns every promotion of the company that is
                    // neither stopped nor deleted, with no store or date filter.
                    if (string.IsNullOrWhiteSpace(cmfilter))
                    {
                        string sql = @"SELECT *,case p.type when 1 then '套餐' when 2 then '特价' when 3 then '满量' else '满额' end as TypeName from BF_promotionndx as p where  p.Stoped=0 and companyId=@companyid and p.deleted=0";
                        var promoList = conn.Query<PromotionShowEntity>(sql, new { companyid = companyId }).ToList();
                        return promoList;
                    }
                    else
                    {
                        // The first attempt is an exact match on the mnemonic code.
                        string sql = @"SELECT *,case p.type when 1 then '套餐' when 2 then '特价' when 3 then '满量' else '满额' end as TypeName from BF_promotionndx as p where p.mcode=@filter and  p.Stoped=0 and companyId=@companyid and p.deleted=0";
                        var promoList = conn.Query<PromotionShowEntity>(sql, new { companyid = companyId, filter = cmfilter }).ToList();
                        //通过条码查询促销信息
                        if (promoList.Count == 1)
                        {
                            // Only a single exact hit is returned directly; zero hits or several
                            // hits both fall through to the broader search below.
                            return promoList;
                        }
                        // The broader search matches the filter against either the mnemonic code
                        // or the name with LIKE, using the filter as rewritten by
                        // StringUtils.GetLikeStr on the next line.
                        sql = @"SELECT *,case p.type when 1 then '套餐' when 2 then '特价' when 3 then '满量' else '满额' end as TypeName from BF_promotionndx as p where (p.mcode like @filter or p.name like @filter) and  p.Stoped=0 and companyId=@companyid and p.deleted=0";
                        cmfilter = StringUtils.GetLikeStr(cmfilter);
                        promoList = conn.Query<PromotionShowEntity>(sql, new { companyid = companyId, filter = cmfilter }).ToList();
                        return promoList;
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 获取所有促销商品数据
        /// </summary>
        /// <returns></returns>
        public IList<PromotionShowEntity> GetAllPromoModels()
        {
            List<PromotionShowEntity> promoList;
            string sql;
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    // DayOfWeek counts Sunday as 0 and Monday as 1, so the number is remapped to 1
                    // through 7 with Sunday as 7 to match the day digits stored in PromoDays. For
                    // example, Wednesday gives "3" and is sent as the pattern "%3%".
                    string day = ((int)DateTime.Now.DayOfWeek).ToString("d");
                    if (day == "0")
                    {
                        day = "7";
                    }
                    // DateTime.Today has no time part, so a promotion whose start or end date is
                    // today still passes the inclusive date range.
                    DateTime date = DateTime.Today;
                    string posName = CurrentAuthHelper.CurrentUser.StoreName;
                    // Only types above 1 (special price, quantity and amount) are loaded here;
                    // bundles (type 1) come through GetPromoByMcode. The left join to stores
                    // yields one row per store for a promotion, so the rows are reduced to one
                    // per vchcode after the query.
                    sql = @"SELECT *,case p.type when 1 then '套餐' when 2 then '特价' when 3 then '满量' else '满额' end as TypeName from BF_promotionndx as p 
                            left join BF_PromotionStores ps on ps.vchcode=p.vchcode
                            where p.type>1 and  p.isStop=0 and p.companyId=@companyid and p.deleted=0 and p.PromoStartDate<=@ptime and p.PromoEndDate>=@ptime and (p.PromoDays like @day or p.PromoDays='') and (p.allpos =1 or ps.storeid=@storeid)";
                    // An empty PromoDays counts as valid on every day. GroupBy keeps the first row
                    // returned for each Vchcode, so each promotion appears once even when it is
                    // linked to several stores.
                    promoList = conn.Query<PromotionShowEntity>(sql, new { companyid = companyId, ptime = date, day = "%" + day + "%", storeid = CurrentAuthHelper.CurrentUser.StoreID })
                        .GroupBy(x => x.Vchcode).Select(g => g.First()).ToList();
                    if (promoList != null && promoList.Any())
                    {
                        // The ids of all surviving promotions are collected so that plans and
                        // detail rows are fetched in two batched IN queries rather than one query
                        // per promotion.
                        List<string> promoIdList = promoList.Select(x => x.Vchcode.ToString()).ToList();
                        List<PromotionPlanShowEntity> planList = GetPlanListByVchcodes(promoIdList, conn);
                        List<PromotionDlyShowEntity> dlyist = GetDlyListByVchcodes(promoIdList, conn);
                        if (planList != null && planList.Any())
                        {
                            // Each promotion receives the plan rows whose Vchcode equals its own,
                            // and the same rows are added to both PromPlanList and
                            // PromoShowPlanList.
                            promoList.ForEach(promo => promo.PromPlanList.AddRange(planList.Where(x => x.Vchcode == promo.Vchcode).ToList()));
                            promoList.ForEach(promo => promo.PromoShowPlanList.AddRange(planList.Where(x => x.Vchcode == promo.Vchcode).ToList()));
                        }
                        if (dlyist != null && dlyist.Any())
                        {
                            // Detail rows are distributed the same way, into both PromdlyList and
                            // PromoShowDlyList.
                            promoList.ForEach(promo => promo.PromdlyList.AddRange(dlyist.Where(x => x.Vchcode == promo.Vchcode).ToList()));
                            promoList.ForEach(promo => promo.PromoShowDlyList.AddRange(dlyist.Where(x => x.Vchcode == promo.Vchcode).ToList()));
                        }
                    }
                    // Names are wrapped in square brackets for display; for example "Weekend"
                    // becomes "[Weekend]". The objects are freshly read on every call, so the
                    // brackets are not applied twice.
                    promoList.ForEach(x => { x.Name = "[" + x.Name + "]"; });
                    return promoList;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }


        /// <summary>
        /// 根据主键ID列表获取促销促销实体列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IList<PromotionShowEntity> GetPromoShowEntitieByIds(List<string> ids)
        {
            {
                try
                {
                    using (IDbConnection conn = DbCreator.GetOpenConn())
                    {
                        // Dapper expands the list bound to @Ids into an IN list of separate
                        // parameters. This reads only header rows, without plans or detail rows.
                        string sql = "SELECT * FROM BF_promotionndx WHERE companyId=@companyid and id in @Ids ";
                        var list = conn.Query<PromotionShowEntity>(sql, new { companyid = companyId, Ids = ids }).ToList();
                        return list;
                    }

                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog(ex.Message, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// 根据主键ID列表获取套餐
        /// </summary>
        /// <param name="vchs"></param>
        /// <returns></returns>
        public List<ComboShowEntity> GetPromoShowEntitieByVchcodes(List<string> vchs)
        {
            {
                try
                {
                    using (IDbConnection conn = DbCreator.GetOpenConn())
                    {
                        // Reads bundle rows from BF_PTypeCombo, matching the given values against
                        // the combo table's id column.
                        string sql = "SELECT * FROM BF_PTypeCombo WHERE companyId=@companyid and id in @vchs ";
                        var list = conn.Query<ComboShowEntity>(sql, new { companyid = companyId, vchs = vchs }).ToList();
                        return list;
                    }

                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog(ex.Message, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// 根据单据号获取促销实体
        /// </summary>
        /// <param name="vchcode"></param>
        /// <returns></returns>
        public PromotionShowEntity GetPromoShowEntityByVchcode(string vchcode)
        {
            {
                try
                {
                    using (IDbConnection conn = DbCreator.GetOpenConn())
                    {
                        PromotionShowEntity pentity = new PromotionShowEntity();
                        string sql = "SELECT * FROM BF_Promotionndx WHERE companyId=@companyid and vchcode=@vchcode ";
                        // QueryFirstOrDefault returns null when no header has this vchcode, and
                        // the method then returns null without running the child queries.
                        pentity = conn.QueryFirstOrDefault<PromotionShowEntity>(sql, new { companyid = companyId, vchcode = vchcode });
                        if (pentity == null)
                        {
                            return null;
                        }
                        sql = @"select pd.*  from Bf_PromotionDly  pd where companyId=@companyid and vchcode=@vchcode";
                        string sql2 = @"select pp.* ,pp.price as JPrice,p.fullname as PTypeName FROM BF_PromotionPlan  pp left join BF_PTypes AS p on pp.ptypeid=p.id where  pp.companyId=@companyid and pp.vchcode=@vchcode ";
                        // The child queries use the Vchcode read from the header row, not the
                        // argument, and fill only the show lists, PromoShowDlyList and
                        // PromoShowPlanList.
                        pentity.PromoShowDlyList = conn.Query<PromotionDlyShowEntity>(sql, new { companyid = companyId, vchcode = pentity.Vchcode }).ToList();
                        pentity.PromoShowPlanList = conn.Query<PromotionPlanShowEntity>(sql2, new { companyid = companyId, vchcode = pentity.Vchcode }).ToList();
                        return pentity;
                    }

                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog(ex.Message, ex);
                    throw;
                }
            }
        }



        /// <summary>
        /// This helper runs on the caller's open connection and leaves closing it to the caller.
        /// The plan price is also exposed as JPrice, and the product full name is exposed as
        /// PTypeName through a left join, so a plan whose product is missing is still returned,
        /// with a null name.
        /// </summary>
        private List<PromotionPlanShowEntity> GetPlanListByVchcodes(IList<string> vchs, IDbConnection conn)
        {
            string sql2 = @"select pp.* ,pp.price as JPrice,p.fullname as PTypeName FROM BF_PromotionPlan  pp left join BF_PTypes AS p on pp.ptypeid=p.id where  pp.companyId=@companyid and pp.vchcode in @vchs ";
            return conn.Query<PromotionPlanShowEntity>(sql2, new { companyid = companyId, vchs = vchs.ToArray() }).ToList();
        }

        /// <summary>
        /// This helper returns detail rows for every given vchcode in a single query on the
        /// caller's connection.
        /// </summary>
        private List<PromotionDlyShowEntity> GetDlyListByVchcodes(IList<string> vchs, IDbConnection conn)
        {
            string sql2 = @"select pd.*  from Bf_PromotionDly  pd where companyId=@companyid and vchcode in @vchs";
            return conn.Query<PromotionDlyShowEntity>(sql2, new { companyid = companyId, vchs = vchs.ToArray() }).ToList();
        }

        #region Erp 促销相关


        /// <summary>
        /// 获取所有ERP促销商品数据
        /// </summary>
        /// <returns></returns>
        public IList<RetailPromotionRuleShowEntity> GetAllErpPromoModels()
        {
            List<RetailPromotionRuleShowEntity> promoList;
            string sql;
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    string day = ((int)DateTime.Now.DayOfWeek).ToString("d");
                    if (day == "0")
                    {
                        day = "7";
                    }
                    DateTime date = DateTime.Today;
                    string posName = CurrentAuthHelper.CurrentUser.StoreName;
                    // Rule types map differently from the other table: 1 special price, 2 amount
                    // threshold, 3 quantity threshold. Because the WHERE clause requires
                    // ps.storeid to equal the current store, only rules linked to that store are
                    // returned, and there is no catch-all flag as there is for promotions. No
                    // deleted filter and no regrouping step are applied here.
                    sql = @"SELECT p.*,case p.ruletype when 1 then '特价' when 2 then '满额' when 3 then '满量' else '未知促销' end as TypeName from BF_RetailPromotionRule as p 
                            left join BF_RetailPromotionStore ps on ps.ruleid=p.id
                            where  p.isStop=0 and p.companyId=@companyid and p.starttime<=@ptime and p.endtime>=@ptime and (p.PromoDays like @day or p.PromoDays='') and (ps.storeid=@storeid)";
                    promoList = conn.Query<RetailPromotionRuleShowEntity>(sql, new { companyid = companyId, ptime = date, day = "%" + day + "%", storeid = CurrentAuthHelper.CurrentUser.StoreID }).ToList();
                    if (promoList != null && promoList.Any())
                    {
                        // Rule ids are collected as strings for the batched IN queries that load
                        // the ways and the products.
                        List<string> promoIdList = promoList.Select(x => x.Id.ToString()).ToList();
                        List<RetailPromotionWay> ways = GetErpPromoWays(promoIdList, conn);
                        List<RetailPromotionPtype> promoPtypes = GetErpPromoPtypes(promoIdList, conn);
                        if (ways != null && ways.Any())
                        {
                            promoList.ForEach(promo =>
                            {
                                // The ways are matched to their rule by Ruleid against the rule's
                                // Id.
                                List<RetailPromotionWay> tmplist = ways.Where(x => x.Ruleid == promo.Id).ToList();
                                promo.PromotionWay.AddRange(tmplist);
                            });
                        }
                        if (promoPtypes != null && promoPtypes.Any())
                        {
                            // Products are matched by RuleId and appended to the rule's
                            // PromotionPtypes list.
                            promoList.ForEach(promo => promo.PromotionPtypes.AddRange(promoPtypes.Where(x => x.RuleId == promo.Id).ToList()));
                        }
                    }
                    return promoList;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        private List<RetailPromotionPtype> GetErpPromoPtypes(IList<string> ruleIds, IDbConnection conn)
        {
            // Only the promotion-product columns (pp.*) are selected, so the joined BF_PTypes
            // table adds no fields to the result.
            string sql2 = @"select pp.*  FROM BF_RetailPromotionPtype  pp left join BF_PTypes AS p on pp.ptypeid=p.id where  pp.companyId=@companyid and pp.ruleid in @ruleids ";
            return conn.Query<RetailPromotionPtype>(sql2, new { companyid = companyId, ruleids = ruleIds.ToArray() }).ToList();
        }

        /// <summary>
        /// This helper returns the promotion ways for all given rule ids in a single query on the
        /// caller's open connection.
        /// </summary>
        private List<RetailPromotionWay> GetErpPromoWays(IList<string> ruleIds, IDbConnection conn)
        {
            string sql2 = @"select pd.*  from BF_RetailPromotionWay  pd where companyId=@companyid and ruleid in @ruleids";
            return conn.Query<RetailPromotionWay>(sql2, new { companyid = companyId, ruleids = ruleIds.ToArray() }).ToList();
        }
        #endregion
    }
}
