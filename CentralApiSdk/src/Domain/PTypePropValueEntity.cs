using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品属性代码
    /// </summary>
    public class PTypePropValueEntity : WelreraObject
    {
        /// <summary>
        /// 编号
        /// </summary>
        public ulong id { get; set; }

        /// <summary>
        /// 商品属性代码首编号
        /// </summary>
        public ulong propid { get; set; }

        /// <summary>
        /// 代码
        /// </summary>
        public string usercode { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int rowindex { get; set; }

        /// <summary>
        /// 停用
        /// </summary>
        public bool isstop { get; set; }

        /// <summary>
        /// 删除
        /// </summary>
        public bool deleted { get; set; }

        /// <summary>
        /// 编辑时间
        /// </summary>
        public DateTime modifiedTime { get; set; }

        /// <summary>
        /// 核算实体
        /// </summary>
        public ulong profileid { get; set; }
    }
}
