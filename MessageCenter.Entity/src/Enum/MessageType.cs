using System;

namespace MessageCenter.Entity.Enum
{
    /// <summary>
    /// 发送通知的类型
    /// </summary>
    public enum MessageType
    {
        //【特别的我单独抽出来由推送系统维护这两个通知 走单独的流程】
        /// <summary>
        /// 推送系统注册
        /// </summary>
        Register = 0,
        /// <summary>
        /// 推送系统注销
        /// </summary>
        Deregister = 1,

        //以下是具体业务同步类型
        /// <summary>
        /// 会员同步
        /// </summary>
        PTypeSync = 10,
        /// <summary>
        /// 会员临时表同步  在会员界面会更改该字段数目 而店员手机上需要临时废弃掉 重启则正常了
        /// </summary>
        VipSync = 20,
        /// <summary>
        ///【门店】 门店同步
        /// </summary>
        StoreSync = 30,
        /// <summary>
        ///【店员】当面付同步
        /// </summary>
        F2FPaySync = 40,
        /// <summary>
        /// 【店师傅】员工同步
        /// </summary>
        EmployeeSync = 50,
        /// <summary>
        /// 同步个性化设置
        /// </summary>
        SystemConfigSync = 60,
        /// <summary>
        /// C端促销活动修改 用于促销活动的开始和关闭的时候触发 给app同步数据
        /// </summary>
        PromotionSync = 71,
        /// <summary>
        /// eshop新订单通知
        /// </summary>
        EShopNewOrder = 111,
        /// <summary>
        /// 部分暂停营业
        /// </summary>
        StopStoreSync = 120,
        /// <summary>
        /// 部分门店收银员暂停营业
        /// </summary>
        StopPosSync = 130,
        /// <summary>
        /// 换新活动禁用启用操作
        /// </summary>
        PowerForbidSync = 140
    }
}
