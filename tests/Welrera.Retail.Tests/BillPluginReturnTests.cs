using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Web.Script.Serialization;
using CentralServerStub;
using Dapper;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Client.DB;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Syncs;
using Welrera.Retail.Services.Core.Utils;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The till's hold/recall, return, exchange and cash-drawer jobs through the classes the BillPlugin view models call,
    /// in their order, on the schema's database, offline and against the central-server stand-in started in this process.
    /// </summary>
    public class BillPluginReturnTests : IDisposable
    {
        private const string Company = "c1";
        private const string WorkId = "501";
        private readonly CentralServer server;
        private readonly string address;
        private readonly OrderBiz orders = new OrderBiz(Company);

        /// <summary>
        /// Signs the till in at the stand-in (operator, till and shift rows as the login leaves them), downloads the
        /// products and keeps the server's rebuild flag locally, as the login does.
        /// </summary>
        public BillPluginReturnTests()
        {
            int port = TestDb.FreePort();
            server = new CentralServer(port, Path.Combine(Path.GetDirectoryName(typeof(TestDb).Assembly.Location), "centraldata.json"));
            server.Start();
            DbCreator.connString = TestDb.Create();
            address = "http://127.0.0.1:" + port + "/api/";
            AuthParameters.AppKey = "app";
            AuthParameters.SignKey = server.Data.SignKey;
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            typeof(SyncAuthHelper).GetField("employeeList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Connect(true);

            var jss = new JavaScriptSerializer();
            var login = jss.Deserialize<ReturnJsonEntity>(AuthBiz.Login("demo", "admin", "123456"));
            var token = jss.Deserialize<AuthTokenResponse>(jss.Deserialize<AuthToken>(AuthBiz.GetToken(login.Response.AuthCode, "demo")).Response.Response);
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Execute("insert into BF_SysInit (ID, CompanyId, StoreId, POSId) values ('1', @Company, '10', '30')", new { Company });
                conn.Execute("insert into BF_Operator (ID, CompanyID, AuthToken, RefreshToken, AuthTime, TokenExpires, ReExpiresTime) values ('1001', @Company, @Auth_Token, @Refresh_Token, @now, @expires, @expires)",
                    new { Company, token.Auth_Token, token.Refresh_Token, now = DateTime.Now, expires = DateTime.Now.AddDays(7) });
                conn.Execute("insert into BF_WorkShifts (ID, CompanyID, StoreID, POSId, ETypeID, WorkStatus, StartTime, UploadStatus) values (@WorkId, @Company, '10', '30', '1001', 0, @now, 0)", new { WorkId, Company, now = DateTime.Now });
            }
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { UserID = "1001", CompanyID = Company, AuthToken = token.Auth_Token, StoreID = "10", StoreCode = "S10", PosID = "30", PosCode = "P30", WorkId = WorkId });
            new SyncPType().IncrementSync();
            new Welrera.Retail.Services.Core.Biz.SysConfigBiz(Company, token.Auth_Token).SaveRebulidFlag(new SysConfigEntity { ConfigName = "rebuildflag", ConfigValue = server.Data.RebuildFlag });
        }

        public void Dispose()
        {
            server.Stop();
        }

        /// <summary>
        /// Points the till at the stand-in or at a closed port, and clears the connectivity probe's 10 s cache.
        /// </summary>
        private void Connect(bool online)
        {
            AuthParameters.WebAddress = online ? address : "http://127.0.0.1:1/api/";
            typeof(ClientUtils).GetField("LastCheckDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// A bill as SetOrderEntity and SetOrderDetailsEntity build it from the cart (product, sku, count, price per
        /// line; a negative count is a line taken back), paid in cash unless held, by the signed-in user in their shift.
        /// </summary>
        internal static OrderShowEntity Bill(VchTypes type, bool isDraft, params object[][] lines)
        {
            var user = CurrentAuthHelper.CurrentUser;
            var order = new OrderShowEntity
            {
                ID = Cuid.NewCuid(), CompanyID = user.CompanyID, WorkID = user.WorkId, CreatorId = user.UserID, ETypeId = string.Empty, CustomerId = string.Empty,
                CreateTime = DateTime.Now, IsDraft = isDraft, Discount = 1, OrderType = (int)type, OriginalOrderID = string.Empty
            };
            foreach (var line in lines)
            {
                decimal count = Convert.ToDecimal(line[2]), price = Convert.ToDecimal(line[3]);
                order.OrderDetails.Add(new OrderDetailEntity
                {
                    ID = Cuid.NewCuid(), CompanyID = user.CompanyID, OrderID = order.ID, PTypeID = (string)line[0], SkuID = (string)line[1], Qty = count, AssQty = count,
                    UnitRate = 1, Unit = 1, Price = price, AssPrice = price, DisPrice = price, Discount = 1, DpTotal = count * price, Total = count * price, IsBack = count < 0
                });
            }
            order.OrginalTotal = order.Total = order.SettleTotal = order.OrderDetails.Sum(d => d.Total);
            if (!isDraft)
            {
                order.OrderPayments.Add(new OrderPaymentsEntity { Id = Cuid.NewCuid(), CompanyID = user.CompanyID, OrderId = order.ID, PaymentTypeID = "501", FullName = "现金", Total = order.SettleTotal });
            }
            return order;
        }

        /// <summary>
        /// Waits up to 5 s for what the till sends in the background to reach the stand-in.
        /// </summary>
        private bool WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 50; i++)
            {
                lock (server)
                {
                    if (done())
                    {
                        return true;
                    }
                }
                Thread.Sleep(100);
            }
            return false;
        }

        private static OrderModel Shift()
        {
            return new WorkShiftBiz(WorkId, Company).GetOrderToday();
        }

        [Fact]
        public void HeldSalesAreRecalledOfflineAndFromTheServerAndARecalledOneIsSettledInItsPlace()
        {
            // 挂单 (UpBill → OrderBiz.SaveBill) while offline: each held bill takes the next number of the day
            Connect(false);
            var first = Bill(VchTypes.RetailBill, true, new object[] { "2001", "3001", 3, 2 });
            var second = Bill(VchTypes.RetailBill, true, new object[] { "2002", "3002", 1, 12 });
            Assert.True(orders.SaveBill(first, null, string.Empty));
            Assert.True(orders.SaveBill(second, null, string.Empty));
            Assert.EndsWith("-0001", first.LocalNumber);
            Assert.EndsWith("-0002", second.LocalNumber);

            // 取单: the bill selector's query, then GetOriginBill reads the chosen bill's lines
            var held = orders.GetBills(new QueryOrderBillParam(VchTypes.BillDraft) { StoreId = 10 });
            Assert.Equal(new[] { first.LocalNumber, second.LocalNumber }.OrderBy(n => n), held.Select(b => b.LocalNumber).OrderBy(n => n));
            var recalled = orders.GetOrderBillDetail(held.Single(b => b.LocalNumber == first.LocalNumber).ID, VchTypes.RetailBill);
            Assert.Equal(3m, Assert.Single(recalled.OrderDetails).Count);

            // settled under the recalled bill's number and id: the held copy goes
            var settled = Bill(VchTypes.RetailBill, false, new object[] { "2001", "3001", 3, 2 });
            settled.LocalNumber = recalled.LocalNumber;
            Assert.True(orders.SaveBill(settled, recalled.ID, string.Empty));
            Assert.Equal(second.LocalNumber, Assert.Single(orders.GetBills(new QueryOrderBillParam(VchTypes.BillDraft) { StoreId = 10 })).LocalNumber);

            // online the held bill is uploaded at once and recalled from the server, matched to the local bill
            Connect(true);
            var online = Bill(VchTypes.RetailBill, true, new object[] { "2002", "3002", 2, 12 });
            Assert.True(orders.SaveBill(online, null, string.Empty));
            var draft = Assert.Single(server.Drafts);
            Assert.Equal(online.VchCode, draft.VchCode.ToString());
            Assert.Equal(24m, draft.Total);
            // a draft that the server sends without its lines is still listed
            var draftLines = draft.Details;
            draft.Details = null;
            Assert.Single(orders.GetBills(new QueryOrderBillParam(VchTypes.BillDraft) { StoreId = 10 }));
            draft.Details = draftLines;
            var fromServer = Assert.Single(orders.GetBills(new QueryOrderBillParam(VchTypes.BillDraft) { StoreId = 10 }));
            Assert.Equal(online.ID, fromServer.ID);
            Assert.Equal(2m, Assert.Single(fromServer.OrderDetails).Count);

            // settling it closes the server's copy in the background (RetailBillDraftBiz.UpdateVchCode)
            var paid = Bill(VchTypes.RetailBill, false, new object[] { "2002", "3002", 2, 12 });
            paid.LocalNumber = fromServer.LocalNumber;
            paid.VchCode = fromServer.VchCode;
            Assert.True(orders.SaveBill(paid, fromServer.ID, string.Empty));
            Assert.True(WaitFor(() => draft.IsCreatedBill));
            Assert.Null(orders.GetBills(new QueryOrderBillParam(VchTypes.BillDraft) { StoreId = 10 }));
        }

        [Fact]
        public void PartOfAnUploadedSaleIsReturnedAfterFindingItByItsNumber()
        {
            Connect(false);
            var sale = Bill(VchTypes.RetailBill, false, new object[] { "2001", "3001", 3, 2 }, new object[] { "2002", "3002", 1, 12 });
            Assert.True(orders.SaveBill(sale, null, string.Empty));
            Connect(true);
            Assert.True(new SyncFactory().SyncData(new OrderAddBiz(Company, "1001")).IsSuccessed);

            // 退货调单: the bill selector finds the sale on the server by its number
            var found = Assert.Single(orders.GetBills(new QueryOrderBillParam(VchTypes.RetailBackBill) { Number = sale.LocalNumber, StoreId = 10 }));
            Assert.Equal(3m, found.OrderDetails.Single(d => d.Id == "2001").Count);

            // one of the three bottles goes back (RefundViewModel.SetOrderEntity: a bill from the server has no local id)
            var refund = Bill(VchTypes.RetailBackBill, false, new object[] { "2001", "3001", 1, 2 });
            refund.ReturnType = 2;
            Assert.True(orders.SaveBill(refund, found.ID, string.Empty));
            Assert.True(WaitFor(() => server.Orders.Any(o => o.LocalNumber == refund.LocalNumber)));

            Assert.StartsWith("LT-", refund.LocalNumber);
            var shift = Shift();
            Assert.Equal(1, shift.ReturnCount);
            Assert.Equal(2m, shift.ReturnTotal);
            Assert.Equal(16m, shift.AllSaleTotal);
        }

        /// <summary>
        /// 退货调单 offline: the bill selector (BillSelectorViewModel) lists the sale, not earlier returns, and the recalled
        /// sale holds its combo once (the return's combo rows are written by RefundViewModel.SetOrderCombos, which Mono
        /// cannot load).
        /// </summary>
        [Fact]
        public void AnOfflineReturnFindsTheSaleWithItsComboOnce()
        {
            new SyncPTypeCombo().IncrementSync();
            Connect(false);
            // the breakfast combo (1101): a bottle and a loaf for 13
            var sale = Bill(VchTypes.RetailBill, false, new object[] { "2001", "3001", 1, 2 }, new object[] { "2002", "3002", 1, 11 });
            sale.OrderDetails.ForEach(d => { d.IsCombo = true; d.OrderComboID = "1101"; });
            sale.OrderCombos.Add(new OrderCombosEntity { ID = Cuid.NewCuid(), ComboID = "1101", CompanyID = Company, OrderID = sale.ID, Qty = 1, Price = 13, Total = 13, DpTotal = 13, Discount = 1 });
            Assert.True(orders.SaveBill(sale, null, string.Empty));
            Assert.True(orders.SaveBill(Bill(VchTypes.RetailBackBill, false, new object[] { "2002", "3002", 1, 12 }), null, string.Empty));

            var found = Assert.Single(new BillSelectorViewModel(b => { }, VchTypes.RetailBackBill).BillList);
            Assert.Equal(sale.LocalNumber, found.LocalNumber);
            Assert.Single(orders.GetOrderBillDetail(found.ID, VchTypes.RetailBackBill).ComboShowEntities);
        }

        [Fact]
        public void AnExchangeTakesBackOneLineOfALocalSaleAndHandsOutAnother()
        {
            Connect(false);
            var sale = Bill(VchTypes.RetailBill, false, new object[] { "2001", "3001", 3, 2 });
            Assert.True(orders.SaveBill(sale, null, string.Empty));

            // 换货: BackChangeSelector's query (SetQueryParams sets the store and RetailBill)
            var found = Assert.Single(orders.GetSaleOrders(new QueryOrderBillParam(default(VchTypes)) { Number = sale.LocalNumber, StoreId = 10, VchType = VchTypes.RetailBill }));
            Assert.Equal(3m, Assert.Single(found.OrderDetails).Count);

            // ReturnBack: the chosen line comes back negative, a loaf goes out, the difference is paid
            var exchange = Bill(VchTypes.RetailChangeBill, false, new object[] { "2001", "3001", -1, 2 }, new object[] { "2002", "3002", 1, 12 });
            exchange.OriginalOrderID = found.ID;
            Assert.True(orders.SaveBill(exchange, found.ID, string.Empty));

            Assert.StartsWith("LH-", exchange.LocalNumber);
            var shift = Shift();
            Assert.Equal(1, shift.ChangeCount);
            Assert.Equal(10m, shift.ChangeTotal);
            Assert.Equal(16m, shift.AllSaleTotal);
        }

        [Fact]
        public void TheShiftTakesOverTheDrawerAndCashTakenOutLowersIt()
        {
            var drawer = new WorkShiftAddBiz(Company);
            drawer.UpdateGlobalMoney(100m);

            // on sign-in the shift records what the drawer holds and takes it over (MainWindowViewModel)
            new PreStoreFeeBiz().InsertStoreFee(drawer.GetGlobalMoney().GlobalMoney);
            drawer.UpdateGlobalMoney(WorkId);
            // 钱箱 F2 (PreFeeViewModel.TakeOutMoney)
            Assert.True(new WorkShiftInoutcashEntityBiz(WorkId, Company).Update(30m, true));
            drawer.UpdateGlobalMoney(-30m);

            Assert.Equal(70m, Shift().CashTotal);
            var taken = Assert.Single(new WorkShiftBiz(WorkId, Company).GetCashEntities());
            Assert.True(taken.Type);
            Assert.Equal(30m, taken.Cash);
            Assert.Equal(100m, new WorkShiftsDB().GetPreFeeToday(WorkId, Company));
            Assert.Equal(WorkId, drawer.GetGlobalMoney().WorkID);
        }
    }
}
