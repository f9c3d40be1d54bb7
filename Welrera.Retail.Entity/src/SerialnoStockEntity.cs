using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 串号库存表
    /// </summary>
    [Table("BF_SerialnoStock")]
    public class SerialnoStockEntity
    {
        #region Model
        /// <summary>
        /// Id
        /// </summary>
        [ExplicitKey]
        public string Id
        { get; set; }
        /// <summary>
        /// PtypeID
        /// </summary>
        public string PTypeId
        { get; set; }
        /// <summary>
        /// KTypeID
        /// </summary>
        public string KTypeId
        { get; set; }
        /// <summary>
        /// SnNo串号串
        /// </summary>
        public string SnNo
        { get; set; }
        /// <summary>
        /// sn备注
        /// </summary>
        public string SnRemark
        { get; set; }
        /// <summary>
        /// 是否已经使用
        /// </summary>
        public int UsedType
        { get; set; }
        /// <summary>
        /// CompanyID
        /// </summary>
        public string CompanyId
        { get; set; }
        /// <summary>
        /// SN1
        /// </summary>
        public string Sn1
        { get; set; }
        /// <summary>
        /// SN2
        /// </summary>
        public string Sn2
        { get; set; }
        #endregion Model


    }
}
