using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品批次实体类
    /// </summary>
    public class GoodsStockBatchEntity : WelreraObject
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
        /// 仓库
        /// </summary>
        public ulong KTypeId { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime ProduceDate { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 货位
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 核算实体
        /// </summary>
        public ulong ProfileId { get; set; }
    }
}
