using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Utils
{
    /// <summary>
    /// 使TextBox绑定获取焦点的属性
    /// </summary>
    public class TextBoxFocusBehavior : ControlFocusBehaviorBase<TextBox>
    {
        
    }
}
