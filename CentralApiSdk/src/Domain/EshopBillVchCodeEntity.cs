/*
 * Records one TradeId for a ProfileId with an ID, a Times counter and a CreateTime, with no logic.
 */
using System;

namespace CentralApiSdk.Domain
{
    public class EshopBillVchCodeEntity : WelreraObject
    {
        public ulong ID { get; set; }

        public string TradeId { get; set; }

        public ulong ProfileId { get; set; }

        public int Times { get; set; }

        public DateTime CreateTime { get; set; }
    }
}
