using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取退货商品响应 
    /// </summary>
    public class GetRefundPtypeBySnnoResponse : WelreraResponse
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
