using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity.Enum
{
	/// <summary>
	/// 订单查询条件枚举
	/// </summary>
	public enum OrderSearchEnum
	{
		/// <summary>
		/// 订单编号
		/// </summary>
		[Description("订单编号")]
		TradeNo = 0,
		/// <summary>
		/// 买家手机
		/// </summary>
		[Description("买家手机")]
		BuyerPhone = 1,
		/// <summary>
		/// 买家姓名
		/// </summary>
		[Description("买家姓名")]
		BuyerName = 2
	}
}
