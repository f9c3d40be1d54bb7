using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using CentralApiSdk.Domain;
using Dapper;
using Newtonsoft.Json.Linq;
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Combo;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Print;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.ErpPromo.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Syncs;
using Xunit;
using CustomerBiz = Welrera.Retail.BillPlugin.Model.CustomerBiz;
using PtypeBiz = Welrera.Retail.BillPlugin.Model.PtypeBiz;
using ScaleProductsBiz = Welrera.Retail.Services.Core.Biz.BarCodeScalePtypesBiz;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The till's selling jobs (J17, J19, J26, J28, J31, J34, J41) through the classes its view models call, in their
    /// order (the view models hold WPF controls, which Mono cannot load), on the schema's database with the base data
    /// downloaded from the central-server stand-in by the program's own syncs.
    /// </summary>
    public class BillPluginSaleTests
    {
        private const string C = StandInServer.Company;

        internal static void Download(StandInServer s, params IBaseSyncBiz[] bizs)
        {
            foreach (var biz in bizs)
            {
                var result = new SyncFactory(C, s.Token).SyncData(biz, true);
                Assert.True(result.IsSuccessed, biz.GetType().Name + ": " + result.ResMessage);
            }
        }

        private static void Config(string name, string value)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Execute("delete from BF_SysConfig where CompanyId=@C and ConfigName=@name", new { C, name });
                conn.Execute("insert into BF_SysConfig (ID, ConfigName, ConfigValue, CompanyId) values (@id, @name, @value, @C)", new { id = Guid.NewGuid().ToString("N"), name, value, C });
            }
            SysConfigManager.InitSysConfig();
        }

        /// <summary>
        /// A line as AddPtype puts it on the bill: count, no discount, discounted price and total.
        /// </summary>
        internal static PtypeShowEntity Line(PtypeShowEntity p, decimal count, int index)
        {
            p.Count = count;
            p.Discount = p.OldDiscount = 1;
            p.JPrice = p.Price;
            p.LightTotal = p.Price * count;
            p.Index = index;
            return p;
        }

        /// <summary>
        /// The bill as SetOrderEntity, SetOrderCombos and SetOrderDetailsEntity build it from the lines (combo parts
        /// first), with its payments as RetailSaveHintViewModel.Save sets them.
        /// </summary>
        internal static OrderShowEntity Bill(IList<PtypeShowEntity> lines, string customerId, params OrderPaymentsEntity[] payments)
        {
            var order = new OrderShowEntity
            {
                ID = Cuid.NewCuid(), CompanyID = C, WorkID = "501", CreatorId = StandInServer.Cashier, CustomerId = customerId, OrderType = (int)VchTypes.RetailBill,
                OrginalTotal = lines.Sum(p => p.Price * p.Count), Total = lines.Sum(p => p.LightTotal), Discount = 1, CreateTime = DateTime.Now
            };
            order.SettleTotal = order.Total;
            var merged = lines.Where(p => p.Merged).ToList();
            order.OrderCombos = merged.Select(p => new OrderCombosEntity { ID = Cuid.NewCuid(), ComboID = p.PromoVchCode, CompanyID = C, OrderID = order.ID, Discount = p.Discount, Price = p.Price, Qty = p.Count, Total = p.LightTotal, DpTotal = p.LightTotal }).ToList();
            foreach (var p in merged.SelectMany(m => m.ComboEntity.PTypeComboDetailEntities).Concat(lines.Where(x => !x.Merged)))
            {
                order.OrderDetails.Add(new OrderDetailEntity
                {
                    ID = Cuid.NewCuid(), CompanyID = C, OrderID = order.ID, PTypeID = p.Id, SkuID = p.SkuId, Unit = p.Unit, UnitRate = p.UnitRate, Qty = p.Count * p.UnitRate, AssQty = p.Count,
                    Price = p.Price / p.UnitRate, AssPrice = p.Price, DisPrice = p.JPrice, Discount = p.Discount, DpTotal = p.Price * p.Count, Total = p.LightTotal, PTypeName = p.FullName,
                    IsCombo = p.IsCombos, OrderComboID = p.PromoVchCode ?? string.Empty, Comment = p.PromoName, Prop1 = "0", Prop2 = "0", Prop3 = "0", Snno = "", Batchno = ""
                });
            }
            foreach (var pay in payments)
            {
                pay.Id = Cuid.NewCuid();
                pay.CompanyID = C;
                pay.OrderId = order.ID;
            }
            order.OrderPayments = payments.ToList();
            return order;
        }

        internal static StandInServer Till()
        {
            var s = new StandInServer();
            var user = CurrentAuthHelper.CurrentUser;
            user.StoreCode = "S001";
            user.PosCode = "P001";
            user.StoreName = "一号店";
            user.UserName = "收银员";
            Config("rebuildflag", s.Server.Data.RebuildFlag);
            return s;
        }

        /// <summary>
        /// Waits for OrderSaveImpl's background upload to mark the order uploaded.
        /// </summary>
        internal static void WaitUploaded(string orderId)
        {
            Assert.True(WaitOrder(orderId, "UploadStatus = 1"), "order not uploaded");
        }

        /// <summary>
        /// Waits up to 10 s for the order's row to meet the condition (SQL on BF_Orders' columns).
        /// </summary>
        internal static bool WaitOrder(string orderId, string condition)
        {
            for (int i = 0; i < 100; i++)
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    if (conn.ExecuteScalar<int>("select count(*) from BF_Orders where ID=@orderId and " + condition, new { orderId }) == 1)
                    {
                        return true;
                    }
                }
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// J17/J19: a scanned text is tried as a barcode (PtypeDAL.GetPTypeSingleModel), typed as a code (GetPTypeModels,
        /// the selector's lookup), each found product coming as a line of one at its price; a label of the barcode scale
        /// gives the weighed item with its weight or, from the price, its quantity.
        /// </summary>
        [Fact]
        public void ProductsAreFoundByBarcodeCodeAndScaleLabelAndAnUnknownCodeFindsNothing()
        {
            using (var s = Till())
            {
                Download(s, new PTypeBiz(C, s.Token, null), new ScaleProductsBiz(C, s.Token, null));
                var biz = new PtypeBiz(C);

                var box = Assert.Single(biz.GetPTypeSingleModel("6901234500028"));
                Assert.Equal(("2001", 2, 40m, 24m, 1m), (box.Id, box.Unit, box.Price, box.UnitRate, box.Count));
                var bread = Assert.Single(biz.GetPTypeModels("P2002"));
                Assert.Equal(("全麦面包", 12m, 12m, 1m), (bread.FullName, bread.Price, bread.SalePrice, bread.Count));
                Assert.Empty(biz.GetPTypeSingleModel("6900000000000"));
                Assert.Empty(biz.GetPTypeModels("X999"));

                // flag 22, item code P2003, then five digits of weight (3 decimals) or of price (2 decimals)
                Config("barcodescale_scaleflag", "22");
                Config("barcodescale_weightprecision", "3");
                Config("barcodescale_style", "1");
                PtypeShowEntity added = null;
                bool after = false;
                Func<string, bool> scan = code => new BarCodeScaleBussiness(C, VchTypes.RetailBill)
                    .HandleBarCodeScalePtype(code, () => after = true, (p, is18, is13Price) => added = p, t => { }, (p, type, o) => { });

                Assert.True(scan("22P2003012505"));
                Assert.True(after);
                Assert.Equal(("2003", 1.25m, 9.80m, true), (added.Id, added.Count, added.Price, added.IsBarcodeScale));

                Config("barcodescale_style", "0");
                Assert.True(scan("22P2003019600"));
                Assert.Equal(2m, added.Count);

                added = null;
                Assert.False(scan("22P9999019600"));
                Assert.False(scan("6901234500028"));
                Assert.Null(added);
            }
        }

        /// <summary>
        /// J19: a scale-product download whose first page fails keeps the scale products already on the till.
        /// </summary>
        [Fact]
        public void FailedScaleProductDownloadKeepsTheStoredScaleProducts()
        {
            using (var s = Till())
            {
                Download(s, new ScaleProductsBiz(C, s.Token, null));
                AuthParameters.SignKey = "wrong";

                Assert.False(new SyncFactory(C, s.Token).SyncData(new ScaleProductsBiz(C, s.Token, null), true).IsSuccessed);
                Assert.Equal(2003UL, new Welrera.Retail.BillPlugin.Model.BarCodeScalePtypesBiz(C).GetBarCodeScalePtypesEntity("P2003").PtypeId);
            }
        }

        /// <summary>
        /// J31: a member found by phone and refreshed from the server (VipMemberSelected) gets the VIP price of a line
        /// (DoVipPrice → VipPriceDB) and its card's points (SetAddPoints); paying from the balance needs the pay password
        /// check (VipMemberBusiness) and the upload of the sale takes the amount off the member's balance.
        /// </summary>
        [Fact]
        public void MemberGetsVipPriceAndPointsAndPaysFromTheBalance()
        {
            using (var s = Till())
            {
                s.Server.Data.VipPrices.Add(new VipPriceEntity { Id = 1, PtypeId = 2002, Unit = 1, FirstVipPrice = 11m, ModifiedTime = DateTime.Now, StoreId = 10 });
                Download(s, new PTypeBiz(C, s.Token, null), new CardTypeBiz(C, s.Token, null), new PointRuleBiz(C, s.Token), new VipPriceBiz(C, s.Token, null),
                    new Welrera.Retail.Services.Core.Biz.CustomerBiz(C, s.Token, null));

                var found = Assert.Single(new CustomerBiz().GetEntityByPhone("13900000001"));
                CustomerEntity member = new CustomerBiz().GetEntityById(found.VipMemberId, false, found.CustomerID);
                Assert.Equal((100m, 50m), (member.Balance, member.Points));
                Assert.Equal(0, new VipCardTypeBiz().GetVipCardPreferenceWay(found.CardTypeID).PreferenceWay);

                var bread = Line(Assert.Single(new PtypeBiz(C).GetPTypeSingleModel("6901234500035")), 2, 1);
                var prices = new VipPriceDB();
                bread.LightTotal = bread.Count * prices.GetPtypeVipPrice("FirstVipPrice", prices.GetVipPriceEntity(bread.Id, bread.Unit, C));
                Assert.Equal(22m, bread.LightTotal);
                PointRuleEntity rule = new PtypeBiz(C).GetPointRuleEntity(found.CardTypeID);
                Assert.Equal(22m, bread.LightTotal * rule.GetPoints / rule.CostMoney);

                Assert.True(new VipMemberBusiness().VipAuthenticationCipher(true, found, "").CheckResult);
                var sale = Bill(new[] { bread }, found.ID, new OrderPaymentsEntity { PaymentTypeID = "503", FullName = "会员储值", Total = 22m });
                sale.VipcardAmount = 22m;
                sale.BonusPoints = 22m;
                Assert.True(new OrderBiz(C).SaveBill(sale, null, found.CustomerID));
                // the receipt names the member's card type
                Assert.Equal("普通会员卡", new OrderBiz(C).GetLastOrderPrintModel("501", (int)VchTypes.RetailBill).VipType);

                // the background upload waits for the member's consumption, which SyncOrderAdd sends first
                new SyncOrderAdd().IncrementSync();
                WaitUploaded(sale.ID);

                var central = s.Server.Data.Members.Single(m => m.PhoneNumber == "13900000001");
                Assert.Equal((78m, 72m), (central.Balance, central.Points));
            }
        }

        /// <summary>
        /// A member on the fifth price level gets the fifth VIP price that VipPriceBiz downloaded (VipPriceDB).
        /// </summary>
        [Fact]
        public void FifthLevelMemberGetsTheDownloadedFifthVipPrice()
        {
            using (var s = Till())
            {
                s.Server.Data.VipPrices.Add(new VipPriceEntity { Id = 1, PtypeId = 2002, Unit = 1, FirstVipPrice = 11m, FifthVipPrice = 9m, ModifiedTime = DateTime.Now, StoreId = 10 });
                Download(s, new VipPriceBiz(C, s.Token, null));

                var prices = new VipPriceDB();
                Assert.Equal(9m, prices.GetPtypeVipPrice("FifthVipPrice", prices.GetVipPriceEntity("2002", 1, C)));
            }
        }

        /// <summary>
        /// J26/J28/J68: two lines (a box of water, two breads on special price) and a scanned combo, checked out with
        /// cash and bank card: saved by OrderBiz/OrderSaveImpl with the day's number and uploaded to the stand-in.
        /// </summary>
        [Fact]
        public void SaleWithPromotionAndComboIsSavedNumberedAndUploaded()
        {
            using (var s = Till())
            {
                Download(s, new PTypeBiz(C, s.Token, null), new PTypeComboBiz(C, s.Token, null), new ErpPromotionBiz(C, s.Token, "10"), new PaymentTypeBiz(C, s.Token));
                var biz = new PtypeBiz(C);
                var lines = new List<PtypeShowEntity>
                {
                    Line(Assert.Single(biz.GetPTypeSingleModel("6901234500028")), 1, 1),
                    Line(Assert.Single(biz.GetPTypeModels("P2002")), 2, 2)
                };

                // SetComboPtypes: the combo's parts go through its executor, which yields one merged combo line
                var comboDal = new ComboDAL(C);
                var combo = comboDal.GetComboByCode("TC01");
                var parts = comboDal.GetComboPtypeList(combo);
                new ComboFac().CreateComboExecuteList().First(x => combo.ComboType == (int)x.PromoType).OperateOrderPtype(combo, parts);
                lines.Add(Assert.Single(parts, p => p.Merged));

                // ExecutePromo: the back-office promotions over the lines that are no combo
                var helper = new PromoBusiness();
                var plain = lines.Where(p => !p.IsCombos).ToList();
                var promo = PromoExecuter.InvokePromo(helper.PromoRuleToDto(new PromoBiz(C).GetAllErpPromoModels()), helper.VmToPromoPtype(plain), new PromoParam());
                helper.ParseResult(promo.PtypeList, plain);
                // OperateTotal: each line's total again from its discounted price
                lines.ForEach(p => p.LightTotal = StringUtils.GetDecimalFormat(p.JPrice * p.Count, 2));
                Assert.Equal((10.8m, true), (lines[1].Price, lines[1].IsSpecialPrice));
                Assert.Equal(40m + 21.6m + 13m, lines.Sum(p => p.LightTotal));

                var pays = new PtypeBiz(C).GetPayments("");
                Assert.Equal(new[] { "现金", "银行卡" }, pays.Select(p => p.FullName));
                var sale = Bill(lines, string.Empty,
                    new OrderPaymentsEntity { PaymentTypeID = pays[0].ID, FullName = pays[0].FullName, Total = 50m },
                    new OrderPaymentsEntity { PaymentTypeID = pays[1].ID, FullName = pays[1].FullName, Total = 24.6m });
                Assert.True(new OrderBiz(C).SaveBill(sale, null, string.Empty));

                Assert.StartsWith("LS-S001P001", sale.LocalNumber);
                Assert.EndsWith("0001", sale.LocalNumber);
                Assert.StartsWith("LS-S001P001", new OrderBiz(C).GetLocalNumber((int)VchTypes.RetailBill));
                Assert.EndsWith("0002", new OrderBiz(C).GetLocalNumber((int)VchTypes.RetailBill));
                WaitUploaded(sale.ID);
                var uploaded = s.Server.Orders.Single(o => o.LocalNumber == sale.LocalNumber);
                Assert.Equal(74.6m, uploaded.Total);
                Assert.Equal(4, uploaded.OrderDetails.Count);
                Assert.Equal(74.6m, uploaded.OrderPayments.Sum(p => p.Total));
                Assert.Equal(13m, Assert.Single(uploaded.OrderCombos).Total);
            }
        }

        /// <summary>
        /// J28: the promotion check (PromoCheckViewModel) shows the lines as ParseResult leaves them: two breads on
        /// special price total at the special price.
        /// </summary>
        [Fact]
        public void ASpecialPriceLineIsTotalledAtTheSpecialPrice()
        {
            using (var s = Till())
            {
                Download(s, new PTypeBiz(C, s.Token, null), new ErpPromotionBiz(C, s.Token, "10"));
                var lines = new List<PtypeShowEntity> { Line(Assert.Single(new PtypeBiz(C).GetPTypeModels("P2002")), 2, 1) };
                var helper = new PromoBusiness();
                var promo = PromoExecuter.InvokePromo(helper.PromoRuleToDto(new PromoBiz(C).GetAllErpPromoModels()), helper.VmToPromoPtype(lines), new PromoParam());
                helper.ParseResult(promo.PtypeList, lines);
                Assert.Equal((10.8m, 21.6m), (lines[0].Price, lines[0].LightTotal));
            }
        }

        /// <summary>
        /// J34: the last sale of the shift as PrintBusiness.PrintLastOrder hands it to BillPrint: its lines (the combo
        /// printed by name in place of its parts), payments and totals in the JSON the print library loads.
        /// </summary>
        [Fact]
        public void PrintDataOfTheLastSaleHoldsItsLinesPaymentsAndTotals()
        {
            using (var s = Till())
            {
                // four titled properties, the extra one a product property (TypeID 3)
                foreach (var type in new[] { 0, 2, 3 })
                {
                    s.Server.Data.PTypeProps.Add(new PtypePropEntity { TypeID = type, Enabled = true, Title = "属性" + type, Remark = "", ModifiedTime = DateTime.Now });
                }
                Download(s, new PTypeBiz(C, s.Token, null), new PTypeComboBiz(C, s.Token, null), new PaymentTypeBiz(C, s.Token), new PTypePropBiz(C, s.Token));
                var biz = new PtypeBiz(C);
                var comboDal = new ComboDAL(C);
                var combo = comboDal.GetComboByCode("TC01");
                var parts = comboDal.GetComboPtypeList(combo);
                new ComboFac().CreateComboExecuteList().First(x => combo.ComboType == (int)x.PromoType).OperateOrderPtype(combo, parts);
                var lines = new List<PtypeShowEntity> { Line(Assert.Single(biz.GetPTypeSingleModel("6901234500035")), 2, 1), parts.Single(p => p.Merged) };
                var pays = biz.GetPayments("");
                var sale = Bill(lines, string.Empty,
                    new OrderPaymentsEntity { PaymentTypeID = pays[0].ID, FullName = pays[0].FullName, Total = 30m },
                    new OrderPaymentsEntity { PaymentTypeID = pays[1].ID, FullName = pays[1].FullName, Total = 7m });
                Assert.True(new OrderBiz(C).SaveBill(sale, null, string.Empty));

                PrintJsonModel model = new OrderBiz(C).GetLastOrderPrintModel("501", (int)VchTypes.RetailBill);
                typeof(PrintBusiness).GetMethod("SetOrderModelPrint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(PrintBusiness.Instance, new object[] { model });
                model.TotalNum = model.PrintDataModels.Select(o => o.GoodsNum).Sum();
                string json = new BillPrint().GetDataJson(PrintParameters.ReceiptReportName, model);

                var data = JObject.Parse(json);
                var master = data["masterFields"].ToDictionary(f => (string)f["spell"], f => (string)f["field"]);
                Assert.Equal(sale.LocalNumber, master["bh"]);
                Assert.Equal((37m, 3m), (decimal.Parse(master["jsje"]), decimal.Parse(master["hjsl"])));
                Assert.Equal(("现金", 30m, "银行卡", 7m), (master["zh1mc"], decimal.Parse(master["zh1je"]), master["zh2mc"], decimal.Parse(master["zh2je"])));
                Assert.Equal(new[] { "全麦面包", "早餐套餐" }, data["detailData"]["itemList"].Select(i => (string)i["goodsname"]).OrderBy(n => n.Length));
                Assert.Contains(data["detailFields"], f => (string)f["spell"] == "Brand");
            }
        }

        /// <summary>
        /// Manager-only actions: the cashier's downloaded permissions (2160,2161,2165) hold the bill allowance but not
        /// the bill discount (2167), the retail query (2206) or the unit-price change (2159), which the manager holds. (PermissionInterceptor's refusal of a [NeedPermission] method
        /// shows its tip through TipMessageManager, a WPF class Mono cannot load, so it is not run here.)
        /// </summary>
        [Fact]
        public void ManagerOnlyActionsAreRefusedToTheCashier()
        {
            using (var s = Till())
            {
                Download(s, new LoginUserPermissionsBiz(C, s.Token));
                Assert.False(PermissionBusiness.Instance.HasDiscountPermission(VchTypes.RetailBill));
                Assert.True(PermissionBusiness.Instance.HasBenefitPermission(VchTypes.RetailBill));
                Assert.False(PermissionHelper.IsHasPermission(StandInServer.Cashier, C, 2206));
                Assert.True(PermissionHelper.IsHasPermission("1001", C, 2206));
                Assert.False(PermissionHelper.IsHasPermission(StandInServer.Cashier, C, 2159));
                Assert.True(PermissionHelper.IsHasPermission("1001", C, 2159));
            }
        }
    }
}
