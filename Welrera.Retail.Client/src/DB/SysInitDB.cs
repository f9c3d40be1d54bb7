/*
 * Reads and writes BF_SysInit, the record of which company, store and register this machine is
 * bound to.
 */
using System.Linq;
using Dapper;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Client.DB
{
    /// <summary>
    /// 系统初始化信息（BF_SysInit）：本机绑定的公司、门店和收银台
    /// </summary>
    public class SysInitDB
    {
        public void AddSysInit(SysInitEnity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Insert(entity);
            }
        }

        public void UpdateSysInit(SysInitEnity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Dapper.Contrib updates the row with the entity's key value.
                conn.Update(entity);
            }
        }

        /// <summary>
        /// 最近一次的初始化信息，不分公司
        /// </summary>
        public SysInitEnity GetSysInit()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Picks the newest row by ModifiedTime across all companies, or null when the
                // table is empty.
                return conn.Query<SysInitEnity>("Select * From BF_SysInit Order By ModifiedTime Desc").FirstOrDefault();
            }
        }

        /// <summary>
        /// 公司最近一次绑定了收银台的初始化信息，带收银台的删除、停用状态和门店信息；没有绑定收银台时返回 null
        /// </summary>
        public SysInitEnity GetSysInitisDeleted(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // The inner join skips rows whose POSId has no BF_POS row. So if the newest row
                // points at a missing register, an older row with a present register is returned.
                // The left join keeps rows whose store is missing, with null store columns.
                // PosIsDeleted and PosIsStop let callers reject a register that has since been
                // disabled.
                return conn.Query<SysInitEnity>(
                    @"Select s.*,p.POSCode,p.IsDeleted as PosIsDeleted,p.IsStop as PosIsStop,p.POSName as PosName,st.StoreName,st.StoreCode
                      From BF_SysInit s Inner Join BF_POS p On p.ID=s.POSId Left Join BF_Store st On st.ID=s.StoreId
                      Where s.CompanyId=@CompanyId Order By s.ModifiedTime Desc",
                    new { CompanyId = companyId }).FirstOrDefault();
            }
        }
    }
}
