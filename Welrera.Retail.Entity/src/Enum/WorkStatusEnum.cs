using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity.Enum
{
	/// <summary>
	/// 班次状态枚举
	/// </summary>
	public enum WorkStatusEnum
	{
		/// <summary>
		/// 开班
		/// </summary>
		[Description("开班")]
		Start=0,
		/// <summary>
		/// 已交班
		/// </summary>
		[Description("已交班")]
		End=1
	}
}
