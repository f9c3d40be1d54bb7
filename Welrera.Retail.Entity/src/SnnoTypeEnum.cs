namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 串号类型
    /// </summary>
    public enum SnnoTypeEnum
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 0,

        /// <summary>
        /// 串号
        /// </summary>
        Snno = 1,

        /// <summary>
        /// SN1
        /// </summary>
        Sn1 = 2,

        /// <summary>
        /// SN2
        /// </summary>
        Sn2 = 3
    }
}
