using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 采购订单实体类
    /// </summary>
    public class DlyndxOrderEntity : WelreraObject
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 单据号码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string InputNo { get; set; }

        /// <summary>
        /// 经手人编号
        /// </summary>
        public ulong EtypeId { get; set; }

        /// <summary>
        /// 是否已执行完毕
        /// </summary>
        public int OrderOver { get; set; }

        /// <summary>
        /// 是否已审核完毕
        /// </summary>
        public int AuditOver { get; set; }

        /// <summary>
        /// 1:现款,2:挂账,3:赊销
        /// </summary>
        public int VchType { get; set; }
        
        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// 送达地
        /// </summary>
        public ulong Btypeid { get; set; }

        /// <summary>
        /// 发货仓库
        /// </summary>
        public ulong Ktypeid { get; set; }

        /// <summary>
        /// 单位/部门 核算实体
        /// </summary>
        public ulong profileid { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal Total { get; set; }
    }
}
