/*
 * Holds the result of adding purchase goods: a status flag with a message, the document number
 * Vchcode and a record total.
 */
namespace CentralApiSdk.Response
{
    public class AddPurchaseGoodsInfoResponse : WelreraResponse
    {
        public bool Status { get; set; }

        public string ResultMsg { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
