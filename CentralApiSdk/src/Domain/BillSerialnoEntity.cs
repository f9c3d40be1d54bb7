namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 销售单据序列号
    /// </summary>
    public class BillSerialnoEntity : WelreraObject
    {
        /// <summary>
        /// 编码
        /// </summary>
        public ulong id { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong vchcode { get; set; }

        /// <summary>
        /// 明细编码
        /// </summary>
        public ulong dlyorder { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string snno { get; set; }

        /// <summary>
        /// 所属虚拟仓ID
        /// </summary>
        public ulong profileid { get; set; }
    }
}
