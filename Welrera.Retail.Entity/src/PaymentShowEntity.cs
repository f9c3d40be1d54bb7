namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 支付方式选择列表的行
    /// </summary>
    public class PaymentShowEntity : PaymentTypeEntity
    {
        /// <summary>
        /// 快捷键显示文字
        /// </summary>
        public string StrKeyName { get; set; }
    }
}
