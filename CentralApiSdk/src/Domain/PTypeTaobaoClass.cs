/*
 * Holds a Taobao category id and name, per-property enable flags, a technical service rate and a
 * shop type code.
 */
namespace CentralApiSdk.Domain
{
    public class PTypeTaobaoClass : WelreraObject
    {
        public ulong taobao_cid { get; set; }

        public string taobao_cname { get; set; }

        public bool prop1_enabled { get; set; }

        public bool prop2_enabled { get; set; }

        public bool prop3_enabled { get; set; }

        public decimal technicalservicerate { get; set; }

        public int shoptype { get; set; }
    }
}
