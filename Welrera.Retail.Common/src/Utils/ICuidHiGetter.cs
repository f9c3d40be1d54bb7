namespace Welrera.Retail.Common.Utils
{
    /// <summary>
    /// CuidHi 获取器接口
    /// </summary>
    public interface ICuidHiGetter
    {
        /// <summary>
        /// 获取下一段 idHi 值
        /// </summary>
        /// <param name="siteId">下单门店siteId</param>
        /// <returns>下一段idHi值</returns>
        ulong GetHi(string siteId);
    }
}
