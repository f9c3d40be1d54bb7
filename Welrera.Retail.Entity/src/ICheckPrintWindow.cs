namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 打印选项检查类
    /// </summary>
    public interface ICheckPrintWindow
    {
        /// <summary>
        /// 打印窗口打开模式
        /// </summary>
        bool IsOpenPrintWindow { get; set; }
    }
}
