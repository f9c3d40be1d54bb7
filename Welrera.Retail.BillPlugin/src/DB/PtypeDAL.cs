/*
 * Data-access methods for a retail billing plugin: they read products with their SKU, unit and
 * property rows, plus payment types, employees, point rules, store masters and system settings,
 * all scoped to the company id given to the constructor. Every method opens its own connection
 * through DbCreator.GetOpenConn and maps rows with Dapper onto entity classes; none writes data.
 * Several queries also depend on the signed-in user from CurrentAuthHelper, either to join a
 * per-user product scope or to exclude base-info rows forbidden for that user. Most methods log
 * any exception through Loger and rethrow it, so callers still see the failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.BillPlugin.DB
{
    public class PtypeDAL
    {
        private string companyId;

        public PtypeDAL(string companyid)
        {
            this.companyId = companyid;
        }

        /// <summary>
        /// Returns one sale line for an exact product, SKU and unit, or null when nothing matches.
        /// The product and the SKU must both be active (not stopped, not deleted). The unit row's
        /// sale price is copied into saleprice, price, oldprice and OriginPrice, so all four start
        /// out equal. Although BF_PTypeUnitSku is left-joined, the INNER JOIN condition
        /// us.skuid=b.id rejects NULL unit rows, so a product with no unit/SKU row yields no
        /// result.
        /// </summary>
        public PtypeShowEntity GetPTypeModelBySku(string ptypeId,string skuid,int unit)
        {
            var sql = @"SELECT p.SnEnabled,p.ProtectDays,p.id ,p.area,p.FullName,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1,us.unit as Unit,us.urate as UnitRate,us.saleprice as saleprice,us.saleprice as price,us.saleprice as oldprice,us.saleprice as OriginPrice,us.minPrice,p.Type as Type,p.Standard as Standard,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name, v1.id as prop1id, v2.id as prop2id,v3.id as prop3id,p.Pic_Url
	                           FROM 
	                           BF_PTypes AS p left join BF_PTypeUnitSku as us on p.id = us.ptypeid
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id and b.IsStop=0
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid and p.IsDeleted=0 and p.IsStop=0 and p.id=@ptypeid and us.skuid=@skuid and us.unit=@unit";
            using (var conn = DbCreator.GetOpenConn())
            {
                return conn.QueryFirstOrDefault<PtypeShowEntity>(sql,new { companyid = companyId, ptypeid = ptypeId, skuid = skuid, unit = unit });
            }
        }

        
        /// <summary>
        /// Returns one row per active SKU and unit of the product, which can be several rows or an
        /// empty list. Unlike GetPTypeModelBySku, no OriginPrice column is selected, so that
        /// property keeps its default value.
        /// </summary>
        public List<PtypeShowEntity> GetPTypeModelByPtypeId(string ptypeId)
        {
            var sql = @"SELECT p.SnEnabled,p.ProtectDays,p.id ,p.area,p.FullName,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1,us.unit as Unit,us.urate as UnitRate,us.saleprice as saleprice,us.saleprice as price,us.saleprice as oldprice,us.minPrice,p.Type as Type,p.Standard as Standard,p.Brand,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name, v1.id as prop1id, v2.id as prop2id,v3.id as prop3id,p.Pic_Url
	                           FROM 
	                           BF_PTypes AS p left join BF_PTypeUnitSku as us on p.id = us.ptypeid
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id and b.IsStop=0
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid and p.IsDeleted=0 and p.IsStop=0 and p.id=@ptypeid";
            using(var conn = DbCreator.GetOpenConn())
            {
                return conn.Query<PtypeShowEntity>(sql, new { companyid = companyId, ptypeid = ptypeId }).ToList();
            }
        }

        /// <summary>
        /// Loads the rows for the given product ids whatever their state: neither the product nor
        /// the SKU is filtered by IsStop or IsDeleted. The isstop and isdeleted columns are
        /// returned instead, so the caller can decide what to do with inactive items. Dapper
        /// expands the Ids list into the IN clause.
        /// </summary>
        public IList<PtypeShowEntity> GetPTypeModelByIds(List<string> ids)
        {
            try{
            using (var conn = DbCreator.GetOpenConn())
            {
                var sql = @"SELECT p.isstop,p.isdeleted,p.Brand,p.SnEnabled,p.ProtectDays,p.id ,p.area,p.FullName,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1,us.unit as Unit,us.urate as UnitRate,us.saleprice as saleprice,us.saleprice as price,us.saleprice as oldprice,us.minPrice,p.Type as Type,p.Standard as Standard,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name, v1.id as prop1id, v2.id as prop2id,v3.id as prop3id ,p.Pic_Url
	                           FROM 
	                           BF_PTypes AS p left join BF_PTypeUnitSku as us on p.id = us.ptypeid
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id 
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid and  p.id in @Ids";
                var list = conn.Query<PtypeShowEntity>(sql, new { companyid = companyId, Ids = ids }).ToList();

                return list;

            }
            }catch(Exception ex)
            {
                // Logs the failure, then rethrows it unchanged so the caller still sees the error.
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Searches sale lines by a scan or keyword (pfilter) and an optional property-value text
        /// (propertyFilter). The SQL template has three slots: {0} is the filter condition, {1} is
        /// the unit-SKU subquery, {2} is the optional user-scope join. The result is grouped by
        /// us.id, so each unit-SKU row appears at most once even when the barcode join produces
        /// several matches for it.
        /// </summary>
        public List<PtypeShowEntity> GetPTypeModels(string pfilter, string propertyFilter)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // The default subquery adds an empty fullbarcode column, so the later
                    // references to us.fullbarcode still resolve when the extra-barcodes table is
                    // not joined.
                    string joinunitSku = "select *,'' as fullbarcode from BF_PTypeUnitSku  where companyid=@companyid ";
                    // The extra-barcodes table is joined only when the system setting enables it
                    // and there is a filter to match against.
                    if (SysConfigManager.IsUseUnitSkuBarcodes() && !string.IsNullOrEmpty(pfilter))
                    {
                        joinunitSku = @"select  a.*,b.fullbarcode from BF_PTypeUnitSku a
                            left join Bf_PtypeUnitSkuBarcodes b on a.id = b.unitskuid and a.companyid = @companyid
                            where a.companyid = @companyid
                            ";
                    }
                    var strLimit = String.Empty;
                    var limit = new BaseInfoLimitPower();
                    // When the current user has a product restriction, the inner join keeps only
                    // products listed for that user (bound as @etypeid) in BF_ptypelimitscope.
                    if (limit.HaveLimitForbidden(companyId, CurrentAuthHelper.CurrentUser.UserID, BaseInfoType.Ptype))
                    {
                        strLimit = " inner join BF_ptypelimitscope l on l.ptypeid=p.id and l.etypeid=@etypeid";
                    }
                    var sql = @"SELECT  p.Brand,p.ProtectDays,p.SnEnabled,p.id,p.area,p.FullName,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1,us.unit as Unit,us.urate as UnitRate,us.saleprice as saleprice,us.saleprice as price,us.saleprice as oldprice,us.minPrice,p.Type as Type,p.Standard as Standard,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name, v1.id as prop1id, v2.id as prop2id,v3.id as prop3id
                                ,p.isWeight ,p.Pic_Url
	                           FROM 
	                           BF_PTypes AS p left join 
                                ({1})
                                    as us on p.id = us.ptypeid
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id and b.IsStop=0
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
                               {2}
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid and p.IsDeleted=0 and p.IsStop=0 {0} group by us.id";


                    // No keyword: list every active sale line, narrowed only by the property text
                    // if one is given.
                    if (string.IsNullOrWhiteSpace(pfilter))
                    {
                        string propFilter = string.Empty;
                        if (string.IsNullOrWhiteSpace(propertyFilter))
                        {
                            propFilter = "";
                        }
                        else
                        {
                            propFilter = " and (v1.fullname like @propertyfilter or v2.fullname like @propertyfilter or v3.fullname like @propertyfilter) ";
                            // The text is converted by StringUtils.GetLikeStr only after the
                            // condition is built, because that condition binds it through the LIKE
                            // parameter.
                            propertyFilter = StringUtils.GetLikeStr(propertyFilter);
                        }
                        sql = string.Format(sql, propFilter, joinunitSku, strLimit);
                        return conn.Query<PtypeShowEntity>(sql,
                          new { companyid = companyId, propertyfilter = propertyFilter, etypeid = CurrentAuthHelper.CurrentUser.UserID }).ToList();
                    }
                    else
                    {
                        // With a keyword, the first attempt is an exact match on the unit barcode
                        // or the extra full barcode, as when a barcode is scanned.
                        string propFilter = string.Empty;

                        if (string.IsNullOrWhiteSpace(propertyFilter))
                        {
                            propFilter = $@"and (us.barcode =@filter or us.fullbarcode =@filter)";
                        }
                        else
                        {
                            propFilter = $@"and (us.barcode =@filter or us.fullbarcode =@filter) and (v1.fullname like @propertyfilter or v2.fullname like @propertyfilter or v3.fullname like @propertyfilter) ";
                            propertyFilter = StringUtils.GetLikeStr(propertyFilter);

                        }
                        string sql1 = string.Format(sql, propFilter, joinunitSku, strLimit);
                        var list1 = conn.Query<PtypeShowEntity>(sql1, new { companyid = companyId, filter = pfilter, propertyfilter = propertyFilter, etypeid = CurrentAuthHelper.CurrentUser.UserID }).ToList();

                        // When no exact barcode match is found, the condition is rebuilt as a LIKE
                        // search over full name, short name, user code, both barcodes and namepy.
                        // For example, typing part of a product name returns nothing on the exact
                        // pass and then matches here.
                        if (list1.Count == 0)
                        {
                            // By this point propertyFilter has already passed through GetLikeStr
                            // in the else branch above, if it was non-empty.
                            if (string.IsNullOrWhiteSpace(propertyFilter))
                            {
                                propFilter = @"and (p.fullname like @filter or p.shortname like @filter
                               or p.usercode like @filter or us.barcode like @filter or us.fullbarcode like @filter or p.namepy like @filter)";
                                pfilter = StringUtils.GetLikeStr(pfilter);
                            }
                            else
                            {
                                propFilter = @"and (p.fullname like @filter or p.shortname like @filter
                               or p.usercode like @filter or us.barcode like @filter or us.fullbarcode like @filter or p.namepy like @filter)
                              and (v1.fullname like @propertyfilter or v2.fullname like @propertyfilter or v3.fullname like @propertyfilter) ";
                                pfilter = StringUtils.GetLikeStr(pfilter);
                                propertyFilter = StringUtils.GetLikeStr(propertyFilter);
                            }
                        }

                        // This query runs in every case. If the exact pass found rows, propFilter
                        // is unchanged and the same exact-match query runs again. Otherwise the
                        // broader LIKE condition is used.
                        sql1 = string.Format(sql, propFilter, joinunitSku, strLimit);
                        list1 = conn.Query<PtypeShowEntity>(sql1, new { companyid = companyId, filter = pfilter, propertyfilter = propertyFilter, etypeid = CurrentAuthHelper.CurrentUser.UserID }).ToList();
                        return list1;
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
        /// Looks up sale lines whose unit barcode, or extra full barcode when that setting is on,
        /// equals pfilter exactly. An empty or null pfilter returns every active sale line for the
        /// company. Unlike GetPTypeModels, the filter is applied inside the unit-SKU subquery
        /// ({0}), and {1} holds the user-scope join.
        /// </summary>
        public List<PtypeShowEntity> GetPTypeSingleModel(string pfilter)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    string joinunitSku = "select * from BF_PTypeUnitSku  where companyid=@companyid and barcode=@filter";
                    if (SysConfigManager.IsUseUnitSkuBarcodes() && !string.IsNullOrEmpty(pfilter))
                    {
                        // DISTINCT removes the duplicate unit-SKU rows that appear when several
                        // extra barcodes join to the same row.
                        joinunitSku = @"select DISTINCT a.* from BF_PTypeUnitSku a
                            left join Bf_PtypeUnitSkuBarcodes b on a.id = b.unitskuid and a.companyid = @companyid
                            where a.companyid = @companyid and(a.barcode = @filter or b.fullbarcode = @filter)";
                    }
                    // This check comes last so that it overrides both earlier choices. Without it,
                    // an empty filter would compare barcode to an empty value.
                    if (string.IsNullOrEmpty(pfilter))
                    {
                        joinunitSku = "select * from BF_PTypeUnitSku  where companyid=@companyid";
                    }

                    var strLimit = String.Empty;
                    var limit = new BaseInfoLimitPower();
                    if (limit.HaveLimitForbidden(companyId, CurrentAuthHelper.CurrentUser.UserID, BaseInfoType.Ptype))
                    {
                        strLimit = " inner join BF_ptypelimitscope l on l.ptypeid=p.id and l.etypeid=@etypeid";
                    }
                    var sql = @"SELECT p.ProtectDays,p.SnEnabled,p.id ,p.area,p.FullName,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1,us.unit as Unit,us.urate as UnitRate,us.saleprice as saleprice,us.saleprice as price,us.saleprice as oldprice,us.saleprice as OriginPrice,us.minPrice,p.Type as Type,p.Standard as Standard,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name, v1.id as prop1id, v2.id as prop2id,v3.id as prop3id,p.brand
                                ,p.isWeight,p.Pic_Url
	                           FROM 
	                           BF_PTypes AS p left join 
                               ( {0} )
                               as us on p.id = us.ptypeid
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id and b.IsStop=0
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
                                {1}
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid and p.IsDeleted=0 and p.IsStop=0 ";
                    sql = string.Format(sql, joinunitSku, strLimit);
                    var list = conn.Query<PtypeShowEntity>(sql, new { companyid = companyId, filter = pfilter, etypeid = CurrentAuthHelper.CurrentUser.UserID }).ToList();
                    return list;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                // Rethrows after logging, the same way as the other methods, but with throw ex
                // instead of a bare throw.
                throw ex;
            }
        }    
        
        /// <summary>
        /// Returns the first active sale line of a product, checked against the current user's
        /// product scope. The product usually has one row per SKU and unit, but only the first is
        /// returned, and because there is no ORDER BY that choice is left to the database. Returns
        /// null when the product is inactive, unknown or out of the user's scope.
        /// </summary>
        public PtypeShowEntity GetPTypeByIdWithLimit(ulong ptypeId)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    string strLimit = string.Empty;
                    var limit = new BaseInfoLimitPower();
                    if (limit.HaveLimitForbidden(companyId, CurrentAuthHelper.CurrentUser.UserID, BaseInfoType.Ptype))
                    {
                        strLimit = " inner join BF_ptypelimitscope l on l.ptypeid=p.id and l.etypeid=@etypeid";
                    }
                    var sql = @"SELECT p.ProtectDays,p.SnEnabled,p.id ,p.area,p.FullName,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1,us.unit as Unit,us.urate as UnitRate,us.saleprice as saleprice,us.saleprice as price,us.saleprice as oldprice,us.saleprice as OriginPrice,us.minPrice,p.Type as Type,p.Standard as Standard,p.brand,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name, v1.id as prop1id, v2.id as prop2id,v3.id as prop3id
                                ,p.isWeight ,p.Pic_Url
	                           FROM 
	                           BF_PTypes AS p left join BF_PTypeUnitSku as us on p.id = us.ptypeid
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id and b.IsStop=0
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
                                {1}
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid and p.IsDeleted=0 and p.IsStop=0 {0}";
                    // Fills slot {0} with the id condition; slot {1} takes the optional scope
                    // join.
                    var sqlstr = "and p.id =@ptypeid";
                    sql = string.Format(sql, sqlstr, strLimit);
                    var list = conn.Query<PtypeShowEntity>(sql, new { companyid = companyId, ptypeid = ptypeId, etypeid=CurrentAuthHelper.CurrentUser.UserID }).ToList();
                    return list.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }   

        /// <summary>
        /// Returns a minimal display row (barcode, serial flag, names, unit name) for a product,
        /// SKU and unit, or null. It applies no stopped or deleted checks. Because the unit
        /// conditions sit in the WHERE clause, the left join behaves as an inner join, so a product
        /// with no matching unit row gives null.
        /// </summary>
        public PtypeShowEntity GetPTypeSingleModelById(string ptypeid, string skuid, int unit)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT us.Barcode as P_BarCode,p.SnEnabled,p.id ,p.FullName,p.ShortName,p.UserCode,us.uname as Unit1
	                           FROM 
	                           BF_PTypes AS p left join BF_PTypeUnitSku as us on p.id = us.ptypeid
	                           WHERE p.companyId=@companyid and  p.id=@ptypeid and us.Unit= @unit and us.skuid=@skuid";
                    return conn.QueryFirstOrDefault<PtypeShowEntity>(sql, new { companyid = companyId, ptypeid = ptypeid ,skuid=skuid,unit=unit});
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Lists visible payment types whose full name, name or user code matches the LIKE filter,
        /// in rowindex order. The list is limited to currencyid '0', non-deleted, non-stopped rows
        /// with IsShow set. It leaves out the payment whose full name equals the literal in the
        /// query and any type forbidden for the current user in BF_baseinfo_forbid.
        /// </summary>
        public IList<PaymentShowEntity> GetPayments(string filter)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT p.*,p.FullName as PaymentName from BF_PaymentType as p
	                           WHERE p.companyId=@companyid  And p.currencyid == '0' and p.Deleted=0 and p.IsStop=0 and p.IsShow=1 and (p.fullname like @filterstr or p.name like @filterstr or p.usercode like @filterstr) and p.fullname<>'会员储值' 
                    and id not in (select  xtypeid from BF_baseinfo_forbid where companyid = @companyid and etypeid = @etypeid)
                    order by p.rowindex";
                    // Converted here, after the SQL text is built and before the query runs, so
                    // the bound value is already in LIKE form.
                    filter = StringUtils.GetLikeStr(filter);
                    var list = conn.Query<PaymentShowEntity>(sql, new { companyid = companyId, filterstr = filter, etypeid = CurrentAuthHelper.CurrentUser.UserID }).ToList();
                    return list;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up one payment type by exact full name or name, or returns null. Unlike
        /// GetPayments, it does not check IsStop or IsShow, so a hidden or stopped type can still
        /// be found, unless it is forbidden for the current user.
        /// </summary>
        public PaymentShowEntity GetPaymentByName(string filter)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT p.*,p.FullName as PaymentName from BF_PaymentType as p
	                           WHERE p.companyId=@companyid  And currencyid == '0' and Deleted=0 and (p.fullname =@filterstr or p.name=@filterstr) 
                            and id not in (select  xtypeid from BF_baseinfo_forbid where companyid = @companyid and etypeid = @etypeid)";
                    var payment = conn.QueryFirstOrDefault<PaymentShowEntity>(sql, new { companyid = companyId, filterstr = filter, etypeid = CurrentAuthHelper.CurrentUser.UserID });
                    return payment;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every BF_AtypeF2fPay row for the company, with no other filtering.
        /// </summary>
        public IList<AtypeF2fPayEntity> GetF2FPayEntities()
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT * from BF_AtypeF2fPay WHERE companyId=@companyid ";
                    var list = conn.Query<AtypeF2fPayEntity>(sql, new { companyid = companyId }).ToList();
                    return list;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }
             
        /// <summary>
        /// Lists active employees matching the LIKE filter who belong to the given store or to
        /// store 0. Employees forbidden for the current user (forbid xtype 4) are excluded.
        /// </summary>
        public IList<EmployeeEntity> GetETypeModels(string efilter, string storeid)
        {
            IList<EmployeeEntity> result;
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT * from BF_Employee as e
                        
	                           WHERE e.companyId=@companyid and (e.fullname like @filter or e.namePy like @filter or e.usercode like @filter) and e.IsStop=0 and deleted=0 and (storeid=@storeid or  storeid=0)
 and id not in (select xtypeid from  BF_BaseInfo_forbid fb where  fb.xtype= 4 and fb.etypeid=@etypeid)
";
                    efilter = StringUtils.GetLikeStr(efilter);
                    var memlist = conn.Query<EmployeeEntity>(sql, new { companyid = companyId, filter = efilter, storeid = storeid, etypeid = CurrentAuthHelper.CurrentUser.UserID });
                    // The current user is identified by comparing each employee's FullName with
                    // the signed-in UserName, so the match depends on names being equal.
                    var empisme = memlist.Where(x => x.FullName == CurrentAuthHelper.CurrentUser.UserName).FirstOrDefault();
                    if (empisme == null) { result = memlist.ToList(); } else
                    {
                        // If the user's own employee record has a non-zero StoreId, the list is
                        // narrowed further. It drops employees with StoreId "0" or an empty one,
                        // and any whose UserCode is "00000". For example, a user in store 3 who
                        // searched store 3 then sees only store 3 employees, without the store-0
                        // entries. If no record matches the user's name, the list is returned as
                        // queried.
                        if (empisme.StoreId != "0") memlist = memlist.Where(x => x.StoreId != "0" && !string.IsNullOrEmpty(x.StoreId) && x.UserCode != "00000");
                        result = memlist.ToList();
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }


        }

        /// <summary>
        /// Same search as the store overload, but across all stores and without the per-user forbid
        /// exclusion. The same narrowing by the user's own store record applies afterwards.
        /// </summary>
        public List<EmployeeEntity> GetETypeModels(string efilter)
        {
            List<EmployeeEntity> result;
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT * from BF_Employee as e
	                           WHERE e.companyId=@companyid and (e.fullname like @filter or e.namePy like @filter or e.usercode like @filter) and e.IsStop=0 and deleted=0 ";
                    efilter = StringUtils.GetLikeStr(efilter);

                    var memlist = conn.Query<EmployeeEntity>(sql, new { companyid = companyId, filter = efilter });
                    var empisme = memlist.Where(x => x.FullName == CurrentAuthHelper.CurrentUser.UserName).FirstOrDefault();
                    if (empisme == null) { result = memlist.ToList(); } else
                    {
                        if (empisme.StoreId != "0") memlist = memlist.Where(x => x.StoreId != "0" && !string.IsNullOrEmpty(x.StoreId) && x.UserCode != "00000");
                        result = memlist.ToList();
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }


        }

        /// <summary>
        /// Returns the point rule for a card type, with its product details loaded. Filtering on
        /// p.cardtypeid&gt;0 in WHERE means a card type with no rule of its own yields no row. In
        /// that case the company default rule from GetPointRuleEntity is returned, which may also
        /// be null.
        /// </summary>
        public PointRuleEntity GetVipCardPointRuleEntity(string cardtypeid)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT p.*,c.CanUserRule from  BF_CardType c left join  BF_PointRule p on c.cardtypeid=p.cardtypeid and c.companyid=p.companyid where c.companyId=@companyid  and c.cardtypeid=@cardtypeid  and p.cardtypeid>0 limit 1";
                    var list = conn.Query<PointRuleEntity>(sql, new { companyid = companyId, cardtypeid = cardtypeid }).ToList();
                    if (list.Any())
                    {
                        PointRuleEntity rule = list[0];
                        // A card-type rule with CanUserRule false returns null outright, without
                        // falling back to the default rule.
                        if (!rule.CanUserRule)
                        {
                            return null;
                        }
                        sql = @"SELECT * from BF_PointRulePtype where companyId=@companyid and ruleId=@ruleid";
                        // The details are read on the same connection, keyed by the rule's ID.
                        rule.Details = conn.Query<PointRulePtypeEntity>(sql, new { companyid = companyId, ruleid = rule.ID }).ToList();
                        return rule;
                    }
                    else
                    {
                        // This call opens its own connection while this one is still open.
                        return this.GetPointRuleEntity();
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
        /// Returns the company's default point rule (cardtypeid 0 with UseRole 1) with its
        /// BF_PointRulePtype details, or null if there is none. If several rows match, LIMIT 1
        /// keeps whichever one the database returns first.
        /// </summary>
        public PointRuleEntity GetPointRuleEntity()
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT * from BF_PointRule where companyId=@companyid and UseRole=1  and cardtypeid=0 limit 1";
                    var list = conn.Query<PointRuleEntity>(sql, new { companyid = companyId }).ToList();
                    if (list.Any())
                    {
                        PointRuleEntity rule = list[0];
                        sql = @"SELECT * from BF_PointRulePtype where companyId=@companyid and ruleId=@ruleid";
                        rule.Details = conn.Query<PointRulePtypeEntity>(sql, new { companyid = companyId, ruleid = rule.ID }).ToList();
                        return rule;
                    }
                    else
                    {
                        return null;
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
        /// Returns the company's first BF_CountChangeRule row, or null if it has none.
        /// </summary>
        public CountChangeRuleEntity GetCountChangeRuleEntity()
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT * from BF_CountChangeRule where companyId=@companyid limit 1";
                    var ent = conn.QueryFirstOrDefault<CountChangeRuleEntity>(sql, new { companyid = companyId });
                    return ent;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every product property definition for the company, ordered by typeid.
        /// </summary>
        public IList<PTypePropEntity> GetPTypePropEntities()
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT * from BF_PTypeProp where companyId=@companyid order by typeid";
                    var list = conn.Query<PTypePropEntity>(sql, new { companyid = companyId }).ToList();
                    return list;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the operator recorded as the store's master, matched through BF_Store.masterid.
        /// Returns null when no store with that id exists for the company.
        /// </summary>
        public OperatorEntity GetStoreMaster(string storeId)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT b.* from BF_Store a left join  BF_Operator b on a.masterid=b.id and b.companyId=@companyid where a.companyId=@companyid and a.id=@storeid limit 1";
                    var master = conn.QueryFirstOrDefault<OperatorEntity>(sql, new { companyid = companyId, storeid = storeId });
                    return master;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up a setting by name for this company first. If the company has no such row, the
        /// first row with that name from any company is used. Returns null only when no row has
        /// that name at all.
        /// </summary>
        public SysConfigEntity GetSysConfigEntity(string configname)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT * from BF_SysConfig where companyId=@companyid and ConfigName=@configName limit 1";
                    var config = conn.QueryFirstOrDefault<SysConfigEntity>(sql, new { companyid = companyId, configName = configname });
                    if (config == null)
                    {
                        sql = @"SELECT * from BF_SysConfig where ConfigName=@configName limit 1";
                        config = conn.QueryFirstOrDefault<SysConfigEntity>(sql, new {  configName = configname });
                    }
                    return config;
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
