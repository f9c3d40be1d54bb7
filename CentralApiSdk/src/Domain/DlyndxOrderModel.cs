namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 采购订单模型
    /// </summary>
    public class DlyndxOrderModel : WelreraObject
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public System.DateTime Date { get; set; }

        /// <summary>
        /// 单据号码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string InputNo { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string InputNoName { get; set; }

        /// <summary>
        /// 经手人编号
        /// </summary>
        public ulong EtypeId { get; set; }

        /// <summary>
        /// 经手人名称
        /// </summary>
        public string EtypeName { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 零售价金额
        /// </summary>
        public decimal RetailPriceTotal { get; set; }

        /// <summary>
        /// 执行数量
        /// </summary>
        public decimal HasFinishCount { get; set; }

        /// <summary>
        /// 未执行数量
        /// </summary>
        public decimal UnFinishCount { get; set; }

        /// <summary>
        /// 多执行数量
        /// </summary>
        public decimal AdditionCount { get; set; }

        /// <summary>
        /// 是否已执行完毕
        /// </summary>
        public int OrderOver { get; set; }

        /// <summary>
        /// 执行状态 已执行完毕,部分已执行,未执行
        /// </summary>
        public string OrderOverName { get; set; }

        /// <summary>
        /// 是否已审核完毕
        /// </summary>
        public int AuditOver { get; set; }

        /// <summary>
        /// 审核状态 已审核完毕,部分已审核，未审核
        /// </summary>
        public string AuditOverName { get; set; }

        /// <summary>
        /// 是否已覆核
        /// </summary>
        public int UserOver { get; set; }
    }
}
