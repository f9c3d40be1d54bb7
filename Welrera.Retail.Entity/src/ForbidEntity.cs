/*
 * Maps one row of BF_BaseInfo_forbid through Dapper.Contrib. Id is an explicit key, so an insert
 * writes the value the caller supplies instead of one the database generates.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 职员基础资料禁用权限（Xtype：2门店 4职员，Xtypeid为被禁用的资料编号）
    /// </summary>
    [Table("BF_BaseInfo_forbid")]
    public class ForbidEntity
    {
        [ExplicitKey]
        public ulong Id { get; set; }
        public string CompanyId { get; set; }
        public ulong Etypeid { get; set; }
        public ulong Roleid { get; set; }
        public int Xtype { get; set; }
        public ulong Xtypeid { get; set; }
    }
}
