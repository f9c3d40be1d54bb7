/*
 * Links a PtypeId to a promotion RuleId with an OptimalPrice; RetailPromotionRule holds a list of
 * these.
 */
namespace CentralApiSdk.Domain
{
    public class RetailPromotionPtype : WelreraObject
    {
        public ulong Id { get; set; }

        public ulong RuleId { get; set; }

        public ulong PtypeId { get; set; }

        public ulong ProfileId { get; set; }

        public decimal OptimalPrice { get; set; }
    }
}
