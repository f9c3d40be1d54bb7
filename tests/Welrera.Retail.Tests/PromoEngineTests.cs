using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.ErpPromo.Entity;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Promo;
using Welrera.Retail.Combo;
using Welrera.Retail.Common.Utils;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The engines the sales screen runs over the lines of a sale: back-office promotions (ErpPromo),
    /// promotions (Promo) and combos (Combo).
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
    
        private static PtypeShowEntity Line(string id, decimal price, decimal count, int index)
        {
            return new PtypeShowEntity { Id = id, Unit = 1, Price = price, SalePrice = price, OldPrice = price, Count = count, Discount = 1, OldDiscount = 1, JPrice = price, LightTotal = price * count, Index = index };
        }

        /// <summary>
        /// Runs one promotion over the sale lines through every engine of PromoFac; each engine takes
        /// only promotions of its own type. Returns the order preferences (minus amounts).
        /// </summary>
        private static Dictionary<string, PromotiondlyEntity> RunPromo(PromotionShowEntity promo, params PtypeShowEntity[] lines)
        {
            var prefs = new Dictionary<string, PromotiondlyEntity>();
            foreach (var engine in new PromoFac().CreatePromoResultList())
            {
                engine.OperateOrderPtype(promo, lines, prefs, new CustomerEntity(), null, false, false);
            }
            return prefs;
        }

        private static PromotionShowEntity Promo(PromoType type, PromoResultType result, PromotionDlyShowEntity tier, decimal planPrice = 0)
        {
            tier.Vchcode = "20";
            return new PromotionShowEntity
            {
                Vchcode = "20", Name = "P", Type = (int)type, ResultType = (int)result, Limitptypecount = 2,
                PromoShowPlanList = new List<PromotionPlanShowEntity> { new PromotionPlanShowEntity { PtypeId = "1", Unit = 1, Price = planPrice } },
                PromoShowDlyList = new List<PromotionDlyShowEntity> { tier }
            };
        }

        /// <summary>
        /// Each promotion kind on product 1 (two pieces at 60 meet it, one piece does not); product 2 is
        /// never repriced unless it is the gift.
        /// </summary>
        [Fact]
        public void PromoFac_EachPromotionGivesItsRuleOnASaleThatMeetsIt()
        {
            var discount = Promo(PromoType.OverTotal, PromoResultType.Discount, new PromotionDlyShowEntity { Total = 100, Discount = 0.8m });
            PtypeShowEntity a = Line("1", 60, 2, 1), b = Line("2", 50, 1, 2);
            RunPromo(discount, a, b);
            Assert.Equal(new[] { 96m, 50m }, new[] { a.LightTotal, b.LightTotal });
            Assert.Equal("20", a.PromoVchCode);

            var minus = Promo(PromoType.OverTotal, PromoResultType.Minus, new PromotionDlyShowEntity { Total = 100, Preference = 15 });
            Assert.Equal(15m, RunPromo(minus, Line("1", 60, 2, 1))["20"].Preference);
            var overNum = Promo(PromoType.OverNum, PromoResultType.Minus, new PromotionDlyShowEntity { Num = 2, Preference = 5 });
            Assert.Equal(5m, RunPromo(overNum, Line("1", 60, 2, 1))["20"].Preference);
            // the quantity tier counts pieces, not money: two pieces at 0.50 meet it as well
            Assert.Equal(5m, RunPromo(overNum, Line("1", 0.5m, 2, 1))["20"].Preference);

            var special = Promo(PromoType.SPrice, PromoResultType.Discount, new PromotionDlyShowEntity(), 45);
            a = Line("1", 60, 2, 1);
            RunPromo(special, a);
            Assert.Equal(90m, a.LightTotal);

            // Buy 2 of product 1, product 2 goes free.
            var gift = Promo(PromoType.OverNum, PromoResultType.Giveaway, new PromotionDlyShowEntity { Dlyorder = "1", Num = 2, GiveawayId = "2", GiveawayNum = 1, GiveawayPrice = 0 });
            a = Line("1", 60, 2, 1);
            b = Line("2", 50, 1, 2);
            RunPromo(gift, a, b);
            Assert.True(b.IsGiveaway);
            Assert.Equal(new[] { 120m, 0m }, new[] { a.LightTotal, b.LightTotal });

            // One piece falls short of every rule: nothing is repriced and no amount is taken off.
            foreach (var promo in new[] { discount, minus, overNum, special, gift })
            {
                a = Line("1", 60, 1, 1);
                b = Line("2", 50, 1, 2);
                Assert.Empty(RunPromo(promo, a, b));
                Assert.Equal(new[] { 60m, 50m }, new[] { a.LightTotal, b.LightTotal });
                Assert.False(b.IsGiveaway);
            }
        }

        /// <summary>
        /// A combo (1 of product 1 and 2 of product 2 for 30) made twice from the sale: ComboHelper prices the
        /// combo line and its parts at the combo's detail prices; the surplus and other lines stay.
        /// </summary>
        [Fact]
        public void ComboFac_CombosArePricedFromTheirParts()
        {
            var combo = new PTypeComboEntity
            {
                ID = "500", ComboName = "C", ComboCode = "C1", ComboType = (int)PTypeComboTypeEnum.ZH, TotalPrice = 30,
                Details = new List<PTypeComboDetailEntity>
                {
                    new PTypeComboDetailEntity { PTypeID = "1", SkuID = "0", Unit = 1, Qty = 1, Price = 20, Total = 20 },
                    new PTypeComboDetailEntity { PTypeID = "2", SkuID = "0", Unit = 1, Qty = 2, Price = 5, Total = 10 }
                }
            };
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            var lines = new List<PtypeShowEntity> { Line("1", 25, 3, 1), Line("2", 6, 4, 2), Line("3", 9, 1, 3) };
            void RunCombo()
            {
                foreach (var executer in new ComboFac().CreateComboExecuteList())
                {
                    executer.OperateOrderPtype(combo, lines);
                }
            }

            RunCombo();
            var comboLine = lines.Single(x => x.IsCombos);
            Assert.Equal(new[] { 2m, 60m }, new[] { comboLine.Count, comboLine.LightTotal });
            Assert.Equal(new[] { 40m, 20m }, comboLine.ComboEntity.PTypeComboDetailEntities.Select(x => x.LightTotal));
            Assert.Equal(new[] { "1:1", "3:1" }, lines.Where(x => !x.IsCombos).Select(x => x.Id + ":" + x.Count));

            lines = new List<PtypeShowEntity> { Line("1", 25, 3, 1), Line("2", 6, 1, 2) };
            RunCombo();
            Assert.DoesNotContain(lines, x => x.IsCombos);
        }

        private static PTypeComboEntity SkuCombo(PTypeComboTypeEnum type, string sku1, string sku2)
        {
            return new PTypeComboEntity
            {
                ID = "600", ComboName = "N", ComboCode = "N1", ComboType = (int)type, TotalPrice = 30,
                Details = new List<PTypeComboDetailEntity>
                {
                    new PTypeComboDetailEntity { PTypeID = "1", SkuID = sku1, Unit = 1, Qty = 1, Price = 20, Total = 20 },
                    new PTypeComboDetailEntity { PTypeID = "2", SkuID = sku2, Unit = 1, Qty = 2, Price = 5, Total = 10 }
                }
            };
        }

        private static PtypeShowEntity SkuLine(string id, string sku, decimal price, decimal count, int index)
        {
            var line = Line(id, price, count, index);
            line.SkuId = sku;
            return line;
        }

        private static List<ICombo> RunCombos(PTypeComboEntity combo, List<PtypeShowEntity> lines, int selectedIndex = 0)
        {
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            var executers = new ComboFac().CreateComboExecuteList();
            foreach (var executer in executers)
            {
                executer.Gobindex = selectedIndex;
                executer.OperateOrderPtype(combo, lines);
            }
            return executers;
        }

        /// <summary>
        /// A normal combo made once, then again after its parts are scanned anew: the two combo lines merge
        /// into one line of 2 combos charged 2 x 30.
        /// </summary>
        [Fact]
        public void ComboPromo_MergedComboLineIsChargedForEveryCombo()
        {
            var combo = SkuCombo(PTypeComboTypeEnum.CCC, "0", "0");
            var lines = new List<PtypeShowEntity> { SkuLine("1", "0", 25, 1, 1), SkuLine("2", "0", 6, 2, 2) };
            RunCombos(combo, lines);
            lines.Add(SkuLine("1", "0", 25, 1, 3));
            lines.Add(SkuLine("2", "0", 6, 2, 4));
            RunCombos(combo, lines);

            var comboLine = lines.Single(x => x.IsCombos);
            Assert.Equal(new[] { 2m, 60m }, new[] { comboLine.Count, comboLine.LightTotal });
        }

        /// <summary>
        /// A weighed (scale barcode) line of a combo part stays out of the normal combo: it is kept once,
        /// beside the combo line.
        /// </summary>
        [Fact]
        public void ComboPromo_ScaleLineStaysOnceBesideTheCombo()
        {
            var scale = SkuLine("1", "0", 25, 0.5m, 3);
            scale.IsBarcodeScale = true;
            var lines = new List<PtypeShowEntity> { SkuLine("1", "0", 25, 1, 1), SkuLine("2", "0", 6, 2, 2), scale };
            // the weighed line is the selected one (Index 3)
            var normal = RunCombos(SkuCombo(PTypeComboTypeEnum.CCC, "0", "0"), lines, 3).Single(x => x is Welrera.Retail.Combo.ComboImps.ComboPromo);

            Assert.Single(lines, x => x.IsCombos);
            Assert.Single(lines, x => x.IsBarcodeScale);
            // the selection follows the weighed line to its new number
            Assert.Equal(scale.Index, normal.Gobindex);
        }

        /// <summary>
        /// A home-textile combo of product 1 in SKU 31: a sale holding product 1 only in SKU 39 makes no
        /// combo and keeps its lines.
        /// </summary>
        [Fact]
        public void ComboPromoJF_OtherSkuOfAPartMakesNoCombo()
        {
            var lines = new List<PtypeShowEntity> { SkuLine("1", "39", 25, 1, 1), SkuLine("2", "32", 6, 2, 2) };
            RunCombos(SkuCombo(PTypeComboTypeEnum.JF, "31", "32"), lines);

            Assert.Equal(new[] { "1:39", "2:32" }, lines.Select(x => x.Id + ":" + x.SkuId));
            Assert.DoesNotContain(lines, x => x.IsCombos);
        }

        /// <summary>
        /// A member at 90% whose two pieces at 50 reach the 100 tier on list price keeps the 15 off.
        /// </summary>
        [Fact]
        public void OverTotal_MemberDiscountKeepsTheTierReachedOnListPrice()
        {
            var minus = Promo(PromoType.OverTotal, PromoResultType.Minus, new PromotionDlyShowEntity { Total = 100, Preference = 15 });
            minus.VipuseType = (int)VipUseType.VipSum;
            var prefs = new Dictionary<string, PromotiondlyEntity>();
            var lines = new[] { Line("1", 50, 2, 1) };
            foreach (var engine in new PromoFac().CreatePromoResultList())
            {
                engine.OperateOrderPtype(minus, lines, prefs, new CustomerEntity { ID = "9", Discount = 0.9m }, null, false, false);
            }
            Assert.Equal(15m, prefs["20"].Preference);
        }

        /// <summary>
        /// A special price (limit 2) whose plan lists product 1 in two units: one piece does not meet it.
        /// </summary>
        [Fact]
        public void SpecialPrice_ProductPlannedInTwoUnitsIsCountedOnce()
        {
            var special = Promo(PromoType.SPrice, PromoResultType.Discount, new PromotionDlyShowEntity(), 45);
            special.PromoShowPlanList.Add(new PromotionPlanShowEntity { PtypeId = "1", Unit = 2, Price = 400 });
            var a = Line("1", 60, 1, 1);
            RunPromo(special, a);
            Assert.Equal(60m, a.LightTotal);
        }

        [Theory]
        [InlineData(false, VipUseType.All, true, false)]
        [InlineData(false, VipUseType.VipOnly, false, false)]
        [InlineData(true, VipUseType.VipRemove, false, false)]
        [InlineData(true, VipUseType.VipSum, true, true)]
        public void VipUseCheck_DecidesWhoMayUseAPromotion(bool hasVip, VipUseType type, bool allowed, bool vipSum)
        {
            Assert.Equal(allowed, PromoUtils.VipUseCheck(hasVip, type, out var sum));
            Assert.Equal(vipSum, sum);
        }
    }
}
