using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// PtypeSku表
    /// </summary>
    [Table("BF_PtypeSku")]
    public class PtypeSkuEntity
    {

        #region Model
        /// <summary>
		/// ID
		/// </summary>
        [ExplicitKey]
		public string ID
		{ get; set; }
		/// <summary>
		/// CompanyID
		/// </summary>
		public string CompanyID
		{ get; set; }
		/// <summary>
		/// PTypeID
		/// </summary>
		public string PTypeID
		{ get; set; }
		/// <summary>
		/// Prop1
		/// </summary>
		public string Prop1
		{ get; set; }
		/// <summary>
		/// Prop2
		/// </summary>
		public string Prop2
		{ get; set; }
		/// <summary>
		/// Prop3
		/// </summary>
		public string Prop3
		{ get; set; }
		/// <summary>
		/// IsStop
		/// </summary>
		public bool IsStop
		{ get; set; }
		/// <summary>
		/// Deleted
		/// </summary>
		public bool Deleted
		{ get; set; }
		#endregion Model

    }
}
