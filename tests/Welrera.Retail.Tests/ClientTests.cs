using System;
using System.Linq;
using System.Reflection;
using Dapper;
using Welrera.Retail.Client.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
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
            DbCreator.connString = TestDb.Create();
        }

        [Fact]
        public void OpeningAShiftTakesTheCashboxFloatClosesAnotherCashiersShiftAndKeepsOwnOpenShift()
        {
            // offline: closing the other cashier's shift then reports nothing to the server
            AuthParameters.WebAddress = "http://127.0.0.1:9/api/";
            typeof(ClientUtils).GetField("LastCheckDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { CompanyID = "C1", UserID = "E2", UserName = "cashier", StoreID = "10", PosID = "30" });
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Execute("insert into BF_CashboxInMoney (ID, GlobalMoney, WorkID) values (1, 12.345, 'W0')");
                conn.Execute("insert into BF_WorkShifts (ID, CompanyID, ETypeID, WorkStatus, StartTime, UploadStatus, IniCash) values ('W1', 'C1', 'E1', 0, @t, 0, 0)",
                    new { t = DateTime.Now.AddHours(-1) });
            }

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
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { CompanyID = "C1" });
            var biz = new LoginBiz();
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Execute("insert into BF_Store (ID, CompanyID, StoreName, StoreCode, IsStop, IsDeleted) values ('10', 'C1', '一号店', 'S001', 0, 0)");
                conn.Execute("insert into BF_POS (ID, CompanyID, StoreID, POSCode, POSName, IsStop, IsDeleted) values ('30', 'C1', '10', 'P001', '一号收银台', 0, 0)");
                conn.Execute("insert into BF_SysInit (ID, CompanyId, ModifiedTime, InitStatus) values ('S1', 'C1', @t, 0)", new { t = DateTime.Now });
            }
            Assert.Null(biz.GetSysInitInfo());

            biz.UpdateSysInit(new SysInitEnity { ID = "S1", CompanyId = "C1", StoreId = "10", POSId = "30", ModifiedTime = DateTime.Now, InitStatus = 1 });
            Assert.Equal(1, biz.GetSysInitInfo().InitStatus);
            Assert.Equal("一号店", CurrentAuthHelper.CurrentUser.StoreName);
            Assert.Equal("P001", CurrentAuthHelper.CurrentUser.PosCode);

            using (var conn = DbCreator.GetOpenConn())
            {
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
                crm.ApiAddress = standIn.Url;
                crm.KeyValue = "app";
                crm.SignConfigValue = standIn.Server.Data.SignKey;
                SysConfigEntity verModel;

                // LoginViewModel.CheckVersion; the seeded till is VersionNumber 1, the stand-in's data file holds 2
                var offered = new LoginBiz().GetNewVersion(out verModel);
                Assert.Equal(standIn.Server.Data.ClientVersion.Version, offered.Version);
                Assert.Equal("1.0.0", verModel.ConfigComment);

                standIn.Server.Data.ClientVersion.VersionNumber = 1;
                Assert.Null(new LoginBiz().GetNewVersion(out verModel));
            }
        }

        [Fact]
        public void SigningInToAnotherStoreThanTheBoundOneCallsForAReset()
        {
            using (var standIn = new StandInServer())
            {
                const string company = StandInServer.Company;
                using (var conn = DbCreator.GetOpenConn())
                {
                    conn.Execute("insert into BF_Store (ID, CompanyID, StoreName, StoreCode, IsStop, IsDeleted) values ('20', @company, '二号店', 'S002', 0, 0)", new { company });
                    conn.Execute("insert into BF_POS (ID, CompanyID, StoreID, POSCode, POSName, IsStop, IsDeleted) values ('40', @company, '20', 'P002', '二号收银台', 0, 0)", new { company });
                }
                new LoginBiz().UpdateSysInit(new SysInitEnity { ID = "1", CompanyId = company, StoreId = "20", POSId = "40", ModifiedTime = DateTime.Now, InitStatus = 1 });

                // LoginViewModel.DoAfterLoginSuccess (its view model holds WPF controls): the cashier's store from the
                // server against the till's bound store; they differ, so the status is NeedReset
                var storebiz = new StoreIDBiz(company, standIn.Token);
                new SyncFactory(company, standIn.Token).SyncData(storebiz, false);
                var sysInit = new LoginBiz().GetSysInitInfo();

                Assert.Equal(10UL, storebiz.StoreID);
                Assert.Equal("20", sysInit.StoreId);
            }
        }
    }
}
