using System;
using System.Collections.Generic;
using System.Linq;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using Dapper;
using MessageCenter.Client.MessageClass;
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Impl.Query;
using Xunit;
using PtypeBiz = Welrera.Retail.BillPlugin.Model.PtypeBiz;
using SnnoTypeEnum = Welrera.Retail.Entity.SnnoTypeEnum;
using SysConfigBiz = Welrera.Retail.Services.Core.Biz.SysConfigBiz;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// Jobs that rest on the central-server stand-in's serial numbers, times cards, recharge rollback, promotion push
    /// and order query, through the classes the view models and the message hub call, against the stand-in.
    /// </summary>
    public class CentralServerJobsTests
    {
        private const string C = StandInServer.Company;
        private const ulong Member = 801001, Card = 801002;

        /// <summary>
        /// The signed-in cashier's open shift in store 10 and the products downloaded, as after the login.
        /// </summary>
        private static StandInServer Till()
        {
            var s = new StandInServer();
            CurrentAuthHelper.CurrentUser.StoreCode = "S001";
            CurrentAuthHelper.CurrentUser.PosCode = "P001";
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Execute("insert into BF_WorkShifts (ID, CompanyID, StoreID, POSId, ETypeID, WorkStatus, StartTime, UploadStatus) values ('501', @C, '10', '30', @Cashier, 0, @now, 0)",
                    new { C, StandInServer.Cashier, now = DateTime.Now });
            }
            new SysConfigBiz(C, s.Token).SaveRebulidFlag(new SysConfigEntity { ConfigName = "rebuildflag", ConfigValue = s.Server.Data.RebuildFlag });
            Assert.True(new SyncFactory(C, s.Token).SyncData(new PTypeBiz(C, s.Token, null), true).IsSuccessed);
            return s;
        }

        /// <summary>
        /// VipCardNumberConsumeViewModel.SaveCardSettle after a times-card recharge: the uses are settled against the
        /// 会员储值 account and the card's remaining count (ReadRemainderTime) drops; more uses than remain are refused.
        /// </summary>
        [Fact]
        public void ATimesCardUseLowersTheRemainingCount()
        {
            using (var s = new StandInServer())
            {
                var factory = new SyncFactory(C, s.Token);
                Assert.True(factory.SyncData(new PaymentTypeBiz(C, s.Token), true).IsSuccessed);
                var recharge = new CustomerTimeRechargeBiz(C, s.Token);
                recharge.request = new VipMemberRechargeNumberRequest { AtypeId = 501, OpName = "收银员", Ptypeid = 2001, RechargeNumber = 5, RechargeTotal = 50, Skuid = 3001, StoreId = 10, Unit = 1, VipMemberId = Member, VipCardExtId = Card, WorkShiftId = 501 };
                Assert.True(factory.SyncData(recharge, true).IsSuccessed);

                Func<int, VipMemberSettleNumbersRequest> use = n => new VipMemberSettleNumbersRequest
                {
                    VipCardId = Card, VipMemberId = Member, StoreId = 10, OpName = "收银员", ATypeId = Convert.ToUInt64(new PtypeBiz(C).GetPaymentByName("会员储值").ID),
                    Body = new List<SettlePtypeInfo> { new SettlePtypeInfo { PtypeId = 2001, SkuId = 3001, Unit = 1, UnitRate = 1, UseNumbers = n, UseTotal = n * 10m, PFullName = "矿泉水550ml" } }
                };
                Assert.True(new VipCardSettleSave().Excute(use(2), false).isSuccess);
                Assert.False(new VipCardSettleSave().Excute(use(4), false).isSuccess);

                var read = new GetTimeRechargePtypeBiz(C, s.Token);
                read.request = new GetVipMemberNumbersRequest { VipCardId = Card };
                factory.SyncData(read, true);
                var line = Assert.Single(read.respone.VipNumInfo);
                Assert.Equal((3, 30m), (line.NowNumbers, line.NowTotal));
            }
        }

        /// <summary>
        /// SerialNoBiz.GetPtypeBySnno: a serial in the store's stock is found for a sale (by its SN1 too) and not for a
        /// return; once sold and uploaded it is found for a return only, and it is no longer in stock.
        /// </summary>
        [Fact]
        public void ASoldSerialIsFoundForAReturnOnly()
        {
            using (Till())
            {
                var serials = new SerialNoBiz(C);
                var found = serials.GetPtypeBySnno(10, "IMEI860000000001", VchTypes.RetailBill);
                Assert.Equal(("2004", "SN20040001", SnnoTypeEnum.Sn1), (found.Id, found.MainSnno, found.SnnoType));
                Assert.Null(serials.GetPtypeBySnno(10, "SN20040001", VchTypes.RetailBackBill));

                var sale = BillPluginReturnTests.Bill(VchTypes.RetailBill, false, new object[] { "2004", "3004", 1, 199 });
                sale.OrderDetails[0].Snno = "SN20040001";
                Assert.True(new OrderBiz(C).SaveBill(sale, null, string.Empty));
                BillPluginSaleTests.WaitUploaded(sale.ID);

                Assert.Null(serials.GetPtypeBySnno(10, "SN20040001", VchTypes.RetailBill));
                Assert.Equal(new[] { "SN20040002" }, serials.GetInStockSnnos(10, new List<string> { "SN20040001", "SN20040002" }));
                Assert.Equal("SN20040001", serials.GetPtypeBySnno(10, "SN20040001", VchTypes.RetailBackBill).MainSnno);
            }
        }

        /// <summary>
        /// MembershipRechargeManagerViewModel.RollBackRecharge after a recharge whose payment failed: the recharge and
        /// its receipt are undone by the numbers the recharge returned, and the member's balance is as before.
        /// </summary>
        [Fact]
        public void ARechargeIsRolledBack()
        {
            using (var s = new StandInServer())
            {
                var factory = new SyncFactory(C, s.Token);
                var recharge = new CustomerRechargeBiz(C, s.Token);
                recharge.request = new VipMemberRechargeRequest { Body = new List<VipMemberRechargeRequestEntity> { new VipMemberRechargeRequestEntity { Atypeid = 504, Balance = 50, Opname = "收银员", PostId = 30, StoreId = 10, VipMemberId = Member, VipCardId = Card, Date = DateTime.Now, WorkShiftId = 501, IsThirdPay = true } } };
                Assert.True(factory.SyncData(recharge, true).IsSuccessed);
                var member = s.Server.Data.Members.Single(m => m.VipMemberCardID == Card);
                Assert.Equal(150m, member.Balance);

                var order = recharge.respone.VipReturnOrderInfoList.ElementAt(0);
                bool undone = false;
                var rollback = new RollBackRechargeBiz(C, s.Token, r => undone = r.Response.IsSuccess);
                rollback.request = new RollBackRechargeRequest { ClientId = order.ClientId, ClientOrderCode = order.Ordercode, CardExtId = Card };
                var receipt = new RollBackReceiptBiz(C, s.Token, r => { });
                receipt.request = new RollBackReceiptRequest { VchCode = Convert.ToUInt64(order.ClientId) };
                factory.SyncData(rollback, true);
                factory.SyncData(receipt, true);

                Assert.True(undone);
                Assert.Equal(100m, member.Balance);
                Assert.Empty(s.Server.Receipts);
            }
        }

        /// <summary>
        /// The message hub's promotion message (PromotionMessage → PromotionBiz): the store's promotion is downloaded, and
        /// when the back office changes its rule the next push replaces the till's rule (PromoDAL, as the till reads it).
        /// </summary>
        [Fact]
        public void APromotionPushReplacesTheRules()
        {
            using (var s = new StandInServer())
            {
                new PromotionMessage().StartSync();
                var dal = new PromoDAL(C);
                Assert.Equal(1.80m, Assert.Single(dal.GetPromoShowEntityByVchcode("1701").PromoShowPlanList).Price);

                lock (s.Server)
                {
                    var promo = s.Server.Data.PromotionNdxs.Single();
                    promo.PromPlanList[0].Price = 1.50m;
                    promo.ModifiedTime = DateTime.Now;
                }
                new PromotionMessage().StartSync();
                Assert.Equal(1.50m, Assert.Single(dal.GetPromoShowEntityByVchcode("1701").PromoShowPlanList).Price);
            }
        }

        /// <summary>
        /// The till's promotion list (PromoBiz.GetAllPromoModels → PromoDAL) holds a promotion for all tills once, also
        /// when the back office lists it for several stores.
        /// </summary>
        [Fact]
        public void APromotionForSeveralStoresIsListedOnce()
        {
            using (var s = new StandInServer())
            {
                lock (s.Server)
                {
                    s.Server.Data.PromotionNdxs.Single().StoreList.Add(new CentralApiSdk.Domain.PromotionStoresEntity { Id = 1722, Vchcode = 1701, StoreId = 11 });
                }
                new PromotionMessage().StartSync();
                Assert.Equal("1701", Assert.Single(new PromoBiz(C).GetAllPromoModels()).Vchcode);
            }
        }

        /// <summary>
        /// BackChangeSelector's query (SetQueryParams: this store, RetailBill) lists the day's uploaded sale and not the
        /// uploaded return; another store's query lists neither.
        /// </summary>
        [Fact]
        public void TheExchangeSelectorListsTheStoresSalesOnly()
        {
            using (Till())
            {
                var orders = new OrderBiz(C);
                var sale = BillPluginReturnTests.Bill(VchTypes.RetailBill, false, new object[] { "2001", "3001", 3, 2 });
                Assert.True(orders.SaveBill(sale, null, string.Empty));
                var refund = BillPluginReturnTests.Bill(VchTypes.RetailBackBill, false, new object[] { "2002", "3002", 1, 12 });
                refund.ReturnType = 2;
                Assert.True(orders.SaveBill(refund, null, string.Empty));
                BillPluginSaleTests.WaitUploaded(sale.ID);
                BillPluginSaleTests.WaitUploaded(refund.ID);

                var listed = orders.GetSaleOrders(new QueryOrderBillParam(default(VchTypes)) { StoreId = 10, VchType = VchTypes.RetailBill });
                Assert.Equal(sale.LocalNumber, Assert.Single(listed).LocalNumber);
                Assert.Null(orders.GetSaleOrders(new QueryOrderBillParam(default(VchTypes)) { StoreId = 11, VchType = VchTypes.RetailBill }));
            }
        }
    }
}
