namespace Welrera.Retail.Common
{
    /// <summary>
    /// Start and Close are the only lifecycle members. No disposal is declared.
    /// </summary>
    public interface IKeyboard
    {
        /// <summary>
        /// 启动改键盘
        /// </summary>
        void Start();
        /// <summary>
        /// 关闭改键盘
        /// </summary>
        void Close();
    }
}
