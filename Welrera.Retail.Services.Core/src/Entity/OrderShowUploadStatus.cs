namespace Welrera.Retail.Services.Core.Entity
{
    /// <summary>
    /// 订单上传状态（BF_Orders.UploadStatus）
    /// </summary>
    public enum OrderShowUploadStatus
    {
        /// <summary>
        /// 已上传
        /// </summary>
        Uploaded = 1
    }
}
