/*
 * Drives store-side operations through the same query and biz classes the views use, each test
 * against its own StandInServer disposed at its end. It checks cross-store stock, fractional stock
 * of weighed goods, a transfer from saving to confirmation by the receiving store, confirming an
 * in/out plan received in full, self-pickup verification by code, adding and deleting a purchase
 * request, and the menu badge counts pushed by the order-count sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using Newtonsoft.Json;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Services.Core.Syncs;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The store jobs (J43 to J48) through the service-core classes their view models call, as they call them,
    /// against the central-server stand-in, signed in as the cashier of store 10.
    /// </summary>
    public class StoreOrdersTests
    {
        [Fact]
        public void StoreStockListsEachStoresRowAndTheTillsStoreFigure()
        {
            using (new StandInServer())
            {
                // Rows are ordered by store ID so names and quantities pair in a fixed order: the
                // first store 120, the second 60.
                var rows = new QueryGoodsStockOneGroup().GetGoodsStock("矿泉水", "", 1002, "0");

                Assert.Equal(new object[] { "一号店", 120m, "二号店", 60m }, rows.OrderBy(r => r.storeid).SelectMany(r => new object[] { r.storename, r.saleQty }));
                Assert.All(rows, r => Assert.Equal("P2001", r.usercode));
                // the product search's and the checkout's stock figure for this store
                Assert.Equal(120m, new PTypeStockBiz().GetGoodStock(new GoodStockhRequest { StoreId = 10, PtypeId = 2001, Skuid = 3001 }).Response.StockNum);
            }
        }

        [Fact]
        public void StoreStockOfWeighedGoodsKeepsItsFraction()
        {
            using (new StandInServer())
            {
                var row = Assert.Single(new QueryGoodsStockOneGroup().GetGoodsStock("散装苹果", "", 1002, "10"));

                // 50.5 must come back as a decimal, not rounded.
                Assert.Equal(50.5m, row.saleQty);
            }
        }

        [Fact]
        public void TransferIsSavedThenListedAndConfirmedByTheReceivingStore()
        {
            using (var standIn = new StandInServer())
            {
                var biz = new AllotOrderManagerBiz();
                // Three units at 12 each, matching the header's Total of 36, sent out of store 10
                // into store 11.
                var line = new DlyTransEntity { PtypeId = 2002, SkuId = 3002, PFullName = "全麦面包", Unit = 1, UnitRate = 1, OutAssQty = 3, OutQty = 3, AssPrice = 12, Price = 12, StoreId = 10, InStoreId = 11, IsNewItem = true };
                var entity = new DlyndxEntity { IsNewItem = true, Date = DateTime.Now, StoreId = 10, InStoreId = 11, EtypeId = 1002, Total = 36, lstDetailPTypes = new List<DlyTransEntity> { line } };
                string error;
                Assert.True(biz.SaveAllotOrder(entity, out error), error);
                // 查询 with today in both date pickers (a picked day is that day at 00:00)
                Assert.Single(biz.GetAllotOrders(DateTime.Today, DateTime.Today, 0, null), o => o.InStoreId == 11);

                // the receiving store lists it among its unconfirmed transfers and confirms it with the lines as sent
                CurrentAuthHelper.CurrentUser.StoreID = "11";
                // As store 11, with no date bounds and state 0 (unconfirmed), the transfer from
                // store 10 is listed.
                var saved = Assert.Single(biz.GetAllotOrders(null, null, 0, null), o => o.StoreId == 10);
                Assert.Equal("一号店", saved.OutStoreName);
                // The lines are loaded before confirming so the confirmation carries them as sent.
                saved.lstDetailPTypes = biz.GetAllotDetailOrders(saved.Vchcode.ToString());
                Assert.True(biz.ConfirmAllotOrder(saved, out error), error);

                // State 1 now lists it as confirmed.
                Assert.True(Assert.Single(biz.GetAllotOrders(null, null, 1, null)).Auditstate);
                // On the server the received quantity equals the 3 sent.
                Assert.Equal(3m, Assert.Single(standIn.Server.Data.AllotOrders.Single(o => o.Vchcode == saved.Vchcode).lstDetailPTypes).InQty);
                // Confirming the same transfer again fails.
                Assert.False(biz.ConfirmAllotOrder(saved, out error));
            }
        }

        [Fact]
        public void InOutPlanReceivedInFullIsFinished()
        {
            using (new StandInServer())
            {
                var user = CurrentAuthHelper.CurrentUser;
                // Dates from 1970 to now cover every plan; the one with vchtype 199 is taken.
                var plans = new GetTransBillListQuery().OnlineExcute(new GetTransBillRequest { StartDate = new DateTime(1970, 1, 1), EndDate = DateTime.Now, StoreId = 10 });
                var plan = new GetTransBillDetailQuery().OnlineExcute(new GetTransBillDetailRequest { Vchcode = plans.Single(p => p.vchtype == 199).vchcode.ToString(), Storeid = 10 });
                foreach (var l in plan.DlyOthers)
                {
                    // Receives each line's remainder: with 10 planned and 4 already received,
                    // CurrAssQty is 6.
                    l.CurrAssQty = l.AssQty - l.ToAssQty;
                }
                var batch = new List<SyncUploadDataEntity<TransBillEntity>> { new SyncUploadDataEntity<TransBillEntity> { ETypeID = user.UserID, Data = new List<TransBillEntity> { plan } } };
                var biz = new TransOrderConfirmBiz(user.CompanyID, user.UserID);

                Assert.Equal(SyncResultType.AllSuccessed, biz.SaveData(batch).ResultType);
                var done = new GetTransBillDetailQuery().OnlineExcute(new GetTransBillDetailRequest { Vchcode = plan.vchcode.ToString(), Storeid = 10 });
                // Receiving the rest closes the plan, and every line now has received equal to
                // planned.
                Assert.Equal(1, done.auditstate);
                Assert.All(done.DlyOthers, l => Assert.Equal(l.AssQty, l.ToAssQty));
                // Sending the same batch again fails with the plan-finished message.
                Assert.Equal("单据已完成", biz.SaveData(batch).FailedList.Single().SyncMessage);
            }
        }

        [Fact]
        public void SelfPickupOrderIsSentOnlyWithItsPickupCode()
        {
            using (var standIn = new StandInServer())
            {
                var biz = new OrderNoticeBiz();
                // Self-pickup orders (SendType 7) of store 10 from the last seven days.
                var query = new EshopDeliverQueryParam { StoreId = "10", SendType = 7, QueryType = EshopDeliveryQueryType.Mobile, BeginTime = DateTime.Now.AddDays(-7).Date, EndTime = DateTime.Now };
                var order = Assert.Single(biz.GetOrdersByCondition(query));
                var send = new EshopDeliverSendParam { StoreId = "10", TradeId = order.TradeId, SendType = order.SendType, UserName = "收银员", QR = "000000" };
                string error;

                // A wrong pickup code is refused.
                Assert.False(biz.OrderVerify(send, out error));
                send.QR = "123456";
                Assert.True(biz.OrderVerify(send, out error), error);
                // The right code marks the order as sent.
                Assert.Equal(EshopDeliveryProcessStatus.Sent, Assert.Single(biz.GetOrdersByCondition(query)).ProcessStatus);

                // an order that failed the audit (status -1) is listed with that status
                standIn.Server.Data.EshopOrders.Single(o => o.SendType == 8).OrderStatus = -1;
                // The other listed order is SendType 8.
                query.SendType = 8;
                Assert.Equal(-1, Assert.Single(biz.GetOrdersByCondition(query)).OrderStatus);
            }
        }

        [Fact]
        public void PurchaseRequestIsAddedListedAndDeleted()
        {
            using (new StandInServer())
            {
                var pg = new QueryPurchaseGoods();
                // Two units of 24 make Qty 48; at 40 per unit the total is 80, and RetailPrice is
                // per base unit (40/24).
                var line = new BakdlyOrderModel { Ptypeid = 2001, Skuid = 3001, Unit = 2, unitRate = 24, assQty = 2, Qty = 48, assPrice = 40, RetailPrice = 40m / 24, RetailPriceTotal = 80, PtypeName = "矿泉水550ml" };
                // The voucher code is taken from a new Cuid, and the listed row must match it.
                var entity = new PurchaseGoodsEntity { InputNo = "1002", Number = "", StoreId = 10, Vchcode = Convert.ToUInt64(Cuid.NewCuid()), StoreName = "一号店", OrderDetails = new List<BakdlyOrderModel> { line } };

                Assert.Equal("保存成功", pg.AddPurchaseGoods(entity));
                // The range runs from today at 00:00 to today's last second.
                var listed = Assert.Single(pg.QueryPurchaseGoodsList("YHD", 0, 0, DateTime.Today, DateTime.Today.AddDays(1).AddSeconds(-1)));
                // Total holds the base quantity 48, while RetailPriceTotal holds the money, 80.
                Assert.Equal(new object[] { entity.Vchcode, 48m, 80m, "收银员" }, new object[] { listed.Vchcode, listed.Total, listed.RetailPriceTotal, listed.InputNoName });
                Assert.Equal("删除成功", pg.DeletePurchaseGoods(listed.Vchcode));
                // After deletion even an empty search finds nothing.
                Assert.Empty(pg.QueryPurchaseGoodsList("", 0, 0, DateTime.Today, DateTime.Today.AddDays(1).AddSeconds(-1)));
            }
        }

        [Fact]
        public void MenuBadgesCountWhatTheServerHoldsForTheStore()
        {
            using (var standIn = new StandInServer())
            {
                string sent = null;
                // The callback stores the JSON it is handed; the test reads it right after
                // IncrementSync returns.
                SyncOrderCont.AddAction("badges", json => sent = (string)json);
                new SyncOrderCont().IncrementSync();
                // The callback is taken out of the shared list so later runs do not call it.
                SyncOrderCont.noticeActionList.Remove("badges");

                var data = standIn.Server.Data;
                var counts = JsonConvert.DeserializeObject<NoticesOrderCountEntity>(sent);
                Assert.Equal(data.EshopOrders.Count(o => o.StoreId == 10 && o.ProcessStatus == EshopDeliveryProcessStatus.UnSent), counts.NoticeOrderCount);
                Assert.Equal(data.TransBills.Count(b => b.storeid == 10 && b.auditstate == 0), counts.InOutOrderCount);
                Assert.Equal(data.AllotOrders.Count(o => !o.Auditstate && (o.StoreId == 10 || o.InStoreId == 10)), counts.AllotOrderCount);
                // The seeded data gives 2 pickup orders, 2 plans and 1 transfer.
                Assert.Equal(new[] { 2, 2, 1 }, new[] { counts.NoticeOrderCount, counts.InOutOrderCount, counts.AllotOrderCount });
            }
        }
    }
}
