/*
 * Exercises the settings plug-in's data paths against a fresh SQLite database for each test. Most
 * tests call SignIn first, which points DbCreator at a new database from TestDb.Create. It then
 * marks Cuid as initialised, sets the login user for company C1 and loads the system config, in
 * that order. Each test then calls the DB and manager classes directly and checks the resulting
 * rows with Dapper queries on a new connection. The employee download test skips SignIn and
 * instead runs a sync against a local server object, comparing the table with that server's data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dapper;
using Newtonsoft.Json;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.DataImp;
using Welrera.Retail.SysPlugin.DB;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The settings plug-in's jobs through the classes its view models call (the view models themselves show WPF
    /// tips, which Mono cannot load).
    /// </summary>
    public class SysPluginTests
    {
        /// <summary>
        /// Company ID shared by the signed-in user and every row the tests insert; HasErrorData is
        /// also checked against another ID to show it filters by company.
        /// </summary>
        private const string Company = "C1";

        private static void SignIn()
        {
            // Each call makes its own temporary file, so rows written by one test do not reach
            // another even though connString is static.
            DbCreator.connString = TestDb.Create();
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { UserID = "1001", CompanyID = Company });
            // Called after the connection string and login user are set, so it runs against this
            // test's database.
            SysConfigManager.InitSysConfig();
        }

        [Fact]
        public void ScaleSettingIsSavedOnceAndReadBackByTheBillPlugin()
        {
            SignIn();
            // as SteelYardViewModel.DoSaveSteelConfig saves it, twice
            foreach (var com in new[] { "COM3", "COM4" })
            {
                // Two saves with different ports: COM3 first, then COM4.
                var config = new SteelConfig { Brand = 100, ComName = com, BraudRate = 4800, DataByte = 8, StopByte = 2, CheckByte = 2, ResTime = 3, AutoCloseTime = 9, IsFast = false, IsPopWeight = true, UseSteel = true };
                SysConfigManager.InsertOrUpdate(new List<SysConfigEntity>
                {
                    new SysConfigEntity { ID = Cuid.NewCuid(), CompanyId = Company, ConfigComment = "计价秤配置", ConfigName = "steelconfig", ConfigValue = JsonConvert.SerializeObject(config), ModifiedTime = DateTime.Now }
                });
            }

            // the bill plug-in's CreateSteelYard reads it from the cache
            SteelConfig read = SysConfigManager.steelConfig;
            // Expecting COM4 shows that the value read back comes from the second save, not the
            // first.
            Assert.Equal(new object[] { 100, "COM4", 4800, 2, 2, 9, true, false, true }, new object[] { read.Brand, read.ComName, read.BraudRate, read.StopByte, read.CheckByte, read.AutoCloseTime, read.IsPopWeight, read.IsFast, read.UseSteel });
            using (var conn = DbCreator.GetOpenConn())
            {
                // Each save passed a new Cuid ID, yet exactly one steelconfig row remains, so
                // InsertOrUpdate replaced the existing row rather than adding one per ID.
                Assert.Equal(1, conn.ExecuteScalar<int>("select count(*) from BF_SysConfig where ConfigName='steelconfig'"));
            }
        }

        [Fact]
        public void ChangedShortcutIsStoredAndResetRestoresTheDefaults()
        {
            SignIn();
            var db = new ShortcutDB();

            // KeyboardViewModel.UpdateShortcutKey → KeyboardManager.UpdateShortcutKey (its KeyAction list holds WPF views)
            Assert.True(db.UpdateKey("挂单", "F9", "F9"));
            // An unknown function name returns false instead of adding a row.
            Assert.False(db.UpdateKey("没有的功能", "F8", "F8"));
            ShortcutEntity hold = db.GetAllShortcutEntity().Single(s => s.FunctionName == "挂单");
            // Both the binding and its displayed text take the values passed to UpdateKey.
            Assert.Equal(new[] { "F9", "F9" }, new[] { hold.KeyBoard, hold.KeyTxt });

            // KeyboardViewModel's ResetCommand → KeyboardManager.ResetToDefaultKey
            Assert.True(db.ResetToDefaultKey());
            var all = db.GetAllShortcutEntity();
            // After the reset, every KeyBoard is empty while KeyTxt goes back to a default label,
            // such as Ctrl+S for 挂单.
            Assert.All(all, s => Assert.Equal("", s.KeyBoard));
            Assert.Equal(new[] { "Ctrl+S", "空格" }, new[] { "挂单", "结算" }.Select(f => all.Single(s => s.FunctionName == f).KeyTxt));
        }

        [Fact]
        public void RebuildEmptiesTheDataTablesAndKeepsConfigAndShortcuts()
        {
            SignIn();
            int shortcuts;
            using (var conn = DbCreator.GetOpenConn())
            {
                // Only the columns needed for a row to exist, so the test can see the rebuild
                // empty this table.
                conn.Execute("insert into BF_Orders (ID, CompanyID, OrderType) values ('1', @Company, 12)", new { Company });
                conn.Execute("insert into BF_SysConfig (ID, CompanyId, ConfigName, ConfigValue) values ('s1', @Company, 'TouchMode', '1')", new { Company });
                // Counted before the rebuild so it can be compared with the count afterwards.
                shortcuts = conn.ExecuteScalar<int>("select count(*) from BF_Shortcut");
            }

            // ClearCacheViewNew's rebuild: SysBiz.ClearAll
            new SysDB().RebulidTables();

            using (var conn = DbCreator.GetOpenConn())
            {
                Assert.Equal(0, conn.ExecuteScalar<int>("select count(*) from BF_Orders"));
                Assert.Equal("1", conn.ExecuteScalar<string>("select ConfigValue from BF_SysConfig where ConfigName='TouchMode'"));
                Assert.Equal(shortcuts, conn.ExecuteScalar<int>("select count(*) from BF_Shortcut"));
                // An insert that succeeds after the rebuild shows BF_Orders still accepts these
                // columns.
                conn.Execute("insert into BF_Orders (ID, CompanyID, OrderType) values ('2', @Company, 12)", new { Company });
            }
        }

        [Fact]
        public void ManualDownloadOfEmployeesFillsTheLocalTable()
        {
            // The server object supplies the company and token; the using block disposes it once
            // the check is done.
            using (var standIn = new StandInServer())
            {
                string company = StandInServer.Company;
                // SyncSettingViewModel.OperatorUpdate → CommonIncrementSync
                var result = new SyncFactory(company, standIn.Token).SyncData(new EmployeeBiz(company, standIn.Token, null), true);

                // ResMessage is the failure text, so a failed sync reports its reason.
                Assert.True(result.IsSuccessed, result.ResMessage);
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Counts only this company's rows, which must match the number of employees
                    // the server holds.
                    Assert.Equal(standIn.Server.Data.Employees.Count, conn.ExecuteScalar<int>("select count(*) from BF_Employee where CompanyID=@company", new { company }));
                }
            }
        }

        [Fact]
        public void ErrorDataIsFoundAndLinesAreRepairedFromTheirSku()
        {
            SignIn();
            using (var conn = DbCreator.GetOpenConn())
            {
                // SKU 51 of product 11 has Prop1 7. Line d1 points at it with Prop1 -1, while d2
                // points at SKU 99, which has no row.
                conn.Execute("insert into BF_PtypeSku (ID, CompanyID, PTypeID, Prop1) values ('51', @Company, '11', '7')", new { Company });
                conn.Execute(@"insert into BF_OrderDetail (ID, CompanyID, OrderID, PTypeID, SkuID, Prop1) values
                    ('d1', @Company, '1', '11', '51', '-1'), ('d2', @Company, '1', '12', '99', '-1')", new { Company });
            }
            Assert.True(new SysDB().HasErrorData(Company));
            // The same rows count as error data for C1 but not for another company.
            Assert.False(new SysDB().HasErrorData("other"));

            // DataFixViewModel.PTypeIncrementUpdate
            var messages = new List<string>();
            // messages.Add is the callback, so the test can see what OrderFix reports.
            new OrderFix(Company, messages.Add).Invoke();

            using (var conn = DbCreator.GetOpenConn())
            {
                Assert.Equal("7", conn.ExecuteScalar<string>("select Prop1 from BF_OrderDetail where ID='d1'"));
                // d2 keeps -1 because there is no SKU row to copy from.
                Assert.Equal("-1", conn.ExecuteScalar<string>("select Prop1 from BF_OrderDetail where ID='d2'"));
            }
            Assert.Contains("处理完成", messages);
            // Error data is still reported after the fix, with d2 left at -1.
            Assert.True(new SysDB().HasErrorData(Company));
        }
    }
}
