using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 批次编码获取商品响应
    /// </summary>
    public class GetPtypeBySnnoResponse : WelreraResponse
    {
        /// <summary>
        /// 商品信息
        /// </summary>
        public PTypeEntity Ptype { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
