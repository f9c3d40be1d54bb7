namespace Welrera.Retail.Entity.Enum
{
    using System.ComponentModel;

    /// <summary>
    /// 异常日志类型
    /// </summary>
    public enum ExcLogType
    {
        /// <summary>
        /// 调试
        /// </summary>
        [Description("调试信息")] ExDebug = 90,

        /// <summary>
        /// 通知
        /// </summary>
        [Description("提示信息")] ExInfo = 91,

        /// <summary>
        /// 警告
        /// </summary>
        [Description("警告信息")] ExWarn = 92,

        /// <summary>
        /// 错误
        /// </summary>
        [Description("错误信息")] ExError = 93,

        /// <summary>
        /// 致命
        /// </summary>
        [Description("致命错误")] ExFatal = 99,
    }
}
