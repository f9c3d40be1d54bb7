/*
 * Builds the parameters that delete one purchase goods record, which is picked by store id and
 * vchcode, with paging values sent alongside. Validate is empty, so unset ids go out as 0, the
 * ulong default.
 */
namespace CentralApiSdk.Request
{
    using CentralApiSdk.Domain;
    using System.Collections.Generic;

    public class DeletePurchaseGoodsInfoRequest: BaseWelreraRequest<CentralApiSdk.Response.DeletePurchaseGoodsInfoResponse>
    {
        public ulong StoreId { get; set; }

        public ulong Vchcode { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            dictionary.Add("storeid", this.StoreId);
            dictionary.Add("vchcode", this.Vchcode);
            dictionary.Add("pageno", this.PageNo);
            dictionary.Add("pagesize", this.PageSize);
            // Entries from otherParams are added only when that field is non-null, and they come
            // after the fixed keys. A null otherParams leaves just the four fixed entries.
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.purchasegoods.deletepurchasegoodsinfo";
        }
    }
}
