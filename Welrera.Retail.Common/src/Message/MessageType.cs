namespace Welrera.Retail.Common.Message
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 切换插件
        /// </summary>
        ChangePlugin=0,
        /// <summary>
        /// 切换视图
        /// </summary>
        ChangeView = 1,
        /// <summary>
        /// 返回上一个视图
        /// </summary>
        BackToLastView = 2,
        /// <summary>
        /// 返回主界面
        /// </summary>
        BackToMain = 3,
        /// <summary>
        /// Values run 0 to 7 with no gaps and are explicit, so reordering members keeps their
        /// numbers. A new member needs the next free value.
        /// </summary>
        NewMain = 4,
        /// <summary>
        /// 向视图发送消息
        /// </summary>
        NotifyMessageToView = 5,

        /// <summary>
        /// 向插件发送消息
        /// </summary>
        NotifyMessageToPlugin = 6,
        /// <summary>
        /// 向主界面发送消息
        /// </summary>
        NotifyMessageToMain = 7,
        /// <summary>
        /// 打开插件
        /// </summary>
        OpenPlugin = 8,
        /// <summary>
        /// 加载插件窗口
        /// </summary>
        LoadPlugin = 9,
        /// <summary>
        /// 插件动作
        /// </summary>
        PluginAction = 10,
        /// <summary>
        /// 运行插件
        /// </summary>
        RunPlugin = 11,
        /// <summary>
        /// 关闭插件窗口
        /// </summary>
        PluginCloseWindow = 12,
        /// <summary>
        /// 通知窗口
        /// </summary>
        NOTICE = 13,
        /// <summary>
        /// 模块更新
        /// </summary>
        ModuleUpdate = 14,
        /// <summary>
        /// 退出程序
        /// </summary>
        ExitApplication = 15,
        /// <summary>
        /// 数据库重建
        /// </summary>
        DataBaseRebuild = 16,
        /// <summary>
        /// 单据窗口
        /// </summary>
        BILL = 17,
        /// <summary>
        /// 更新消息
        /// </summary>
        UpdateMessage = 18,
        /// <summary>
        /// 刷新支付方式
        /// </summary>
        RefreshPayDate = 19,
        /// <summary>
        /// 插件消息
        /// </summary>
        PluginMessage = 20,
        /// <summary>
        /// 插件
        /// </summary>
        Plugin = 21,
        /// <summary>
        /// 打开页面视图
        /// </summary>
        OpenPageView = 22,
        /// <summary>
        /// 无
        /// </summary>
        None = 23,
        /// <summary>
        /// 新建调拨计划单
        /// </summary>
        NewAllotOrderPlan = 24,
        /// <summary>
        /// 主界面消息到达
        /// </summary>
        MainWindowMessageArrived = 25,
        /// <summary>
        /// 主界面类型消息
        /// </summary>
        MainTypeMessage = 26,
        /// <summary>
        /// 浮动窗口
        /// </summary>
        Float = 27,
        /// <summary>
        /// 关闭左侧加载
        /// </summary>
        CloseLeftLoaing = 28,
        /// <summary>
        /// 取消页面
        /// </summary>
        CancelPage = 29,
        /// <summary>
        /// 返回单据查询主界面
        /// </summary>
        BackOrderQueryMain = 30,
        /// <summary>
        /// 退出
        /// </summary>
        退出 = 31,
        /// <summary>
        /// 反向操作
        /// </summary>
        反向操作 = 32,
    }
}
