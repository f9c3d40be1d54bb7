using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 组合
    /// </summary>
    public class Combo : WelreraObject
    {
        /// <summary>
        /// 组合编号
        /// </summary>
        public ulong ID { get; set; }

        /// <summary>
        /// 组合名称
        /// </summary>
        public string ComboName { get; set; }

        /// <summary>
        /// 组合编码
        /// </summary>
        public string ComboCode { get; set; }

        /// <summary>
        /// 组合类型
        /// </summary>
        public int ComboType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// 停用标志
        /// </summary>
        public bool Stoped { get; set; }

        /// <summary>
        /// 组合价
        /// </summary>
        public decimal TotalPrice { get; set; }

        /// <summary>
        /// 打印名称
        /// </summary>
        public bool IsPrintName { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight { get; set; }

        /// <summary>
        /// 体积
        /// </summary>
        public decimal Volume { get; set; }

        /// <summary>
        /// 组合明细
        /// </summary>
        public List<ComboDetail> ComboDetails { get; set; }

        /// <summary>
        /// 编辑时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }
    }
}
