/*
 * Builds the parameters for central.vipcard.vipmemberrechargenumber from thirteen fields: ids for
 * the member, store, product, Skuid and card, a Unit, a recharge total, number and comment, an
 * AtypeId, an OpName, a WorkShiftId and the IsThirdPay flag. Each field becomes one lowercase key,
 * added in declaration order, and otherParams entries follow.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class VipMemberRechargeNumberRequest : BaseWelreraRequest<CentralApiSdk.Response.VipMemberRechargeNumberResponse>
    {
        public ulong VipMemberId { get; set; }

        public ulong StoreId { get; set; }

        public ulong Ptypeid { get; set; }

        public ulong Skuid { get; set; }

        public int Unit { get; set; }

        public decimal RechargeTotal { get; set; }

        public int RechargeNumber { get; set; }

        public string RechargeComment { get; set; }

        public ulong AtypeId { get; set; }

        public string OpName { get; set; }

        public ulong WorkShiftId { get; set; }

        public bool IsThirdPay { get; set; }

        public ulong VipCardExtId { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            dictionary.Add("vipmemberid", this.VipMemberId);
            dictionary.Add("storeid", this.StoreId);
            dictionary.Add("ptypeid", this.Ptypeid);
            dictionary.Add("skuid", this.Skuid);
            dictionary.Add("unit", this.Unit);
            // RechargeTotal is a decimal and RechargeNumber an int, and each is added separately,
            // so nothing here checks that they agree. For example, RechargeTotal 100.00 with
            // RechargeNumber 5 puts both values in the map unchanged.
            dictionary.Add("rechargetotal", this.RechargeTotal);
            dictionary.Add("rechargenumber", this.RechargeNumber);
            // RechargeComment and OpName are the only string fields, and both are added even when
            // null.
            dictionary.Add("rechargecomment", this.RechargeComment);
            dictionary.Add("atypeid", this.AtypeId);
            dictionary.Add("opname", this.OpName);
            dictionary.Add("workshiftid", this.WorkShiftId);
            // IsThirdPay is a bool. Its text form comes from WelreraDictionary.
            dictionary.Add("isthirdpay", this.IsThirdPay);
            dictionary.Add("vipcardextid", this.VipCardExtId);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipcard.vipmemberrechargenumber";
        }
    }
}
