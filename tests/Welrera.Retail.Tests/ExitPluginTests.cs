/*
 * Runs the hand-over plug-in's shift close, shift upload and face-to-face payment against a
 * CentralServer started in this process. StandInServer does the shared setup in order. It starts
 * the server on a free port, logs in over HTTP for an auth code and swaps that code for a token.
 * Then it points DbCreator at a fresh database, sets AuthParameters, resets per-process caches by
 * reflection, signs in the cashier and seeds the SysInit and Operator rows. Each test opens one in
 * a using block, so the server is stopped afterwards. It then seeds its own rows and checks both
 * the local tables and what the server received.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using CentralServerStub;
using Dapper;
using Newtonsoft.Json.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.F2fPay;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The central-server stand-in started in this process on a free port, with the till signed in to it as the
    /// cashier of its data file (company 100, employee 1002) on a fresh local database.
    /// </summary>
    internal sealed class StandInServer : IDisposable
    {
        public const string Company = "100";
        public const string Cashier = "1002";
        public readonly CentralServer Server;
        public readonly string Url;
        public readonly string Token;

        public StandInServer()
        {
            // A free port lets each test run its own server without clashing with another one.
            int port = TestDb.FreePort();
            // centraldata.json is read from beside the test assembly, so it must be copied to the
            // output folder.
            Server = new CentralServer(port, Path.Combine(Path.GetDirectoryName(typeof(TestDb).Assembly.Location), "centraldata.json"));
            // The server must be listening before the login calls below.
            Server.Start();
            Url = "http://127.0.0.1:" + port + "/api/";
            using (var web = new WebClient())
            {
                // Login takes two steps: the form post returns an AuthCode, and the token call
                // returns a Response field that is itself a JSON string, hence the second parse
                // for Auth_Token.
                string code = (string)JObject.Parse(web.UploadString(Url + "login", "Companyname=demo&User=cashier&Password=654321"))["Response"]["AuthCode"];
                string token = (string)JObject.Parse(web.UploadString(Url + "token", "GrantType=auth_token&authcode=" + code))["Response"]["Response"];
                Token = (string)JObject.Parse(token)["Auth_Token"];
            }

            // These settings are static, so they are set only after the token is known and before
            // any Biz class reads them.
            DbCreator.connString = TestDb.Create();
            AuthParameters.WebAddress = Url;
            AuthParameters.AppKey = "app";
            // The requests are signed with the server's own key, so the server can check them.
            AuthParameters.SignKey = Server.Data.SignKey;
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            // This user matches the seeded operator and shift: cashier 1002, store 10, till 30,
            // shift 501.
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { UserID = Cashier, CompanyID = Company, AuthToken = Token, StoreID = "10", PosID = "30", WorkId = "501" });
            // the connectivity probe and the uploaders' operator list are cached per process
            typeof(ClientUtils).GetField("LastCheckDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(SyncAuthHelper).GetField("employeeList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Execute("insert into BF_SysInit (ID, CompanyId) values ('1', @Company)", new { Company });
                // The operator row is keyed by the cashier and holds the server token, with both
                // expiry times a week from now.
                conn.Execute("insert into BF_Operator (ID, CompanyID, AuthToken, RefreshToken, AuthTime, TokenExpires, ReExpiresTime) values (@Cashier, @Company, @Token, 'r', @now, @later, @later)",
                    new { Cashier, Company, Token, now = DateTime.Now, later = DateTime.Now.AddDays(7) });
            }
        }

        public void Dispose()
        {
            // Only the server is stopped; the static settings remain until the next instance
            // overwrites them.
            Server.Stop();
        }
    }

    /// <summary>
    /// The hand-over plug-in's jobs through the classes beneath its views (WorkShiftsViewModel and
    /// AliAndWechatPayViewModel hold WPF controls, which Mono cannot load).
    /// </summary>
    public class ExitPluginTests
    {
        [Fact]
        public void ClosingTheShiftStoresItsTotalsAndUploadsIt()
        {
            using (var standIn = new StandInServer())
            {
                const string company = StandInServer.Company, work = "501";
                using (var conn = DbCreator.GetOpenConn())
                {
                    // An open, unuploaded shift (WorkStatus 0, UploadStatus 0) for cashier 1002 on
                    // store 10 and till 30, started eight hours ago.
                    conn.Execute("insert into BF_WorkShifts (ID, CompanyID, StoreID, POSId, ETypeID, WorkStatus, StartTime, UploadStatus) values (@work, @company, '10', '30', '1002', 0, @start, 0)",
                        new { work, company, start = DateTime.Now.AddHours(-8) });
                    // Payment type 1 is cash and 2 is WeChat, matching the per-type totals checked
                    // below.
                    conn.Execute("insert into BF_PaymentType (ID, CompanyID, FullName) values ('1', @company, '现金'), ('2', @company, '微信支付')", new { company });
                    // two sales, one return and a held (draft) sale
                    conn.Execute(@"insert into BF_Orders (ID, CompanyID, WorkID, OrderType, SettleTotal, Preference, VipcardAmount, IsDraft) values
                        ('11', @company, @work, 12, 30, 2, 0, 0), ('12', @company, @work, 12, 20, 0, 5, 0), ('13', @company, @work, 13, 8, 0, 0, 0), ('14', @company, @work, 12, 9, 0, 0, 1)", new { company, work });
                    // A detail line for the draft order 14, which closing the shift is expected to
                    // delete along with the order.
                    conn.Execute("insert into BF_OrderDetail (ID, CompanyID, OrderID) values ('141', @company, '14')", new { company });
                    // Cash 30 for sale 11, WeChat 20 for sale 12, cash 8 for return 13.
                    conn.Execute(@"insert into BF_OrderPayments (Id, CompanyID, OrderId, PaymentTypeID, Total) values
                        ('p1', @company, '11', '1', 30), ('p2', @company, '12', '2', 20), ('p3', @company, '13', '1', 8)", new { company });
                    // A drawer row of 40 for this shift; with the 100 taken out below, the upload
                    // should carry two cash entries.
                    conn.Execute("insert into BF_WorkShift_InOutCash (ID, CompanyID, WorkShiftID, Type, Cash, InOutTime, UploadStatus) values ('c2', @company, @work, 0, 40, @now, '0')", new { company, work, now = DateTime.Now });
                }
                // 100 taken out of the drawer as PreFeeViewModel.TakeOutMoney writes it
                Assert.True(new WorkShiftInoutcashEntityBiz(work, company).Update(100m, true));

                // the figures WorkShiftsViewModel gathers, closed as WorkShiftsModel.CloseWork closes them (the drawer's in
                // and out totals are summed in WorkShiftsViewModel, which Mono cannot load, so they are left out here)
                var biz = new WorkShiftBiz(work, company);
                // Sales 11 and 12 give a count of 2 and a total of 50, return 13 gives 1 and 8,
                // and the draft 14 is not counted.
                OrderModel order = biz.GetOrderToday();
                var cash = biz.GetCashEntities();
                var payments = biz.GetOrderPaymentsEntities();
                // Type 1 nets the return against the sale, 30 − 8 = 22; type 2 is the WeChat 20.
                Assert.Equal(new[] { 22m, 20m }, payments.OrderBy(p => p.PaymentTypeID).Select(p => p.Total));
                var entity = new WorkShiftsEntity
                {
                    ID = work, CompanyID = company, ETypeID = StandInServer.Cashier, EndTime = DateTime.Now, WorkStatus = 1,
                    SaleCount = order.SaleCount, SaleTotal = order.SaleTotal, ReturnCount = order.ReturnCount, ReturnTotal = order.ReturnTotal,
                    ChangeTotal = order.ChangeTotal, ChangeCount = order.ChangeCount, cashEntities = cash
                };

                // CloseWork returns 1, and the checks below show what else it does: it stores the
                // totals, marks the shift uploaded, deletes the draft order with its details and
                // sends the shift to the server.
                Assert.Equal(1, biz.CloseWork(entity));

                using (var conn = DbCreator.GetOpenConn())
                {
                    // UploadTime is left out: the uploader stores it as culture-formatted text
                    var row = conn.QuerySingle("select WorkStatus, EndTime, UploadStatus, SaleCount, SaleTotal, ReturnCount, ReturnTotal from BF_WorkShifts where ID=@work", new { work });
                    Assert.NotNull(row.EndTime);
                    // Dapper's dynamic rows give SQLite integers as long and money in a form
                    // Convert.ToDecimal normalises, so each value is converted before the
                    // comparison.
                    Assert.Equal(new object[] { 1L, 1L, 2L, 50m, 1L, 8m }, new object[] { (long)row.WorkStatus, (long)row.UploadStatus, (long)row.SaleCount, Convert.ToDecimal(row.SaleTotal), (long)row.ReturnCount, Convert.ToDecimal(row.ReturnTotal) });
                    Assert.Equal(0, conn.ExecuteScalar<int>("select count(*) from BF_Orders where ID='14'"));
                    Assert.Equal(0, conn.ExecuteScalar<int>("select count(*) from BF_OrderDetail where OrderID='14'"));
                }
                // The server received exactly one shift.
                var sent = Assert.Single(standIn.Server.WorkShifts);
                // The local text ID 501 arrives as a number.
                Assert.Equal(501UL, sent.LocalID);
                // Two cash entries: the seeded 40 and the 100 taken out.
                Assert.Equal(new object[] { 2, 50m, 1, 8m, 2 }, new object[] { sent.SaleCount, sent.SaleTotal, sent.ReturnCount, sent.ReturnTotal, sent.lstCashEntities.Count });
            }
        }

        [Fact]
        public void ClosedShiftsOfTwoCashiersAreEachUploadedOnce()
        {
            using (var standIn = new StandInServer())
            {
                const string company = StandInServer.Company;
                using (var conn = DbCreator.GetOpenConn())
                {
                    conn.Execute("insert into BF_Operator (ID, CompanyID, AuthToken, RefreshToken, AuthTime, TokenExpires, ReExpiresTime) values ('1003', @company, @Token, 'r', @now, @later, @later)",
                        new { company, standIn.Token, now = DateTime.Now, later = DateTime.Now.AddDays(7) });
                    // Two closed, unuploaded shifts for cashiers 1002 and 1003; both cashiers have
                    // operator rows holding the same token.
                    conn.Execute(@"insert into BF_WorkShifts (ID, CompanyID, StoreID, POSId, ETypeID, WorkStatus, StartTime, EndTime, UploadStatus, RetryCount) values
                        ('501', @company, '10', '30', '1002', 1, @start, @now, 0, 0), ('502', @company, '10', '30', '1003', 1, @start, @now, 0, 0)", new { company, start = DateTime.Now.AddHours(-8), now = DateTime.Now });
                }

                // the background shift upload (SyncWorkshiftAdd) sends each cashier's shifts with that cashier's token
                Assert.True(new SyncFactory(company, standIn.Token).SyncData(new WorkShiftAddBiz(company)).IsSuccessed);

                // Sorted because the upload order is not checked; each shift must arrive exactly
                // once.
                Assert.Equal(new[] { 501UL, 502UL }, standIn.Server.WorkShifts.Select(w => w.LocalID).OrderBy(id => id));
            }
        }

        [Fact]
        public void FaceToFacePaymentPaysAGoodCodeAndReportsABadOne()
        {
            // Only the server and the static settings are needed, so the instance is not kept in a
            // variable.
            using (new StandInServer())
            {
                // the order payment AliAndWechatPayViewModel fills in before it calls F2fPayBiz
                Func<string, OrderPayEntity> pay = code => new OrderPayEntity
                {
                    AtypeId = "1", OperatorId = StandInServer.Cashier, StoreId = "10", TerminalId = "30", Title = "零售",
                    OutTradeNo = "LS-" + code, TotalAmount = "12.50", AuthCode = code
                };

                // The test expects the server to pay the long code and refuse the one-character
                // code "1".
                OrderPayResultEntity paid = new F2fPayBiz().Excute(pay("134567890123456789"));
                OrderPayResultEntity refused = new F2fPayBiz().Excute(pay("1"));

                // ErrorMsg becomes the assertion's message, so a failure shows the server's
                // reason.
                Assert.False(paid.IsError, paid.ErrorMsg);
                Assert.False(string.IsNullOrEmpty(paid.TransOrderId));
                // CheckOrderPay's query after the buyer confirms
                OrderQueryResultEntity status = new SearchF2fPay().Excute(new OrderQueryEntity { AtypeId = "1", OutTradeNo = "LS-134567890123456789" });
                // The query finds the paid order by its out-trade number and reports its API type
                // and trade status.
                Assert.Equal(new[] { "weixinpay", "SUCCESS" }, new[] { status.ApiType, status.TradeStatus });
                Assert.True(refused.IsError);
                // A refusal must carry a message for the cashier, not just the error flag.
                Assert.False(string.IsNullOrEmpty(refused.ErrorMsg));
            }
        }
    }
}
