using System;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Common.Business.Entity
{
    /// <summary>
    /// 操作事件日志类
    /// </summary>
    [Table("BF_OperatorEventLogs")]
    public class OperatorEventLogEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }
        /// <summary>
        /// 公司ID
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public string WorkID { get; set; }
        /// <summary>
        /// 操作员ID
        /// </summary>
        public string OperatorID { get; set; }
        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 事件类型
        /// </summary>
        public OperatorEventLogEnum EventType { get; set; }
        /// <summary>
        /// 事件描述
        /// </summary>
        public string EventDescription { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
    /// <summary>
    /// 操作事件日志统计类
    /// </summary>
    public enum OperatorEventLogEnum
    {
        /// <summary>
        /// 零售开单
        /// </summary>
        [System.ComponentModel.Description("零售开单")]
        RetailBill=0,
        /// <summary>
        /// 零售退货
        /// </summary>
        [System.ComponentModel.Description("零售退货")]
        RetailBackBill=1,
        /// <summary>
        /// 挂单
        /// </summary>
        [System.ComponentModel.Description("挂单")]
        Upbill=2,
        /// <summary>
        /// 开钱箱
        /// </summary>
        [System.ComponentModel.Description("开钱箱")]
        OpenMoneybox=3,
        /// <summary>
        /// 清除缓存
        /// </summary>
        [System.ComponentModel.Description("清除缓存")]
        ClearCache=4,
        /// <summary>
        /// 系统重建
        /// </summary>
        [System.ComponentModel.Description("系统重建")]
        RebuidSystem=5,
        /// <summary>
        /// 优惠确认
        /// </summary>
        [System.ComponentModel.Description("优惠确认")]
        ManagerPrivilege=6,
        /// <summary>
        /// 会员支付密码
        /// </summary>
        [System.ComponentModel.Description("会员支付密码")]
        Paypassword=7,
        /// <summary>
        /// 设置支付密码
        /// </summary>
        [System.ComponentModel.Description("设置支付密码")]
        SetPaypassword=8,
        /// <summary>
        /// 方法自行调用
        /// </summary>
        [System.ComponentModel.Description("方法自行调用")]
        CommandInvoke=100,
        /// <summary>
        /// 设置会员密码
        /// </summary>
        [System.ComponentModel.Description("设置会员密码")]
        SetVIPPassword=9,
        /// <summary>
        /// 存草稿
        /// </summary>
        [System.ComponentModel.Description("存草稿")]
        Draft=10,
        /// <summary>
        /// 零售
        /// </summary>
        [System.ComponentModel.Description("零售")]
        Sale=11,
        /// <summary>
        /// 零售退货
        /// </summary>
        [System.ComponentModel.Description("零售退货")]
        SalesRefund=12,
        /// <summary>
        /// 身份验证
        /// </summary>
        [System.ComponentModel.Description("身份验证")]
        AuthIdentiCation=13,
        /// <summary>
        /// 存单打印结算
        /// </summary>
        [System.ComponentModel.Description("存单打印结算")]
        存单打印结算=14,
        /// <summary>
        /// 系统重建
        /// </summary>
        [System.ComponentModel.Description("系统重建")]
        系统重建=15,
        /// <summary>
        /// 删除本地数据
        /// </summary>
        [System.ComponentModel.Description("删除本地数据")]
        删除本地数据=16
    }
}
