using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity.Enum
{
	/// <summary>
	/// 上传状态枚举
	/// </summary>
	public enum UploadStatusEnum
	{
		/// <summary>
		/// 未上传
		/// </summary>
		[Description("未上传")]
		UnUpload=0,
		/// <summary>
		/// 上传中
		/// </summary>
		[Description("上传中")]
		InUpload=1,
		/// <summary>
		/// 已上传
		/// </summary>
        [Description("已上传")]
        HasUpload = 2,
        /// <summary>
        /// 上传失败
        /// </summary>
        [Description("上传失败")]
        UploadFailed = 3
	}


}
