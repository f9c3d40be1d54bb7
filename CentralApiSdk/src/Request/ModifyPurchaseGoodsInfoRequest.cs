/*
 * Builds the parameters for modifying a purchase goods record. Its fields and keys match
 * AddPurchaseGoodsInfoRequest, so only the API name central.purchasegoods.modifypurchasegoodsinfo
 * separates the two calls.
 */
namespace CentralApiSdk.Request
{
    using CentralApiSdk.Domain;
    using CentralApiSdk.Util;
    using System.Collections.Generic;

    public class ModifyPurchaseGoodsInfoRequest: BaseWelreraRequest<CentralApiSdk.Response.ModifyPurchaseGoodsInfoResponse>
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
            // ToJson is called on pgEntity with no null check here, so whatever a missing entity
            // produces is decided by ToJson. The resulting JSON text is stored under the single
            // key "pgentity".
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
            return "central.purchasegoods.modifypurchasegoodsinfo";
        }
    }
}
