using System.Windows;

namespace Welrera.Retail.Common.Message
{
    /// <summary>
    /// 切换主界面内容区的视图
    /// </summary>
    public class ChangeViewEntity
    {
        /// <summary>
        /// 视图名称（标题）
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 要显示的视图
        /// </summary>
        public FrameworkElement View { get; set; }
        /// <summary>
        /// 附加信息
        /// </summary>
        public string Message { get; set; }
    }
}
