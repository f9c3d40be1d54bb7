using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取条码秤商品响应
    /// </summary>
    public class GetBarCodePtypeResponse : WelreraResponse
    {
        /// <summary>
        /// 条码价格关系列表
        /// </summary>
        public IList<BarCodeScalePtypesEntity> BarCodeScaleEntity { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
