/*
 * Builds the query for central.purchasegoods.getpurchasegoodsinfo from a Number, a start and end
 * time, the OrderOver and AuditOver flags, a store id, a Vchtype and paging values. Every field
 * except Number is a value type, so unset numeric fields still appear in the map as 0.
 */
namespace CentralApiSdk.Request
{
    using System;
    using System.Collections.Generic;

    public class GetPurchaseGoodsInfoRequest : BaseWelreraRequest<CentralApiSdk.Response.GetPurchaseGoodsInfoResponse>
    {
        public string Number { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int OrderOver { get; set; }

        public int AuditOver { get; set; }

        public ulong StoreId { get; set; }

        public int Vchtype { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // Number is the only reference-type field. A null value is passed to Add as is, with
            // no check here.
            dictionary.Add("number", this.Number);
            // StartTime and EndTime are DateTime values. Their text format comes from
            // WelreraDictionary, and unset values are sent as DateTime.MinValue.
            dictionary.Add("starttime", this.StartTime);
            dictionary.Add("endtime", this.EndTime);
            // OrderOver and AuditOver are ints, not bools, so any value the caller sets, including
            // values other than 0 and 1, is sent unchanged.
            dictionary.Add("orderover", this.OrderOver);
            dictionary.Add("auditover", this.AuditOver);
            dictionary.Add("storeid", this.StoreId);
            // Vchtype is an int with no range check. An unset value is added as vchtype 0.
            dictionary.Add("vchtype", this.Vchtype);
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
            return "central.purchasegoods.getpurchasegoodsinfo";
        }
    }
}
