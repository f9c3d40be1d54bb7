namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 系统新增- 促销单明细实体类
    /// </summary>
    public class PromotiondlyEntity : WelreraObject
    {
        /// <summary>
        /// [[STRING]]
        /// </summary>
        public ulong Dlyorder { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public ulong ProifileId { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public ulong GiveawayId { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public decimal GiveawayNum { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public decimal GiveAwayPrice { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public decimal Num { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public decimal Preference { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public string Summary { get; set; }
    }
}
