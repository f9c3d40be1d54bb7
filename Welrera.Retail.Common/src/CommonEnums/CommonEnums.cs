/*
 * Shared enumerations for message colours, messenger tokens, member platform, login outcomes,
 * window animations and price-edit permission codes. Most members carry explicit numbers, so
 * renumbering changes any value stored or compared as an integer.
 */
namespace Welrera.Retail.Common.CommonEnums
{
    public enum InfoType
    {        
        //用户错误信息——蓝色
        Info=3,
        //成功提示信息——绿色
        Success=1,
        // 系统错误信息——红色
        Fail=2,
        //警告信息——黄色
        Warn=4,
        /// <summary>
        /// Error and Failure have no colour note. Values are explicit, so declaration order differs
        /// from numeric order (Success 1, Fail 2, Info 3).
        /// </summary>
        Error=5,
        Failure=6,
    }
    /// <summary>
    /// 消息传递类型标示
    /// </summary>
    public enum MessengerEnum
    {
        /// <summary>
        /// Tokens fall into two ranges, 1001–1005 and 2001–2016.
        /// </summary>
        SetMainFocus = 1001,
        PrintLastOrder =1002,
        RefreshComList=1003,
        SetCusScreenList=1004,
        //工作环境数据已加载完成 通知视图获取需要的数据
        WorkDataLoaded=1005,
        ScreenOut=2001,
        AnimationUse = 2002,
        MainMessengerEnum = 2003,
        SysMessageChanged = 2004,
        ClearPlugins = 2005,
        CusScreen = 2006,
        Advert_Publish = 2007,
        MainStatusChanged = 2008,
        BillViewFocused = 2009,
        ShowPtypeAddView = 2010,
        ShowMoneyOnScreen = 2011,
        SetFocusMainPageBarCode = 2012,
        SetFocus = 2013,
        UpdateSystem = 2014,
        SteeConfigSetting = 2015,
        SUBJECT_ADDCLIENTID = 2016
    }
    /// <summary>
    /// 使用第三方会员平台类型
    /// </summary>
    public enum PlatformTypeEnum
    {
        LocalVip = -1,
        OnLineVip = 17
    }

    /// <summary>
    /// Outcomes use separate ranges: failures 1–12, navigation targets 101–104, reset or rebuild
    /// 201–202, and 301–303.
    /// </summary>
    public enum LoginResultStatus
    {
        //登录失败
        LoginFail = 1,
        //没有门店设置为主门店或者门店自身存在问题
        StoreException = 2,
        //系统异常
        SysException = 3,
        //系统重建异常
        SysReBuildException = 4,
        //初始化界面
        InitWind=5,
        //离线登录失败
        OffLineLoginException = 6,

        //跳转到首页
        ShowMain = 101,
        //跳转到数据工作
        ShowDataInit = 103,
        //跳转到门店选择界面
        ShowStoreSelect = 104,
        //需要充值
        NeedReset = 201,
        //需要重建
        NeedRebuild = 202,
        LoginSuccess = 301,
        NeedSelectStore = 302,
        NeedInitData = 303,
        // 以下为登录失败（小于100）
        InvalidStaff = 7,
        NetOff = 8,
        NoStore = 9,
        Faild = 10,
        InitStoreFaild = 11,
        OpenFaild = 12,
    }

    /// <summary>
    /// 过衣柜展示效果
    /// </summary>
    public enum WindowShowStoryEnum
    {
        /// <summary>
        /// 放大
        /// </summary>
        [System.ComponentModel.Description("放大")]
        MinToMax=1,
        /// <summary>
        /// 下拉
        /// </summary>
        [System.ComponentModel.Description("下拉")]
        UpDown=2,
        /// <summary>
        /// 上拉
        /// </summary>
        [System.ComponentModel.Description("上拉")]
        DownUp=3,
        /// <summary>
        /// 横向翻转
        /// </summary>
    [System.ComponentModel.Description("横向翻转")]
        XReverse = 4,
    }

    /// <summary>
    /// 开单时修改单价、折扣的权限码，取自 Welrera.Retail.Entity.Enum.PermissionsType
    /// </summary>
    public enum OperatorPermissionCode
    {
        修改单价 = 2159,
        修改折扣 = 2167,
        修改退货单价 = 2189,
        修改退货折扣 = 2162,
        // 红冲单按退货的权限判断
        红冲单修改单价 = 2189,
        红冲单修改折扣 = 2162,
    }
}
