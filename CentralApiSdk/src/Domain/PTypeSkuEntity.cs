namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品规格
    /// </summary>
    public class PTypeSkuEntity : WelreraObject
    {
        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong PTypeID { get; set; }

        /// <summary>
        /// 执行码
        /// </summary>
        public ulong SkuID { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public ulong Prop1 { get; set; }

        /// <summary>
        /// 尺码
        /// </summary>
        public ulong Prop2 { get; set; }

        /// <summary>
        /// 杯型
        /// </summary>
        public ulong Prop3 { get; set; }

        /// <summary>
        /// 核算实体
        /// </summary>
        public ulong Profileid { get; set; }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// 停用
        /// </summary>
        public bool Isstop { get; set; }
    }
}
