using Dapper.Contrib.Extensions;
namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 单据编号服务
    /// </summary>
    [Table("BF_SysNumber")]
    public class SysNumberEntity
    {
        #region Model
        /// <summary>
		/// ID
		/// </summary>
        [ExplicitKey]
		public string ID
		{ get; set; }
		/// <summary>
		/// TypeID
		/// </summary>
		public int TypeID
		{ get; set; }
		/// <summary>
		/// Prefix
		/// </summary>
		public string Prefix
		{ get; set; }
        /// <summary>
        /// TodayStr
        /// </summary>
        public string TodayStr
        { get; set; }

        /// <summary>
		/// CurNumber
		/// </summary>
        public int CurNumber
        { get; set; }

        /// <summary>
		/// CompanyID
		/// </summary>
		public string CompanyID
		{ get; set; }

        #endregion Model

    }
}
