namespace Welrera.Retail.MembersPlugin.Model
{
    /// <summary>
    /// 会员卡状态选项
    /// </summary>
    public class VipStatus
    {
        /// <summary>
        /// 状态值（0启用，1停用）
        /// </summary>
        public int VipStatusKey { get; set; }

        /// <summary>
        /// 状态名称
        /// </summary>
        public string VipStatusName { get; set; }
    }
}
