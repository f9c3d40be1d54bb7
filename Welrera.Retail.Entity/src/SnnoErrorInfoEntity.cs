namespace Welrera.Retail.Entity
{
    /// <summary>
    /// Carries one serial-number validation failure for display, pairing the barcode, product and
    /// serial string with the message; it is not mapped to a table.
    /// </summary>
    public class SnnoErrorInfoEntity
    {
        /// <summary>
        /// 串号
        /// </summary>
        public string BarCode { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// 产品名
        /// </summary>
        public string PTypeName { get; set; }

        /// <summary>
        /// 串号串
        /// </summary>
        public string Snno { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo { get; set; }
    }
}
