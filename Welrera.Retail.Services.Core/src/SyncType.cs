using System.ComponentModel;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Services.Core
{
    /// <summary>
    /// 事件类型枚举
    /// </summary>
    public enum SyncType
    {
        //基础信息同步开始
        /// <summary>
        /// 基础信息商品
        /// </summary>        
        Ptype = 1,        
        /// <summary>
        /// 员工
        /// </summary>
        Employee,
        /// <summary>
        /// 会员
        /// </summary>
        CardType,
        /// <summary>
        /// 商品属性
        /// </summary>
        PTypeProp,
        /// <summary>
        /// 记次规则
        /// </summary>
        CountChangeRule,        
        /// <summary>
        /// 客户
        /// </summary>
        Customer,
        /// <summary>
        /// 积分规则
        /// </summary>
        PointsRule,
        /// <summary>
        /// 组合
        /// </summary>       
        PTypeCombos,
        /// <summary>
        /// 商品属性值
        /// </summary>
        PTypePropValue,
        /// <summary>
        /// 门店设备
        /// </summary>
        StorePOS,
        /// <summary>
        /// 支付类型
        /// </summary>
        PaymetType,
        //基础信息同步结束
        /// <summary>
        /// 上传客户
        /// </summary>
        CustomerAdd,
        /// <summary>
        /// 上传订单
        /// </summary>
        OrdersAdd,
        /// <summary>
        /// 上传班次
        /// </summary>
        WorkShiftAdd,
        /// <summary>
        /// 刷新Token
        /// </summary>
        TokenRefresh,
        /// <summary>
        /// 登录状态
        /// </summary>
        LoginStatus,
        /// <summary>
        /// 登录者权限
        /// </summary>
        LoginUserPermissions,
        /// <summary>
        /// 门店基础信息
        /// </summary>
        SysConfig,        
        /// <summary>
        /// 商品库存批次
        /// </summary>
        SerialnoStock,
        /// <summary>
        /// 库存
        /// </summary>
        GoodsStockBatch,
        /// <summary>
        /// 消费记录
        /// </summary>
        VipMemberConsume,
        /// <summary>
        /// 商品门店调价下载
        /// </summary>
        StorePrice,
        /// <summary>
        /// 促销活动
        /// </summary>
        Promotion,
        /// <summary>
        /// 上传票据
        /// </summary>
        BillAdd,
        /// <summary>
        /// 查询门店信息
        /// </summary>
        StoreID,
        /// <summary>
        /// 查询订购单
        /// </summary>
        OrderNoticeQuery,
        /// <summary>
        /// 订购单发货
        /// </summary>
        OrderNoticeDeliver,
        MemberPointsPules,
        /// <summary>
        /// 调拨单添加
        /// </summary>
        AddAllotOrder,
        /// <summary>
        /// 调拨单查询单据头
        /// </summary>
        QueryAllotOrder,
        /// <summary>
        /// 调拨单查询单据明细
        /// </summary>
        QueryAllotOrderDetail,
        /// <summary>
        /// 调拨单确认收货/拒收
        /// </summary>
        TransBillConfirm,
        /// <summary>
        /// 调拨单确认收货/拒收
        /// </summary>
        ConfirmAllotOrder ,
        //查询门店某商品实时库存
        QueryStoreStock ,
        SyncOrderCont,
        CustomerRecharge,
        VipMemberPaypass,
        ProfileID,
        TriggerNewNotice,
        /// <summary>
        /// 商品会员价
        /// </summary>
        [Description("商品会员价")]
        VipPrice,
        /// <summary>
        /// Adding new members at the end leaves the existing numbers unchanged.
        /// </summary>
        Forbid,
        PtypeLimitScope,
        /// <summary>
        /// 推送的促销单（PromotionBiz），与促销活动各记各的同步时间
        /// </summary>
        PromotionNdx
    }
}
