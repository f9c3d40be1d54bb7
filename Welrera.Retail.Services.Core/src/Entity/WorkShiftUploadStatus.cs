namespace Welrera.Retail.Services.Core.Entity
{
    /// <summary>
    /// 班次上传状态（BF_WorkShifts.UploadStatus）
    /// </summary>
    public enum WorkShiftUploadStatus
    {
        /// <summary>
        /// 待上传
        /// </summary>
        Uploading = 0,
        /// <summary>
        /// 已上传
        /// </summary>
        Uploaded = 1
    }
}
