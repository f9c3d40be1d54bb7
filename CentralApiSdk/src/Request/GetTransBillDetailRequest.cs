/*
 * Looks up one bill by Vchcode and Storeid through central.order.gettransbilldetail, with
 * GetTransBillDetailResponse as the result type.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 根据VchCode获取出入库单详情
    /// </summary>
    public class GetTransBillDetailRequest : BaseWelreraRequest<GetTransBillDetailResponse>
    {
        /// <summary>
        /// 出入库单ID
        /// </summary>
        public string Vchcode { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public ulong Storeid { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            // Vchcode is a string here, while EShopDeliverModifyFreightRequest holds it as a
            // ulong; a null string is still handed to Add.
            textParams.Add("vchcode", this.Vchcode);
            textParams.Add("storeid", this.Storeid);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.order.gettransbilldetail";
        }
    }

}
