using Welrera.Retail.Common.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Welrera.Retail.Common
{
    /// <summary>
    /// Main and Sub take the implicit values 0 and 1.
    /// </summary>
    public enum BusinessPluginType
    {
        Main,
        Sub,
        MAIN,
        F2Help,
        ComboPromoFactory,
        Promo,
        Engin,
        OfferPlugins,
        Promotion
    }
    /// <summary>
    /// 流程插件，例如退货流程，零售流程
    /// </summary>
    public interface IBusinessPlugin : Castle.DynamicProxy.IInterceptor
    {
        /// <summary>
        /// Because IBusinessPlugin extends IInterceptor, every implementation must also supply
        /// Intercept for use in a Castle proxy.
        /// </summary>
        string Name { get; }
        BusinessPluginType Type { get; }
        void Init(GalaSoft.MvvmLight.ViewModelBase viewModel);
    }

    /// <summary>
    /// 编辑账单的功能键需要的控件
    /// </summary>
    public interface IBillPlugin : IPlugin
    {
        /// <summary>
        /// Returns the element for the requested ViewType, either Refund or PreFeeView.
        /// </summary>
        FrameworkElement GetCurrentView(ViewType viewType);
    }
    /// <summary>
    /// Values are implicit from zero in declaration order.
    /// </summary>
    public enum PluginType
    {
        /// <summary>
        /// 主界面
        /// </summary>
        Main,
        /// <summary>
        /// 顶部插件
        /// </summary>
        HeaderView,
        /// <summary>
        /// 弹出功能
        /// </summary>
        Pop,
        /// <summary>
        /// 开单插件，即主界面
        /// </summary>
        BILL = Main,
        /// <summary>
        /// 只提供视图
        /// </summary>
        View = 3,
        /// <summary>
        /// 工具插件
        /// </summary>
        Tool = 4,
        /// <summary>
        /// 扩展插件
        /// </summary>
        ExtendedPlugIn = 5,
        /// <summary>
        /// 系统设置插件
        /// </summary>
        SysPlugin = 6,
    }
    public enum ViewType
    {
        /// <summary>
        /// 退货单编辑页表视图
        /// </summary>
        Refund,
        /// <summary>
        /// 预付款的视图
        /// </summary>
        PreFeeView
    }

    /// <summary>
    /// A plugin is known by PluginUniqueMark. Name, Icon and Funcs serve its button, and Type picks
    /// where View appears.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// 右下角插件按钮上的名字
        /// </summary>
        string Name { get; }
        /// <summary>
        /// 功能项
        /// </summary>
        IList<PluginFunc> Funcs { get; }
        /// <summary>
        /// 按钮的图标
        /// </summary>
        ImageSource Icon { get; }
        /// <summary>
        /// 要显示的视图
        /// </summary>
        FrameworkElement View { get; }
        /// <summary>
        /// 接收消息
        /// </summary>
        void ReceiveMessage(object param);
        /// <summary>
        /// 执行插件初始化的方法
        /// </summary>
        void Init();
        /// <summary>
        /// 插件类型
        /// </summary>
        PluginType Type { get; }
        /// <summary>
        /// 唯一标识
        /// </summary>
        string PluginUniqueMark { get; }

        /// <summary>
        /// fe defaults to null, so callers may call this with no argument.
        /// </summary>
        void ChangeVisible(FrameworkElement fe=null);
        /// <summary>
        /// 在集合中的索引
        /// </summary>
        int Index { get;  }
    }

}
