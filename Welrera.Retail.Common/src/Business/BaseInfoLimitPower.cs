/*
 * Works out which base records (stocks, departments, shops, employees and Atype rows) a user may
 * see. It reads the user's forbid rows from bf_baseinfo_forbid and excludes them from the mapped
 * table. GetForbidIds joins the forbidden ids into a comma list, and GetBaseInfoInDb adds that
 * list as a NOT IN filter to a per-type query. GetAllowIdList and GetAllowIds then reshape the
 * result into a list or a quoted string. HaveLimitForbidden decides whether a limit applies at
 * all, and GetPowerLimitParams combines both steps into a ProductsQueryPowerLimitParams for
 * product queries. Public methods that query without a connection parameter open and dispose their
 * own through DbCreator.GetOpenConn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Common;
using Dapper;

namespace Welrera.Retail.Common.Business
{
    public class BaseInfoLimitPower
    {
        /// <summary>
        /// Set only by the two-argument constructor; every query method here takes the user and
        /// company as explicit parameters instead of reading these.
        /// </summary>
        string _userId = string.Empty;
        string _companyid = string.Empty;
        /// <summary>
        /// Returned by GetAllowIds in place of an id list when the user has no allowed rows.
        /// </summary>
        private string defaultNoneID = " null ";
        /// <summary>
        /// 人员权限限制类
        /// </summary>
        public BaseInfoLimitPower()
        { }
        /// <summary>
        /// 人员权限限制类
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="companyid"></param>
        public BaseInfoLimitPower(string userid, string companyid)
        {
            _userId = userid;
            _companyid = companyid;
        }
      
        /// <summary>
        /// Maps the code strings "0" to "3" onto Stock, Department, EShop and Atype in that order;
        /// any other value, including null, keeps the Stock default, so "7" yields Stock.
        /// </summary>
        public static BaseInfoType ConvertToBaseInfoType(string xtype)
        {
            BaseInfoType type = BaseInfoType.Stock;//解决仓库不受控

            if (xtype == "0")
            {
                type = BaseInfoType.Stock;
            }
            else if (xtype == "1")
            {
                type = BaseInfoType.Department;
            }
            else if (xtype == "2")
            {
                type = BaseInfoType.EShop;
            }
            else if (xtype == "3")
            {
                type = BaseInfoType.Atype;
            }

            return type;
        }

        /// <summary>
        /// Uses the caller's open connection. When no row is allowed it returns a one-element list
        /// holding 0 rather than an empty list, so the result is never empty; otherwise the ids are
        /// copied in query order into a new list.
        /// </summary>
        public List<ulong> GetAllowIdList(IDbConnection conn, BaseInfoType xtype, string userId, string companyid)
        {
            List<ulong> ids = GetBaseInfoInDb(conn, xtype, userId, companyid);

            if (ids == null || ids.Count == 0)
            {
                return new List<ulong>() { 0 };
            }
            else
            {
                List<ulong> allowIdList = new List<ulong>();

                foreach (ulong id in ids)
                {
                    allowIdList.Add(id);
                }

                return allowIdList;
            }
        }

        public IList<ulong> GetAllowIdList(BaseInfoType xtype, string userId, string companyid)
        {
            // Same as the connection overload, but the connection is opened here and disposed once
            // the list is built.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                return GetAllowIdList(conn, xtype, userId, companyid);
            }
        }

        /// <summary>
        /// True when the user has any limit of this kind. Btype and Ptype read flags on
        /// Bf_employee. Other types count forbid rows whose target row still exists with deleted=0
        /// (isdeleted=0 for shops) in the mapped table.
        /// </summary>
        public bool HaveLimitForbidden(string companyid, string userid, BaseInfoType xtype)
        {
            bool hasLimit = false;

            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Btype and Ptype limits are flags on the employee row, so these branches return
                // before any forbid-table lookup; the using block still disposes the connection on
                // the early return.
                if (xtype == BaseInfoType.Btype)
                {
                    string sql = "select isbtypelimit from Bf_employee where companyid=@companyid and id=@etypeid and isbtypelimit=1";

                    // A result with at least one row means the employee row for this company has
                    // the flag set to 1.
                    return conn.Query(sql, new { etypeid = userid, companyid = companyid }, null, true, null, null).ToList().Count > 0;
                }
                else if (xtype == BaseInfoType.Ptype)
                {
                    string sql = "select isptypelimit from Bf_employee where companyid=@companyid and id=@etypeid and isptypelimit=1";

                    return conn.Query(sql, new { etypeid = userid, companyid = companyid }, null, true, null, null).ToList().Count > 0;
                }

                string tableName = GetBaseInfoRelationTable(xtype);
                // EShop and Store both map to BF_store, whose delete flag is isdeleted; the other
                // tables use deleted. Forbid rows that point at deleted targets are ignored, so a
                // user whose only forbidden stock was deleted has no stock limit.
                string deletedColumn = (xtype == BaseInfoType.EShop || xtype == BaseInfoType.Store) ? "isdeleted" : "deleted";
                string hql = string.Format(@"SELECT * FROM bf_baseinfo_forbid a 
                                inner join {0} b on a.xtypeid=b.id and b.companyid=@companyid
                                WHERE a.companyid = @companyid AND a.xtype = @type AND a.etypeid = @etypeId
                                and b.{1}=0", tableName, deletedColumn);

                // Dapper passes the enum as its underlying integer, which is what gets compared
                // with the xtype column of bf_baseinfo_forbid.
                hasLimit = conn.Query(hql, new { etypeId = userid, companyid = companyid, type = xtype }, null, true, null, null).ToList().Count > 0;
            }

            return hasLimit;
        }

        /// <summary>
        /// EShop and Store share BF_store, and any type not listed in the switch, such as Btype or
        /// VipUserCard, gets an empty string.
        /// </summary>
        public static string GetBaseInfoRelationTable(BaseInfoType xtype)
        {
            string tableName = string.Empty;
            switch (xtype)
            {
                case BaseInfoType.Stock:
                    tableName = "BF_stock";
                    break;
                case BaseInfoType.Department:
                    tableName = "department";
                    break;
                case BaseInfoType.EShop:
                case BaseInfoType.Store:
                    tableName = "BF_store";
                    break;
                case BaseInfoType.Atype:
                    tableName = "BF_atype";
                    break;
                case BaseInfoType.Employee:
                    tableName = "BF_employee";
                    break;
                case BaseInfoType.Ptype:
                    tableName = "BF_ptype";
                    break;
            }

            return tableName;
        }

        /// <summary>
        /// 传入数据连接
        /// </summary>
        /// <param name="xtype"></param>
        /// <returns></returns>
        public List<ulong> GetBaseInfoInDb(IDbConnection conn, BaseInfoType xtype, string userId, string companyid)
        {
            // Builds one SELECT of allowed ids per type: rows of the mapped table for the company
            // that are not deleted and not in the user's forbid list. Btype, Ptype and VipUserCard
            // skip the query and return an empty list.
            string dbTableName = GetBaseInfoRelationTable(xtype);

            string sql = "";

            if (xtype == BaseInfoType.Btype)
            {
                return new List<ulong>();
            }
            else if (xtype == BaseInfoType.Ptype || xtype == BaseInfoType.VipUserCard)
            {
                return new List<ulong>();
            }

            List<ulong> baseInfoList;

            // Store records share forbid rows with EShop, so a Store lookup reads the entries
            // saved under EShop. The result is a comma list such as "5,9", or empty, in which case
            // no NOT IN clause is appended.
            string forbidIds = GetForbidIds(xtype == BaseInfoType.Store ? BaseInfoType.EShop : xtype, conn, userId, companyid);

            // Department and Stock keep only rows with sonnum = 0, drop any row whose typeId is
            // '00000', and order by rowindex.
            if (xtype == BaseInfoType.Department || xtype == BaseInfoType.Stock)
            {
                sql = @"SELECT d.id FROM `" + dbTableName + @"` d WHERE companyid=@companyid
          		                        AND sonnum = 0 AND typeId != '00000' AND deleted = 0 ";

                if (!string.IsNullOrEmpty(forbidIds))
                {
                    sql += " AND id NOT IN(" + forbidIds + ")";
                }

                sql += " order by rowindex";
            }
            else if (xtype == BaseInfoType.Employee)
            {
                // Unlike Department and Stock, employees keep rows with typeid '00000' alongside
                // rows with sonnum = 0.
                sql = @"SELECT d.id FROM `" + dbTableName + @"` d WHERE companyid=@companyid
          		                        AND (sonnum = 0 or typeid = '00000')  AND deleted = 0 ";

                if (!string.IsNullOrEmpty(forbidIds))
                {
                    sql += " AND id NOT IN(" + forbidIds + ")";
                }

                sql += " order by rowindex";
            }
            else if (xtype == BaseInfoType.EShop)
            {
                // Shops filter only on isdeleted, with no sonnum check and no ORDER BY, so the row
                // order is whatever the database returns.
                sql = @"SELECT d.id FROM `" + dbTableName + @"` d WHERE companyid=@companyid
          		                        AND isdeleted = 0 ";

                if (!string.IsNullOrEmpty(forbidIds))
                {
                    sql += " AND id NOT IN(" + forbidIds + ")";
                }
            }
            else if (xtype == BaseInfoType.Store)
            {
                // Store builds the same query as EShop against the same BF_store table.
                sql = @"SELECT d.id FROM `" + dbTableName + @"` d WHERE companyid=@companyid
          		                        AND isdeleted = 0 ";

                if (!string.IsNullOrEmpty(forbidIds))
                {
                    sql += " AND id NOT IN(" + forbidIds + ")";
                }
            }
            else if (xtype == BaseInfoType.Atype)
            {
                // Atype filters by profileid rather than companyid. It keeps non-class,
                // non-deleted rows whose typeid starts with '0000100004' or is one of three listed
                // codes, and excludes the '0000100004' row itself.
                sql = @"SELECT id,fullname FROM " + dbTableName + @" WHERE profileid=  @profileId AND (typeid LIKE '0000100004%' OR typeid IN ('0000100003','0000100009','0000200005') )
                        AND typeid != '0000100004' AND isclass = 0 AND deleted =0 ";

                if (!string.IsNullOrEmpty(forbidIds))
                {
                    sql += " AND id NOT IN(" + forbidIds + ")";
                }
            }

            // companyid is bound, and the Atype query reads it as profileId. Dapper maps the first
            // column of each row to ulong, so the Atype query's fullname column is not read.
            baseInfoList = conn.Query<ulong>(sql, new { companyid = companyid, profileId = companyid }, null, true, null, null).ToList();

            return baseInfoList;
        }

        /// <summary>
        /// Returns the user's forbidden xtypeid values for one type as a comma-joined string for
        /// use inside a NOT IN list, or an empty string when there are none.
        /// </summary>
        public string GetForbidIds(BaseInfoType xtype, IDbConnection conn, string userId, string companyid)
        {
            string ids = string.Empty;
            string sql = @" SELECT bf.xtypeid FROM 
                bf_baseinfo_forbid bf WHERE 
                bf.etypeid = @etypeId AND bf.xtype = @xtype AND bf.companyid=@companyid";

            List<ulong> forbidIds = conn.Query<ulong>(sql, new { etypeId = userId, companyid = companyid, xtype = xtype }, null, true, null, null).ToList();

            foreach (ulong forbidId in forbidIds)
            {
                ids = ids + forbidId.ToString() + ",";
            }

            if (ids.Length > 0)
            {
                // Drops the trailing comma: ids 5 and 9 build "5,9," and become "5,9".
                ids = ids.Substring(0, ids.Length - 1);
            }

            return ids;
        }

        /// <summary>
        /// Opens its own connection and formats the allowed ids as quoted, comma-separated values,
        /// so ids 5 and 9 give "'5','9'". With no allowed id it returns defaultNoneID. Its
        /// parameter order (type, company, user) differs from GetBaseInfoInDb's.
        /// </summary>
        public string GetAllowIds(BaseInfoType xtype, string companyid, string userid)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                List<ulong> ids = GetBaseInfoInDb(conn, xtype, userid, companyid);

                if (ids == null || ids.Count == 0)
                {
                    return defaultNoneID;
                }

                string allowIds = string.Empty;

                foreach (ulong id in ids)
                {
                    allowIds += string.Format("'{0}',", id.ToString());
                }

                if (string.IsNullOrEmpty(allowIds)) return defaultNoneID;

                return allowIds.TrimEnd(',');
            }
        }

        /// <summary>
        /// 获取商品名称或条码读取权限的相关参数
        /// </summary>
        /// <param name="profileid"></param>
        /// <param name="loginUserId"></param>
        /// <param name="isLoginUserIsAdmin"></param>
        /// <returns></returns>
        public ProductsQueryPowerLimitParams GetPowerLimitParams(string profileid, string loginUserId, bool isLoginUserIsAdmin)
        {
            var PowerLimitParams = new ProductsQueryPowerLimitParams();

            // Admin users get an object with only IsLoginUserIsAdmin set, and no database access
            // happens.
            if (isLoginUserIsAdmin)
            {
                PowerLimitParams.IsLoginUserIsAdmin = true;
                return PowerLimitParams;
            }

            //權限控制
            var power = new BaseInfoLimitPower();
            // profileid is passed as the company id. For shops, stocks and employees, a limit sets
            // the flag and the allowed-id string. Each HaveLimitForbidden and GetAllowIds call
            // opens a separate connection.
            if (power.HaveLimitForbidden(profileid, loginUserId,
                BaseInfoType.EShop))
            {
                PowerLimitParams.IsEshopLimit = true;
                PowerLimitParams.EshopIdStr = power.GetAllowIds(BaseInfoType.EShop, profileid, loginUserId);
            }

            if (power.HaveLimitForbidden(profileid, loginUserId,
                BaseInfoType.Stock))
            {
                // The Stock limit is reported through the Ktype members.
                PowerLimitParams.IsKtypeLimit = true;
                PowerLimitParams.KtypeIdStr = power.GetAllowIds(BaseInfoType.Stock, profileid, loginUserId);
            }
            if (power.HaveLimitForbidden(profileid, loginUserId,
                BaseInfoType.Employee))
            {
                PowerLimitParams.IsEmployeeLimit = true;
                PowerLimitParams.EmployeeIdStr = power.GetAllowIds(BaseInfoType.Employee, profileid, loginUserId);
            }
            // Btype and Ptype limits set only their flags; no id string is built for them.
            if (power.HaveLimitForbidden(profileid, loginUserId, BaseInfoType.Btype))
            {
                PowerLimitParams.IsBtypeLimit = true;
            }
            if (power.HaveLimitForbidden(profileid, loginUserId, BaseInfoType.Ptype))
            {
                PowerLimitParams.IsPtypeLimit = true;
            }
            return PowerLimitParams;
        }
    }

    /// <summary>
    /// 获取商品名称或条码读取权限的相关参数
    /// </summary>
    [Serializable]
    public class ProductsQueryPowerLimitParams
    {
        /// <summary>
        /// The list properties start as empty lists rather than null, while the string properties
        /// start null until assigned.
        /// </summary>
        public ProductsQueryPowerLimitParams()
        {
            KtypeIds = new List<ulong>();
            EshopIds = new List<ulong>();
            PtypeIds = new List<ulong>();
            EmployeeIds = new List<ulong>();
            BtypeIds = new List<ulong>();
        }

        public List<ulong> KtypeIds { get; set; }

        public List<ulong> EshopIds { get; set; }

        public List<ulong> PtypeIds { get; set; }

        public List<ulong> EmployeeIds { get; set; }

        public List<ulong> BtypeIds { get; set; }
        
        public string KtypeIdStr { get; set; }

        public string EshopIdStr { get; set; }

        public string PtypeIdStr { get; set; }

        public string EmployeeIdStr { get; set; }

        public string BtypeIdStr { get; set; }

        public bool IsKtypeLimit { get; set; }

        public bool IsEshopLimit { get; set; }

        public bool IsEmployeeLimit { get; set; }

        public bool IsPtypeLimit{ get; set; }

        public bool IsBtypeLimit{ get; set; }

        public bool IsLoginUserIsAdmin { get; set; }

        public string PtypeJoinFormateStr { get; set; }

        public string BtypeJoinFormateStr { get; set; }

        public string EshopJoinFormateStr { get; set; }

        public string EshopWhereFormateStr { get; set; }
    }
}
