namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品序列号实体类
    /// </summary>
    public class SerialnoStockEntity : WelreraObject
    {
        /// <summary>
        /// 编号
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong PTypeId { get; set; }

        /// <summary>
        /// 仓库编号
        /// </summary>
        public ulong KTypeId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string SnNo { get; set; }

        /// <summary>
        /// 序列号备注
        /// </summary>
        public string SnRemark { get; set; }

        /// <summary>
        /// 使用情况
        /// </summary>
        public int UsedType { get; set; }

        /// <summary>
        /// 核算实体编号
        /// </summary>
        public ulong ProfileId { get; set; }

        /// <summary>
        /// 商品批次
        /// </summary>
        public string Sn1 { get; set; }

        /// <summary>
        /// 商品批次
        /// </summary>
        public string Sn2 { get; set; }
    }
}
