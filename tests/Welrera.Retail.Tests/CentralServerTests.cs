/*
 * Runs the client's online jobs against a CentralServer started in this process on a free local
 * port, one server and one fresh database per test. The constructor points AuthParameters at that
 * server with its sign key and clears process-wide static caches by reflection, so no test
 * inherits an earlier test's probe result or operator list. SignIn gets a token through GetToken,
 * then writes the BF_SysInit and BF_Operator rows and sets the current user. Every later sync in a
 * test relies on that, so each test calls SignIn first. Dispose stops the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Script.Serialization;
using CentralServerStub;
using Dapper;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Services.Core.Syncs;
using Welrera.Retail.Services.Core.Utils;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The online jobs against the central-server stand-in started in this process: sign-in through AuthBiz in the order
    /// LoginHelper makes its calls, a download sync, a sale uploaded and read back, and the error branches.
    /// </summary>
    public class CentralServerTests : IDisposable
    {
        private const string Company = "c1";
        private readonly CentralServer server;

        public CentralServerTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own port and its
            // own server, and their servers never clash.
            int port = TestDb.FreePort();
            // The server loads its data from centraldata.json beside the test assembly, and the
            // tests compare what the client stored against server.Data.
            server = new CentralServer(port, Path.Combine(Path.GetDirectoryName(typeof(TestDb).Assembly.Location), "centraldata.json"));
            server.Start();
            // connString is static and shared with the client code, so each test replaces it with
            // a freshly created database.
            DbCreator.connString = TestDb.Create();
            AuthParameters.WebAddress = "http://127.0.0.1:" + port + "/api/";
            AuthParameters.AppKey = "app";
            // Requests are signed with the server's own key. The bad-sign test swaps this key out
            // to force a mismatch.
            AuthParameters.SignKey = server.Data.SignKey;
            AuthParameters.ProductType = 19;
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            // the connectivity probe and the uploaders' operator list are cached per process
            typeof(ClientUtils).GetField("LastCheckDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // A null list makes the uploaders load their operator list again from this test's
            // server.
            typeof(SyncAuthHelper).GetField("employeeList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            // AuthParameters still hold this port afterwards until the next constructor overwrites
            // them.
            server.Stop();
        }

        /// <summary>
        /// The login and token calls of LoginHelper.OnlineLogin, parsed as it parses them.
        /// </summary>
        private static AuthTokenResponse GetToken(string user, string password)
        {
            var jss = new JavaScriptSerializer();
            // Login returns an AuthCode, and GetToken exchanges that code for the token, so the
            // two calls must run in this order.
            var login = jss.Deserialize<ReturnJsonEntity>(AuthBiz.Login("demo", user, password));
            var token = jss.Deserialize<AuthToken>(AuthBiz.GetToken(login.Response.AuthCode, "demo"));
            // The token reply carries its payload as a JSON string inside Response.Response, so it
            // is deserialised a second time.
            return jss.Deserialize<AuthTokenResponse>(token.Response.Response);
        }

        /// <summary>
        /// Signs in and keeps what LoginBiz.UserLoginBussiness keeps: the operator with its token, the till, the session.
        /// </summary>
        private static AuthTokenResponse SignIn()
        {
            var token = GetToken("admin", "123456");
            using (var conn = DbCreator.GetOpenConn())
            {
                // Binds store 10 and till 30 to the company, as a bound till would be after login.
                conn.Execute("insert into BF_SysInit (ID, CompanyId, StoreId, POSId) values ('1', @Company, '10', '30')", new { Company });
                // Both expiry columns are TimeStamp plus Expires_In seconds.
                conn.Execute("insert into BF_Operator (ID, CompanyID, AuthToken, RefreshToken, AuthTime, TokenExpires, ReExpiresTime) values (@id, @Company, @Auth_Token, @Refresh_Token, @TimeStamp, @expires, @expires)",
                    new { id = token.Employee_Id.ToString(), Company, token.Auth_Token, token.Refresh_Token, token.TimeStamp, expires = token.TimeStamp.AddSeconds(token.Expires_In) });
            }
            // The parameterless SyncFactory and SyncPType used later take their company and token
            // from this current user.
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { UserID = token.Employee_Id.ToString(), CompanyID = Company, AuthToken = token.Auth_Token, StoreID = "10", PosID = "30" });
            return token;
        }

        [Fact]
        public void SignInRefusesAWrongPasswordThenGetsTokenRebuildFlagAndProfileId()
        {
            var jss = new JavaScriptSerializer();
            // GetRetailType must report a POS product before a login is attempted.
            Assert.True(jss.Deserialize<RetailTypeReturnEntity>(AuthBiz.GetRetailType("demo")).Response.HasPos);
            var refused = jss.Deserialize<ReturnJsonEntity>(AuthBiz.Login("demo", "admin", "wrong"));
            // A wrong password gives an error reply with code 15 and no AuthCode.
            Assert.True(refused.IsError);
            Assert.Equal(15, refused.ErrorCode);

            var token = SignIn();
            Assert.Equal(1001UL, token.Employee_Id);
            // The token must stay valid for more than four days from now.
            Assert.True(token.TimeStamp.AddSeconds(token.Expires_In) > DateTime.Now.AddDays(4));
            Assert.Equal(server.Data.RebuildFlag, new SysConfigBiz(Company, token.Auth_Token).GetRebuildFalg());
            // ProfileIdBiz stores the profile both on the current user and in the BF_SysInit row
            // that SignIn inserted.
            Assert.True(new SyncFactory().SyncData(new ProfileIdBiz(Company, token.Auth_Token)).IsSuccessed);
            Assert.Equal("100", CurrentAuthHelper.CurrentUser.ProfileID);
            using (var conn = DbCreator.GetOpenConn())
            {
                Assert.Equal("100", conn.ExecuteScalar<string>("select ProfileId from BF_SysInit"));
            }
            // the refresh SyncAuthHelper makes before a token runs out
            Assert.NotEqual(token.Auth_Token, AuthBiz.Refresh("1001", token.Refresh_Token).Auth_Token);
        }

        [Fact]
        public void ProductSyncFillsProductsUnitsAndBarcodes()
        {
            SignIn();

            // Needs no token argument: it runs on the session SignIn set.
            new SyncPType().IncrementSync();

            using (var conn = DbCreator.GetOpenConn())
            {
                // Every product in the server's data must land in BF_PTypes for this company.
                Assert.Equal(server.Data.PTypes.Count, conn.ExecuteScalar<int>("select count(*) from BF_PTypes where CompanyID=@Company", new { Company }));
                // The barcode is stored on the box unit's SKU row, so barcodes are kept per unit.
                Assert.Equal("箱", conn.ExecuteScalar<string>("select UName from BF_PTypeUnitSku where Barcode='6901234500028'"));
                Assert.Equal(4, conn.ExecuteScalar<int>("select count(*) from BF_PtypeUnitSkuBarcodes"));
            }
        }

        [Fact]
        public void UploadedSaleIsFoundByTheOrderQuery()
        {
            SignIn();
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Execute("insert into BF_WorkShifts (ID, CompanyID, StoreID, POSId, ETypeID, WorkStatus, StartTime, UploadStatus) values ('501', @Company, '10', '30', '1001', 0, @now, 0)", new { Company, now = DateTime.Now });
                // Total and SettleTotal are 14, matching the single line below (7 at 2 = 14) and
                // the one payment of 14.
                conn.Execute(@"insert into BF_Orders (ID, CompanyID, LocalNumber, WorkID, CreatorId, ETypeId, OrderType, Total, SettleTotal, CreateTime, IsDraft, IsLocalSaving, UploadStatus, VipcardAmount, BonusPoints)
                    values ('11', @Company, 'LS0001', '501', '1001', '1001', 12, 14, 14, @now, 0, 0, 0, 0, 0)", new { Company, now = DateTime.Now });
                conn.Execute("insert into BF_OrderDetail (ID, CompanyID, OrderID, PTypeID, SkuID, AssQty, AssPrice, Total, Unit, UnitRate) values ('111', @Company, '11', '2001', '3001', 7, 2, 14, 1, 1)", new { Company });
                conn.Execute("insert into BF_OrderPayments (Id, CompanyID, OrderId, PaymentTypeID, Total) values ('p1', @Company, '11', '501', 14)", new { Company });
            }

            // The order goes up with UploadStatus 0, and a successful upload sets it to 1.
            Assert.True(new SyncFactory().SyncData(new OrderAddBiz(Company, "1001")).IsSuccessed);

            using (var conn = DbCreator.GetOpenConn())
            {
                Assert.Equal(1, conn.ExecuteScalar<int>("select UploadStatus from BF_Orders where ID='11'"));
            }
            // this till holds no product 2001: the line keeps the brand the server sends
            server.Orders.Single().OrderDetails.Single().Brand = "农夫";
            // The query looks for the number within a window from one day before now to one day
            // after, so today's order falls inside it.
            var found = new OrderQueryByNumber().OnlineExcute(new QueryOrderBillParam(VchTypes.RetailBill)
            {
                Number = "LS0001", StoreId = 10, CompanyId = Company, BeginDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(1)
            });
            var order = Assert.Single(found);
            Assert.Equal(14m, order.Total);
            // The line's Count comes back as the uploaded AssQty of 7.
            Assert.Equal(7m, Assert.Single(order.OrderDetails).Count);
            Assert.Equal("农夫", order.OrderDetails[0].Brand);
        }

        [Fact]
        public void BadSignFailsTheSyncAndAnExpiredTokenStopsTheSyncs()
        {
            var token = SignIn();
            // With a wrong sign key the sync fails, yet IsLost stays false: a sign error does not
            // end the session.
            AuthParameters.SignKey = "wrong";
            Assert.False(new SyncFactory().SyncData(new PaymentTypeBiz(Company, token.Auth_Token), true).IsSuccessed);
            Assert.False(CurrentAuthHelper.CurrentUser.IsLost);

            AuthParameters.SignKey = server.Data.SignKey;
            // TokenSeconds 0 makes the next token expire at once, so the cashier's fresh token is
            // already invalid.
            server.Data.TokenSeconds = 0;
            var expired = GetToken("cashier", "654321").Auth_Token;
            Assert.False(new SyncFactory().SyncData(new PaymentTypeBiz(Company, expired), true).IsSuccessed);
            // IsLost ends the loop of every SyncThread
            Assert.True(CurrentAuthHelper.CurrentUser.IsLost);
            using (var conn = DbCreator.GetOpenConn())
            {
                // Neither failed sync stored any payment type.
                Assert.Equal(0, conn.ExecuteScalar<int>("select count(*) from BF_PaymentType"));
            }
        }
    }
}
