/*
 * Builds the parameter map for adding a purchase goods record: the PurchaseGoodsEntity travels as
 * one JSON string, while the store id and paging values are added as plain entries.
 */
namespace CentralApiSdk.Request
{
    using CentralApiSdk.Domain;
    using CentralApiSdk.Util;
    using System.Collections.Generic;

    public class AddPurchaseGoodsInfoRequest : BaseWelreraRequest<CentralApiSdk.Response.AddPurchaseGoodsInfoResponse>
    {
        public PurchaseGoodsEntity pgEntity { get; set; }

        public ulong storeId { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // ToJson turns pgEntity into a single "pgentity" value, so the entity's nested fields
            // reach the server as one text parameter rather than as separate keys.
            dictionary.Add("pgentity", this.pgEntity.ToJson<PurchaseGoodsEntity>());
            dictionary.Add("storeid", this.storeId);
            dictionary.Add("pageno", this.PageNo);
            dictionary.Add("pagesize", this.PageSize);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.purchasegoods.addpurchasegoodsinfo";
        }
    }
}
