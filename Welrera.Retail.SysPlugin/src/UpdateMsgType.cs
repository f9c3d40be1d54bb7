namespace Welrera.Retail.SysPlugin
{
    /// <summary>
    /// 系统更新界面（MessengerEnum.UpdateSystem 消息 "0|类型"）显示的更新类型
    /// </summary>
    public enum UpdateMsgType
    {
        /// <summary>
        /// 更新数据库表（系统重建、升级）
        /// </summary>
        更新数据库表 = 1
    }
}
