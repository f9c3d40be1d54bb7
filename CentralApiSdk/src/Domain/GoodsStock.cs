namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品库存
    /// </summary>
    public class GoodsStock : WelreraObject
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public ulong id { get; set; }
        /// <summary>
        /// 营业员Id
        /// </summary>
        public ulong storeid { get; set; }
        /// <summary>
        /// 营业员名称
        /// </summary>
        public string storename { get; set; }
        /// <summary>
        /// 商品流水号
        /// </summary>
        public ulong ptypeid { get; set; }
        /// <summary>
        /// 全名
        /// </summary>
        public string fullname { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string usercode { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string barCode { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public string prop1_value { get; set; }
        /// <summary>
        /// 尺码
        /// </summary>
        public string prop2_value { get; set; }
        /// <summary>
        /// 季度
        /// </summary>
        public string prop3_value { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string standard { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string brand { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string unitname { get; set; }
        /// <summary>
        /// SKU 序号
        /// </summary>
        public ulong skuid { get; set; }

        /// <summary>
        /// 销售量
        /// </summary>
        public decimal saleQty { get; set; }
    }
}
