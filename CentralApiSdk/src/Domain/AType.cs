using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    public class AType : WelreraObject
    {
        /// <summary>
        /// id
        /// </summary>
        public ulong id { set; get; }

        /// <summary>
        /// 父id
        /// </summary>
        public ulong parid { set; get; }

        /// <summary>
        /// 类型分组
        /// </summary>
        public string typeId { set; get; }

        /// <summary>
        /// 父类型分组
        /// </summary>
        public string parTypeId { set; get; }

        /// <summary>
        /// 等级
        /// </summary>
        public short leveal { set; get; }

        /// <summary>
        /// 是否有下级
        /// </summary>
        public int sonnum { set; get; }

        /// <summary>
        /// Count of child nodes, kept separately from sonnum, which the existing comment describes
        /// as a has-children flag.
        /// </summary>
        public int soncount { set; get; }

        /// <summary>
        /// 是否是分类
        /// </summary>
        public bool isclass { set; get; }

        /// <summary>
        /// 全称，不包含前缀
        /// </summary>
        public string fullname { set; get; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { set; get; }

        /// <summary>
        /// 首拼
        /// </summary>
        public string namePy { set; get; }

        /// <summary>
        /// Code assigned by the user, stored as free text.
        /// </summary>
        public string usercode { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { set; get; }

        /// <summary>
        /// System row flag, kept separately from deleted and isstop.
        /// </summary>
        public bool sysrow { set; get; }

        /// <summary>
        /// 删除
        /// </summary>
        public bool deleted { set; get; }

        /// <summary>
        /// 排序
        /// </summary>
        public int rowindex { set; get; }

        /// <summary>
        /// 最新编辑时间
        /// </summary>
        public DateTime modifiedTime { set; get; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool isstop { set; get; }

        /// <summary>
        /// 支付类型对应银行
        /// </summary>
        public List<ATypeF2FPay> F2FPayList { set; get; }

        /// <summary>
        /// 三方授权列表
        /// </summary>
        public List<ThirdAuth> ThirdAuthList { set; get; }
    }
}
