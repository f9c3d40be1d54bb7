using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品实体类
    /// </summary>
    public class ProductEntity : WelreraObject
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public ulong NumId { get; set; }

        /// <summary>
        /// 内部编码
        /// </summary>
        public string OuterId { get; set; }

        /// <summary>
        /// 主图片URL
        /// </summary>
        public string PicUrl { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 销售属性别名
        /// </summary>
        public string PropAlias { get; set; }

        /// <summary>
        /// 商品库存状态
        /// </summary>
        public int stockStatus { get; set; }

        /// <summary>
        /// 商品SKU列表
        /// </summary>
        public IList<ProductSkuEntity> skus { get; set; }
    }
}
