namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// CPU信息
    /// </summary>
    public class CPUInfo
    {
        /// <summary>
        /// CPU名称
        /// </summary>
        public string CpuName { get; set; }
        /// <summary>
        /// CPU版本号
        /// </summary>
        public string CpuVersion { get; set; }
        /// <summary>
        /// CPU数量
        /// </summary>
        public int Count { get; set; }
    }
}
