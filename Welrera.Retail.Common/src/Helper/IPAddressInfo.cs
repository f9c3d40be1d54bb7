namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// IPV4、IPV6地址
    /// </summary>
    public class IPAddressInfo
    {
        /// <summary>
        /// IPV4地址
        /// </summary>
        public string IPV4 { get; set; }
        /// <summary>
        /// IPV6地址
        /// </summary>
        public string IPV6 { get; set; }
    }
}
