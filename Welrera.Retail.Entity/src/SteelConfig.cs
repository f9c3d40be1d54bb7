namespace Welrera.Retail.Entity
{
    /// <summary>
    /// Serial-port settings for an electronic scale; not mapped to a table. ComName, BraudRate,
    /// DataByte, StopByte and CheckByte must match the scale's port settings or readings cannot be
    /// parsed.
    /// </summary>
    public class SteelConfig
    {
        /// <summary>
        /// 品牌
        /// </summary>
        public int Brand { get; set; }

        /// <summary>
        /// 串口
        /// </summary>
        public string ComName { get; set; }

        /// <summary>
        /// 数据位
        /// </summary>
        public int DataByte { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int BraudRate { get; set; }

        /// <summary>
        /// 停止位
        /// </summary>
        public int StopByte { get; set; }

        /// <summary>
        /// 校验位
        /// </summary>
        public int CheckByte { get; set; }

        /// <summary>
        /// 读取间隔
        /// </summary>
        public int ResTime { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public bool IsFast { get; set; }

        /// <summary>
        /// 弹窗返回重量 
        /// </summary>
        public bool IsPopWeight { get; set; }

        /// <summary>
        /// 置顶显示
        /// </summary>
        public bool IsModal { get; set; }

        /// <summary>
        /// 无操作自动关闭页面
        /// </summary>
        public int AutoCloseTime { get; set; }

        /// <summary>
        /// 使用电子秤
        /// </summary>
        public bool UseSteel { get; set; }
    }
}
