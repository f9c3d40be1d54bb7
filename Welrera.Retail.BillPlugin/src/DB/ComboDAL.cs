/*
 * Reads combo (套餐) headers and their detail lines for one company, using the company id captured
 * by the constructor in every SQL statement here. Each lookup, whether by id, by code or name, or
 * by a list of ids, opens its own connection through DbCreator and maps rows with Dapper. The id
 * and code lookups then attach detail rows to the header's Details list. GetComboPtypeList turns a
 * loaded combo's details into product display rows through PtypeBiz, so Details must be filled
 * first, for example by GetComboModels(ulong) or GetComboByCode. The search and code lookup skip
 * deleted, stopped and type 1 combos, while the id lookups apply none of these filters.
 */
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welrera.Retail.BillPlugin.DB
{
    /// <summary>
    /// 套餐DAL
    /// </summary>
    public class ComboDAL
    {
        /// <summary>
        /// Company id bound to the companyid parameter of each query and handed to PtypeBiz; it is
        /// set once by the constructor.
        /// </summary>
        string companyId;

        public ComboDAL(string companyid)
        {
            this.companyId = companyid;
        }

        /// <summary>
        /// 获取套餐主表
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public PTypeComboEntity GetComboModels(ulong ID)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                PTypeComboEntity combo = null;
                // Matches the header by id with no deleted or stopped check, so a deleted or
                // stopped combo is still returned.
                string sql = "SELECT * from BF_PTypeCombo as p where p.id ==@id  and companyId=@companyid";
                combo = conn.Query<PTypeComboEntity>(sql, new { companyid = companyId, id = ID }).FirstOrDefault();
                //明细
                if (combo != null)
                {
                    // Details come from a second call that opens its own connection while this one
                    // is still open; when no header is found, null is returned and no details are
                    // read.
                    combo.Details = GetComboDetailModel(ID);
                }
                return combo;
            }
        }

        /// <summary>
        /// 获取套餐明细
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public List<PTypeComboDetailEntity> GetComboDetailModel(ulong ID)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                List<PTypeComboDetailEntity> comboDetails = null;
                // Returns every detail line of the combo, stopped ones included; an unknown id
                // yields an empty list rather than null.
                string sql = "SELECT * from BF_PTypeComboDetail as p where p.comboid ==@id  and companyId=@companyid";
                comboDetails = conn.Query<PTypeComboDetailEntity>(sql, new { companyid = companyId, id = ID }).ToList();
                return comboDetails;
            }
        }

        /// <summary>
        /// 搜索所有
        /// </summary>
        /// <param name="cmfilter"></param>
        /// <returns></returns>
        public IList<ComboShowEntity> GetComboModels(string cmfilter)
        {
            List<ComboShowEntity> combo = new List<ComboShowEntity>();
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    string sql;
                    // A blank or whitespace filter returns all active combos except type 1, with
                    // no code or name match.
                    if (string.IsNullOrWhiteSpace(cmfilter))
                    {
                        // ComboTypeStr holds one label for type 0 and the other label for every
                        // other type that passes the filter.
                        sql = "SELECT *,case p.ComboType when 0 then '组合套餐' else '家纺套餐' end as ComboTypeStr from BF_PTypeCombo as p where p.Deleted=0 and p.Stoped=0 and companyId=@companyid and p.ComboType!=1 ";
                        return conn.Query<ComboShowEntity>(sql, new { companyid = companyId }).ToList();

                    }


                    sql = @"SELECT *,case p.ComboType when 0 then '组合套餐' else '家纺套餐' end as ComboTypeStr from BF_PTypeCombo as p where p.ComboCode=@filter
                               and p.Deleted=0 and p.Stoped=0 and p.companyId=@companyid and p.ComboType!=1";
                    combo = conn.Query<ComboShowEntity>(sql, new { companyid = companyId, filter = cmfilter }).ToList();

                    // Exactly one exact code match is returned at once. Zero matches, or several
                    // combos sharing one code, fall through to the wider search. Example: filter
                    // A01 matching one code returns that single row, while two rows with code A01
                    // trigger the like search on name and code.
                    if (combo.Count == 1)
                    {
                        return combo;
                    }

                    sql = @"SELECT *,case p.ComboType when 0 then '组合套餐' else '家纺套餐' end as ComboTypeStr from BF_PTypeCombo as p where (p.ComboName like @filter or p.ComboCode like @filter
                               ) and p.Deleted=0 and p.Stoped=0 and p.companyId=@companyid and p.ComboType!=1 ";
                    // The pattern is built only after the exact query, which used the raw filter
                    // text.
                    cmfilter = StringUtils.GetLikeStr(cmfilter);
                    combo = conn.Query<ComboShowEntity>(sql, new { companyid = companyId, filter = cmfilter }).ToList();

                }
                return combo;

            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown, so callers still see the exception.
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }

        }

        /// <summary>
        /// 套餐加载套餐明细
        /// </summary>
        /// <param name="combo"></param>
        /// <returns></returns>
        public List<PtypeShowEntity> GetComboPtypeList(PTypeComboEntity combo)
        {
            List<PtypeShowEntity> showPtypeList = new List<PtypeShowEntity>();

            // Details must already be loaded, because a null Details list throws here; ids are
            // passed to the product lookup as strings.
            List<string> ptypeIds = combo.Details.Select(x => x.PTypeID.ToString()).ToList();

            PtypeBiz biz = new PtypeBiz(this.companyId);

            var ptypes = biz.GetPromoPTypeModelByIds(ptypeIds);
            foreach (var ptypeItem in combo.Details)
            {
                // A detail matches a product row only when id, SKU and unit all agree. Details
                // with no match are left out, so the result can be shorter than Details.
                PtypeShowEntity one = ptypes.FirstOrDefault(x => x.Id == ptypeItem.PTypeID && x.SkuId == ptypeItem.SkuID && x.Unit == ptypeItem.Unit);
                if (one != null)
                {
                    // Count is overwritten on the object returned by the product lookup, carrying
                    // the combo quantity into the display row.
                    one.Count = ptypeItem.Qty;
                    showPtypeList.Add(one);
                }
            }

            return showPtypeList;
        }

        /// <summary>
        /// 根据条码取套餐
        /// </summary>
        /// <param name="cmfilter"></param>
        /// <returns></returns>
        public PTypeComboEntity GetComboByCode(string cmfilter)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Uses the same exact code match and exclusions as the search but returns one
                    // header; if several combos share the code, QueryFirstOrDefault takes the
                    // first row.
                    string sql = @"SELECT *,case p.ComboType when 0 then '组合套餐' else '家纺套餐' end as ComboTypeStr from BF_PTypeCombo as p where p.ComboCode=@filter
                               and p.Deleted=0 and p.Stoped=0 and p.companyId=@companyid and p.ComboType!=1";
                    //主表数据
                    PTypeComboEntity combo = conn.QueryFirstOrDefault<PTypeComboEntity>(sql, new { companyid = companyId, filter = cmfilter });
                    if (combo == null) return null;

                    // The name is wrapped in brackets, so Family Set becomes [Family Set].
                    combo.ComboName = "[" + combo.ComboName + "]";

                    //明细数据
                    string sqlDetail = @"select * from BF_PTypeComboDetail pcd where pcd.comboid=@comboid and pcd.companyid=@companyid and stoped=0";
                    // Only detail lines with stoped=0 are attached here, unlike the id-based
                    // loads.
                    List<PTypeComboDetailEntity> detailList = conn.Query<PTypeComboDetailEntity>(sqlDetail, new { companyid = companyId, comboid = combo.ID }).ToList();
                    combo.Details = detailList;

                    return combo;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 根据IDs获取套餐的数据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IList<PTypeComboEntity> GetComboShowEntitieByIds(List<ulong> ids)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Dapper expands @Ids into one parameter per list element; no deleted or
                    // stopped filter applies.
                    string sql = @"SELECT * FROM BF_PTypeCombo WHERE companyId=@companyid and id in @Ids ";

                    IList<PTypeComboEntity> combos = conn.Query<PTypeComboEntity>(sql, new { Ids = ids, companyid = companyId }).ToList();

                    if (combos != null && combos.Any())
                    {
                        foreach (var combo in combos)
                        {
                            if (combo == null) return null;
                            // Each name gets the same bracket wrapping as in GetComboByCode.
                            combo.ComboName = "[" + combo.ComboName + "]";

                            //明细数据
                            string sqlDetail = @"select * from BF_PTypeComboDetail pcd where pcd.comboid=@comboid and pcd.companyid=@companyid";
                            // Runs one detail query per combo on the shared connection, stopped
                            // lines included, so n ids cost up to n+1 round trips.
                            List<PTypeComboDetailEntity> detailList = conn.Query<PTypeComboDetailEntity>(sqlDetail, new { companyid = companyId, comboid = combo.ID }).ToList();
                            combo.Details = detailList;
                        }
                    }

                    return combos;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }
    }
}
