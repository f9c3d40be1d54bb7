using System;
using System.ComponentModel;


namespace Welrera.Retail.Entity.Enum
{
	/// <summary>
	/// 订单类型枚举
	/// </summary>
	public enum OrderTypeEnum
	{
		/// <summary>
		/// 自提
		/// </summary>
		[Description("自提")]
		StorePickedUp=7,
		/// <summary>
		/// 配送
		/// </summary>
		[Description("配送")]
		StoreSend=8
	}
}
