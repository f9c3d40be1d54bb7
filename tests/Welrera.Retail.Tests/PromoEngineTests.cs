using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.ErpPromo.Entity;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The engines the sales screen runs over the lines of a sale: back-office promotions (007),
    /// promotions (010) and combos (003).
    /// </summary>
    public class PromoEngineTests
    {
        private static PromoPtypeEntity ErpLine(ulong id, decimal price, decimal count)
        {
            return new PromoPtypeEntity { Id = id, Price = price, Count = count, Discount = 1, UnitRate = 1, Unit = 1 };
        }

        /// <summary>
        /// A back-office rule on product 1 only: over-total (spend 80 → 80%), over-number (2 pieces → minus 5),
        /// special price 30; product 2 is never touched, and a sale that falls short keeps its prices.
        /// </summary>
        [Fact]
        public void PromoExecuter_AppliesRuleToItsProductsOnly()
        {
            PromotionRuleDto Rule(int ruleType, int wayType, PromotionWayDto way, decimal optimal = 0)
            {
                return new PromotionRuleDto
                {
                    Id = 7, RuleName = "R", RuleType = ruleType, WayType = wayType, LimitPtypeCount = 1,
                    PromotionPtypes = new List<PromotionPtypeDto> { new PromotionPtypeDto { RuleId = 7, PtypeId = 1, OptimalPrice = optimal } },
                    PromotionWay = new List<PromotionWayDto> { way }
                };
            }

            var overTotal = Rule((int)ErpPromoType.OverTotal, (int)ErpPromoResultType.Discount, new PromotionWayDto { LimitTotalPrice = 80, Discount = 0.8m });
            var lines = new List<PromoPtypeEntity> { ErpLine(1, 100, 1), ErpLine(2, 50, 3) };
            var all = PromoExecuter.InvokePromo(new List<PromotionRuleDto> { overTotal }, lines, new PromoParam());
            Assert.Equal(20m, all.TotalPrference);
            Assert.True(lines[0].IsPromo);
            Assert.False(lines[1].IsPromo);
            Assert.Equal(7UL, lines[0].RuleId);

            var overNum = Rule((int)ErpPromoType.OverNum, (int)ErpPromoResultType.Minus, new PromotionWayDto { LimitTotalNum = 2, Preference = 5 });
            all = PromoExecuter.InvokePromo(new List<PromotionRuleDto> { overNum }, new List<PromoPtypeEntity> { ErpLine(1, 10, 2), ErpLine(2, 10, 5) }, new PromoParam());
            Assert.Equal(5m, all.TotalPrference);

            var special = Rule((int)ErpPromoType.SpecialPrice, 0, new PromotionWayDto(), 30);
            lines = new List<PromoPtypeEntity> { ErpLine(1, 100, 1), ErpLine(2, 100, 1) };
            all = PromoExecuter.InvokePromo(new List<PromotionRuleDto> { special }, lines, new PromoParam());
            Assert.Single(all.PromoResult);
            Assert.Equal(new[] { 30m, 100m }, lines.Select(x => x.Price));

            // Short of the threshold: 60 < 80, 1 piece < 2.
            lines = new List<PromoPtypeEntity> { ErpLine(1, 60, 1), ErpLine(2, 500, 1) };
            all = PromoExecuter.InvokePromo(new List<PromotionRuleDto> { overTotal, overNum }, lines, new PromoParam());
            Assert.Empty(all.PromoResult);
            Assert.Equal(0m, all.TotalPrference);
            Assert.DoesNotContain(lines, x => x.IsPromo);
        }
    }
}
