/*
 * Runs LoginBiz's sign-in steps on a new database per test: opening a shift, registering a
 * company, binding a till, the version check, and a store reset. The constructor marks Cuid
 * initialised before any ID is made and points DbCreator at a fresh database. SignIn repeats the
 * online login by hand. It parses the token, adds or updates the operator, sets the session, adds
 * an init row only when none exists, and fetches the profile. The reset test starts a
 * StandInServer and then creates another database so all its state comes from that server. It
 * checks that the bound store survives later sign-ins.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;
using Dapper;
using Welrera.Retail.Client.DB;
using Welrera.Retail.Client.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The client's sign-in steps that LoginViewModel runs through LoginBiz: the company lookup and the shift opened
    /// before the main window, on a fresh database made from the schema.
    /// </summary>
    public class ClientTests
    {
        public ClientTests()
        {
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            // Each test starts from an empty database built from the schema.
            DbCreator.connString = TestDb.Create();
        }

        [Fact]
        public void OpeningAShiftTakesTheCashboxFloatClosesAnotherCashiersShiftAndKeepsOwnOpenShift()
        {
            // offline: closing the other cashier's shift then reports nothing to the server
            AuthParameters.WebAddress = "http://127.0.0.1:9/api/";
            // Clearing the cached check date makes the connectivity probe run again and find this
            // unreachable address offline, instead of reusing an earlier result.
            typeof(ClientUtils).GetField("LastCheckDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Cashier E2 signs in without a token or a current shift.
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { CompanyID = "C1", UserID = "E2", UserName = "cashier", StoreID = "10", PosID = "30" });
            using (var conn = DbCreator.GetOpenConn())
            {
                // The test expects the float of 12.345 to appear as 12.35 in the new shift's
                // IniCash.
                conn.Execute("insert into BF_CashboxInMoney (ID, GlobalMoney, WorkID) values (1, 12.345, 'W0')");
                // W1 is another cashier's (E1) shift, still open (WorkStatus 0) and started an
                // hour ago.
                conn.Execute("insert into BF_WorkShifts (ID, CompanyID, ETypeID, WorkStatus, StartTime, UploadStatus, IniCash) values ('W1', 'C1', 'E1', 0, @t, 0, 0)",
                    new { t = DateTime.Now.AddHours(-1) });
            }

            // Closes W1 (status 1, EndTime set) and opens a shift for E2, whose ID becomes
            // CurrentUser.WorkId.
            new LoginBiz().CreateWorkShift();
            string workId = CurrentAuthHelper.CurrentUser.WorkId;
            using (var conn = DbCreator.GetOpenConn())
            {
                var shifts = conn.Query<WorkShiftsEntity>("select * from BF_WorkShifts").ToDictionary(s => s.ID);
                Assert.Equal(1, shifts["W1"].WorkStatus);
                Assert.NotNull(shifts["W1"].EndTime);
                Assert.Equal(0, shifts[workId].WorkStatus);
                Assert.Equal("E2", shifts[workId].ETypeID);
                Assert.Equal(12.35m, shifts[workId].IniCash);
            }

            // With E2's shift already open, a second call reuses it: the same WorkId and still two
            // rows.
            new LoginBiz().CreateWorkShift();
            Assert.Equal(workId, CurrentAuthHelper.CurrentUser.WorkId);
            using (var conn = DbCreator.GetOpenConn())
            {
                Assert.Equal(2, conn.ExecuteScalar<int>("select count(*) from BF_WorkShifts"));
            }
        }

        [Fact]
        public void ACompanyIsRegisteredOnceUnderItsLowerCaseName()
        {
            // Registers the name in lower case, so the "DEMO" lookup below returns the same ID and
            // adds no row.
            string id = new LoginBiz().GetCompanyId("Demo");

            Assert.Equal(id, new LoginBiz().GetCompanyId("DEMO"));
            using (var conn = DbCreator.GetOpenConn())
            {
                Assert.Equal(new[] { "demo" }, conn.Query<string>("select CompanyName from BF_LocalCompany where ID = @id", new { id }).ToArray());
                Assert.Equal(1, conn.ExecuteScalar<int>("select count(*) from BF_LocalCompany"));
            }
        }
        [Fact]
        public void OnlyAnUsableBoundTillLetsSignInSkipTheStoreChoice()
        {
            // Only a company is signed in, with no store or till yet.
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { CompanyID = "C1" });
            var biz = new LoginBiz();
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Execute("insert into BF_Store (ID, CompanyID, StoreName, StoreCode, IsStop, IsDeleted) values ('10', 'C1', '一号店', 'S001', 0, 0)");
                conn.Execute("insert into BF_POS (ID, CompanyID, StoreID, POSCode, POSName, IsStop, IsDeleted) values ('30', 'C1', '10', 'P001', '一号收银台', 0, 0)");
                // The store and till exist and are usable, but InitStatus 0 means no till is
                // bound, so GetSysInitInfo returns null.
                conn.Execute("insert into BF_SysInit (ID, CompanyId, ModifiedTime, InitStatus) values ('S1', 'C1', @t, 0)", new { t = DateTime.Now });
            }
            Assert.Null(biz.GetSysInitInfo());

            // Binding store 10 and till 30 with InitStatus 1 makes the row visible and fills
            // CurrentUser's StoreName and PosCode from the store and till rows.
            biz.UpdateSysInit(new SysInitEnity { ID = "S1", CompanyId = "C1", StoreId = "10", POSId = "30", ModifiedTime = DateTime.Now, InitStatus = 1 });
            Assert.Equal(1, biz.GetSysInitInfo().InitStatus);
            Assert.Equal("一号店", CurrentAuthHelper.CurrentUser.StoreName);
            Assert.Equal("P001", CurrentAuthHelper.CurrentUser.PosCode);

            using (var conn = DbCreator.GetOpenConn())
            {
                // Stopping the till makes the binding unusable again, so sign-in would ask for the
                // store once more.
                conn.Execute("update BF_POS set IsStop = 1");
            }
            Assert.Null(biz.GetSysInitInfo());
        }

        [Fact]
        public void SignInOffersTheServersVersionOnlyWhenItIsNewerThanTheTills()
        {
            using (var standIn = new StandInServer())
            {
                // VersionBiz asks the product 19 address (App.config's address/key/signkey)
                var crm = AuthParameters.ProductList.Single(p => p.ID == 19);
                // Points the product 19 entry at the StandInServer, with its key and sign key, so
                // the version request reaches it.
                crm.ApiAddress = standIn.Url;
                crm.KeyValue = "app";
                crm.SignConfigValue = standIn.Server.Data.SignKey;
                SysConfigEntity verModel;

                // LoginViewModel.CheckVersion; the seeded till is VersionNumber 1, the stand-in's data file holds 2
                var offered = new LoginBiz().GetNewVersion(out verModel);
                // The offered version is the server's, and verModel carries the till's current
                // version text.
                Assert.Equal(standIn.Server.Data.ClientVersion.Version, offered.Version);
                Assert.Equal("1.0.0", verModel.ConfigComment);

                // Equal version numbers give null, so only a strictly newer number is offered.
                standIn.Server.Data.ClientVersion.VersionNumber = 1;
                Assert.Null(new LoginBiz().GetNewVersion(out verModel));
            }
        }

        /// <summary>
        /// LoginHelper.OnlineLogin's calls and what LoginBiz.UserLoginBussiness keeps of them (both take the
        /// LoginViewModel, whose WPF fields Mono cannot load): the company by its name, the operator with its token, the
        /// session, an init row while no till is bound, the profile; returns the local company ID.
        /// </summary>
        private static string SignIn(string user, string password)
        {
            var jss = new JavaScriptSerializer();
            var login = jss.Deserialize<ReturnJsonEntity>(AuthBiz.Login("demo", user, password));
            // The token payload is nested JSON, so it is parsed twice, as in the online login.
            var token = jss.Deserialize<AuthTokenResponse>(jss.Deserialize<AuthToken>(AuthBiz.GetToken(login.Response.AuthCode, "demo")).Response.Response);
            var biz = new LoginBiz();
            // Looks up the local company ID by name, registering the company if it is new.
            string company = biz.GetCompanyId("demo");
            var op = new OperatorEntity
            {
                ID = token.Employee_Id.ToString(), CompanyID = company, CompanyName = "demo", FullName = user, LoginPass = AuthBiz.GetEncryptPassword("demo", user, password),
                AuthToken = token.Auth_Token, RefreshToken = token.Refresh_Token, AuthTime = token.TimeStamp,
                TokenExpires = token.TimeStamp.AddSeconds(token.Expires_In), ReExpiresTime = token.TimeStamp.AddSeconds(token.Re_Expires_In)
            };
            // The operator row is added on the employee's first sign-in and updated after that, so
            // each employee ID keeps one row.
            if (new OperatorDB().GetOperatorEntity(token.Employee_Id) == null)
            {
                new OperatorDB().AddOperator(op);
            }
            else
            {
                new OperatorDB().UpdateOperator(op);
            }
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { CompanyID = company, CompanyName = "demo", UserID = op.ID, UserName = user, AuthToken = op.AuthToken });
            // The init row is added only when none exists, so a till bound after a reset keeps its
            // single row.
            if (!biz.IsExitsSysInit())
            {
                new SysInitDB().AddSysInit(new SysInitEnity { ID = Cuid.NewCuid(), CompanyId = company, CompanyName = "demo", ModifiedTime = DateTime.Now });
            }
            biz.GetProfileId(company, op.AuthToken);
            return company;
        }

        [Fact]
        public void AStoreResetKeepsTheSignInSoTheNewStoreIsBoundAndEveryoneSignsInAgain()
        {
            using (new StandInServer())
            {
                // The new database is created after the server starts, so all state comes from
                // this test's sign-ins.
                DbCreator.connString = TestDb.Create();
                string company = SignIn("cashier", "654321");
                string token = CurrentAuthHelper.CurrentUser.AuthToken;

                // LoginViewModel.DoLoginReset: the tables rebuilt, a new init row, the stores downloaded (DoStoreSelect);
                // two stores, so the store window, whose StoreViewModel.GetStoreList keeps the cashier's own
                new SysDB().RebulidTables();
                // A fresh, unbound init row replaces the one the rebuild dropped.
                var init = new SysInitEnity { ID = Cuid.NewCuid(), CompanyId = company, CompanyName = "demo", ModifiedTime = DateTime.Now };
                new SysInitDB().AddSysInit(init);
                // Downloads the stores and tills; the progress callback is ignored.
                new SyncFactory(company, token).SyncData(new StorePosBiz(company, token, (index, pageCount) => { }), true);
                var storebiz = new StoreIDBiz(company, token);
                // StoreIDBiz asks the server for the signed-in cashier's own store.
                new SyncFactory().SyncData(storebiz, false);
                Assert.Equal(10UL, storebiz.StoreID);
                // StoreViewModel.DoSave binds it
                new LoginBiz().UpdateSysInit(new SysInitEnity { ID = init.ID, CompanyId = company, StoreId = "10", POSId = "30", ModifiedTime = DateTime.Now, InitStatus = 1 });

                // the next sign-ins: the admin and the cashier online, the cashier offline (LoginBiz.OfflineLoginBussiness)
                foreach (var user in new[] { new[] { "admin", "123456" }, new[] { "cashier", "654321" } })
                {
                    // Each later sign-in returns the same company ID and still sees the bound
                    // store, so the reset's binding holds.
                    Assert.Equal(company, SignIn(user[0], user[1]));
                    Assert.Equal("一号店", new LoginBiz().GetSysInitInfo().StoreName);
                }
                // IsHasData reports stored data for company "demo".
                Assert.True(new LoginBiz().IsHasData("demo"));
                // The offline lookup by company, user and encrypted password finds the cashier's
                // row, 1002.
                Assert.Equal("1002", new OperatorDB().GetOperatorEntity("demo", "cashier", AuthBiz.GetEncryptPassword("demo", "cashier", "654321")).ID);
            }
        }
    }
}
