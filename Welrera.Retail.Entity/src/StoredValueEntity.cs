namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 储值VIP账目信息
    /// </summary>
    public class StoredValueEntity
    {
        /// <summary>
        /// 储值VIP账目信息储值金额
        /// </summary>
        public decimal InValueTotal { get; set; }
        /// <summary>
        /// 储值VIP账目信息账目名称
        /// </summary>
        public string ATypeName { get; set; }

    }
}
