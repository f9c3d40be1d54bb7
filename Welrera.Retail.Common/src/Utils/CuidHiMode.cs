namespace Welrera.Retail.Common.Utils
{
    /// <summary>
    /// CuidHi 获取模式
    /// </summary>
    public enum CuidHiMode
    {
        /// <summary>
        /// 自定义的机制，有可能导致多机生成的CUID不一致
        /// </summary>
        Custom,
        /// <summary>
        /// 以长辣椒的方式向数据库申请下一段ID的机制，逻辑更简洁且多机不会重复
        /// </summary>
        Carpa
    }
}
