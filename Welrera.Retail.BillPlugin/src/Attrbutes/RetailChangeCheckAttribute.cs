using System;

namespace Welrera.Retail.BillPlugin.Attrbutes
{
    /// <summary>
    /// 方法特性，用于标识这是修改换货点菜界面两个商品数量的必要操作
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RetailChangeCheckAttribute : Attribute
    { }
}
