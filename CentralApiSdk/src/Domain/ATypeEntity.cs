using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// One node of the class tree; typeId and parTypeId tie a node to its parent.
    /// </summary>
    public class ATypeEntity : WelreraObject
    {
        /// <summary>
        /// 商品类别流水号
        /// </summary>
        public ulong id { get; set; }

        /// <summary>
        /// 父类别流水号（保留字段）
        /// </summary>
        public ulong parid { get; set; }

        /// <summary>
        /// 商品类别序号
        /// </summary>
        public string typeId { get; set; }

        /// <summary>
        /// 父类别序号
        /// </summary>
        public string parTypeId { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public short leveal { get; set; }

        /// <summary>
        /// 同级顺序号
        /// </summary>
        public int sonnum { get; set; }

        /// <summary>
        /// 下级类型数（保留字段）
        /// </summary>
        public int soncount { get; set; }

        /// <summary>
        /// 类别节点
        /// </summary>
        public bool isclass { get; set; }

        /// <summary>
        /// 商品类别全名
        /// </summary>
        public string fullname { get; set; }

        /// <summary>
        /// 商品类别名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 名称拼音简写
        /// </summary>
        public string namePy { get; set; }

        /// <summary>
        /// 编码（传输前端）（前端对应撤消）
        /// </summary>
        public string usercode { get; set; }

        /// <summary>
        /// 约定（传输前端）（前端对应撤消）
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// 系统行
        /// </summary>
        public bool sysrow { get; set; }

        /// <summary>
        /// 删除
        /// </summary>
        public bool deleted { get; set; }

        /// <summary>
        /// 用于记录拖拽后到节点下面的节点显示的次序，改变父节点数据不会加1_X_XX
        /// </summary>
        public int rowindex { get; set; }

        /// <summary>
        /// 最后修改日期
        /// </summary>
        public DateTime modifiedTime { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public ulong profileid { get; set; }
    }
}
