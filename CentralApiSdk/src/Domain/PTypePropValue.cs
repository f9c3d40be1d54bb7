/*
 * Data-only record for one property value: its own id, owner ids, code, barcode, name, remark, row
 * index, stop and deleted flags, and TaobaoVName. Property casing varies and is kept as written.
 */
namespace CentralApiSdk.Domain
{
    public class PTypePropValue : WelreraObject
    {
        public ulong id { get; set; }

        public ulong profileid { get; set; }

        public ulong TaobaoPId { get; set; }

        public ulong TaobaoVId { get; set; }

        public ulong propid { get; set; }

        public string usercode { get; set; }

        public string barcode { get; set; }

        public string name { get; set; }

        public string remark { get; set; }

        public int rowindex { get; set; }

        public bool isstop { get; set; }

        public bool deleted { get; set; }

        public string TaobaoVName { get; set; }

        public ulong PtypeId { get; set; }
    }
}
