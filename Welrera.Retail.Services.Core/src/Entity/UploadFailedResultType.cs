using Dapper.Contrib.Extensions;
using Welrera.Retail.Common;

namespace Welrera.Retail.Services.Core.Entity
{
    /// <summary>
    /// 上传失败类型
    /// </summary>
    public enum UploadFailedResultType
    {
        /// <summary>
        /// 数据有误
        /// </summary>
        DataError = 1,
        /// <summary>
        /// 数据重复
        /// </summary>
        DataRepeat = 2
    }
}
