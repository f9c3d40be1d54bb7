namespace Welrera.Retail.MembersPlugin.Model
{
    /// <summary>
    /// 会员所属平台选项
    /// </summary>
    public class PlatformType
    {
        /// <summary>
        /// 平台值（-1本地）
        /// </summary>
        public int PlatformKey { get; set; }

        /// <summary>
        /// 平台名称
        /// </summary>
        public string PlatformName { get; set; }
    }
}
