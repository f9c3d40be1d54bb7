namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 系统新增- 促销明细实体类
    /// </summary>
    public class PromotionPlanEntity :WelreraObject
    {
        /// <summary>
        /// [[STRING]]
        /// </summary>
        public ulong PlanId { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public ulong ProfileId { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public ulong PtypeId { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public decimal Num { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public int Unit { get; set; }
    }
}
