using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 扩展属性
    /// </summary>
    public class PtypePropEntity : WelreraObject
    {
        /// <summary>
        /// 类型 0-款式扩展属性1 1-款式扩展属性2  2-款式扩展属性3  3-商品扩展属性1 4-商品扩展属性2 5-商品扩展属性3
        /// </summary>
        public int TypeID { set; get; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Enabled { set; get; }

        /// <summary>
        /// 启用标题
        /// </summary>
        public string Title { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { set; get; }

        /// <summary>
        /// 最后一次修改时间
        /// </summary>
        public DateTime? ModifiedTime { set; get; }
    }
}
