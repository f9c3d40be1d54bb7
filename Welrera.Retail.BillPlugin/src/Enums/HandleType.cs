
namespace Welrera.Retail.BillPlugin.Enums
{
    /// <summary>
    /// 操作类型(用于数量键盘专用)
    /// </summary>
    public enum HandleType
    {
        /// <summary>
        /// 无操作
        /// </summary>
        None,

        /// <summary>
        /// 添加商品
        /// </summary>
        EnterPtype = 101,

        /// <summary>
        /// 删除商品
        /// </summary>
        DeleteItem = 102,

        /// <summary>
        /// 清空商品
        /// </summary>
        Clear = 103,

        /// <summary>
        /// 修改数量
        /// </summary>
        AlterCount = 201,

        /// <summary>
        /// 修改折扣
        /// </summary>
        AlterDiscount = 202,

        /// <summary>
        /// 修改价格
        /// </summary>
        AlterPrice = 203
        
    }
}
