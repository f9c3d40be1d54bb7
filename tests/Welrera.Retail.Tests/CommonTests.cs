/*
 * Exercises Welrera.Retail.Common against a fresh SQLite database for every test. xUnit builds a
 * new instance per test, so the constructor runs each time. It points DbCreator at a new database
 * from TestDb.Create and signs in a fixed user: company c1, user 7, store s1, till p1. Each test
 * then seeds rows with Dapper, calls the helpers or DAL classes, and checks what they return or
 * what ends up in the tables. The store test also listens on the MvvmLight default messenger. The
 * print test parses BillPrint's JSON back into dictionaries with JavaScriptSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Dapper;
using GalaSoft.MvvmLight.Messaging;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// Welrera.Retail.Common: the crypto behind login and sign, the local DALs against the real schema, and the printer JSON.
    /// </summary>
    public class CommonTests
    {
        /// <summary>
        /// Used for the signed-in user and for every seeded row, so the DALs' company filters match
        /// the inserted data.
        /// </summary>
        private const string CompanyId = "c1";
        /// <summary>
        /// Passed to the store queries; the forbid row for store 5 uses Etypeid 7 to match it, and
        /// the one for store 2 uses 8 so it does not.
        /// </summary>
        private const string UserId = "7";

        public CommonTests()
        {
            // DbCreator.connString is static, so each test rebinds it to its own fresh database
            // before any DAL opens a connection.
            DbCreator.connString = TestDb.Create();
            // s1 is the login store, and the store test seeds it as stopped so that
            // CheckStoreStatus, run under this login, raises its message.
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { CompanyID = CompanyId, UserID = UserId, StoreID = "s1", PosID = "p1" });
        }

        [Fact]
        public void CryptoHelpersGiveKnownDigestsRoundTripsAndStableLoginSigns()
        {
            // MD5 and SHA-256 of "abc" come back as lowercase hex from TextOperateHelper.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", TextOperateHelper.MD5Encrypt("abc"));
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", TextOperateHelper.SHA256Encrypt("abc"));
            // EncryptUtils gives the same MD5 digest in uppercase, so any comparison across the
            // two helpers must ignore case.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", EncryptUtils.MD5EncryptionExec("abc"));

            // The AES helpers take a text key; JSON with non-ASCII text must survive the round
            // trip, and a second key must give a different ciphertext.
            string aes = TextOperateHelper.AESEncrypt("{\"pwd\":\"密码\"}", "k1");
            Assert.Equal("{\"pwd\":\"密码\"}", TextOperateHelper.AESDecrypt(aes, "k1"));
            Assert.NotEqual(aes, TextOperateHelper.AESEncrypt("{\"pwd\":\"密码\"}", "k2"));
            // EncryptString takes no key argument; only the round trip is checked, never the
            // ciphertext itself.
            Assert.Equal("门店密码", EncryptUtils.DecryptString(EncryptUtils.EncryptString("门店密码")));

            // The stored login sign has no time in it: the same login gives the same sign, another password another.
            string sign = AuthUtils.GetEncryptPassword("公司", "user", "pwd");
            Assert.Equal(sign, AuthUtils.GetEncryptPassword("公司", "user", "pwd"));
            Assert.NotEqual(sign, AuthUtils.GetEncryptPassword("公司", "user", "pwd2"));
            // 64 lowercase hex characters, the length of a SHA-256 digest in hex.
            Assert.Matches("^[0-9a-f]{64}$", sign);
        }

        [Fact]
        public void SysConfigInsertsOnceThenUpdatesAndDrivesCumulation()
        {
            // With the defaults InitSysConfig writes, cumulation is on.
            SysConfigManager.InitSysConfig();
            Assert.True(SysConfigManager.IsCumulation());

            // The row is stored as text, and "0" turns cumulation off.
            SysConfigManager.InsertOrUpdate(new List<SysConfigEntity> { Config("IsCumulation", "0") });
            Assert.False(SysConfigManager.IsCumulation());

            // A second row with the same name updates the first one.
            SysConfigManager.InsertOrUpdate(new List<SysConfigEntity> { Config("IsCumulation", "1") });
            Assert.True(SysConfigManager.IsCumulation());
            using (var conn = DbCreator.GetOpenConn())
            {
                // Config gave the second row a fresh ID, yet there is still one IsCumulation row:
                // the match is on the name, not the ID.
                Assert.Equal(1, conn.ExecuteScalar<int>("select count(*) from BF_SysConfig where ConfigName='IsCumulation'"));
            }
            Assert.Equal("1", SysConfigManager.GetSysConfigByName("IsCumulation").ConfigValue);
        }

        [Fact]
        public void StoresSkipStoppedDeletedAndForbiddenAndStopSendsExitMessage()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // s1 is stopped but has a password, 2 is open, 3 is stopped, 4 is deleted, 5 is
                // open but forbidden to user 7, and 6 belongs to another company. The forbid rows
                // pair Xtype 2 with store IDs.
                conn.Execute(@"insert into BF_Store (ID,CompanyID,StoreName,StoreCode,IsStop,IsDeleted,StorePass) values
                    ('s1',@c,'总店','01',1,0,'pw'),('2',@c,'分店','02',0,0,null),('3',@c,'停用','03',1,0,null),
                    ('4',@c,'删除','04',0,1,null),('5',@c,'禁用','05',0,0,null),('6','other','别家','06',0,0,null);
                    insert into BF_BaseInfo_forbid (CompanyId,Etypeid,Xtype,Xtypeid) values (@c,7,2,5),(@c,8,2,2);", new { c = CompanyId });
            }
            var dal = new StoreDal();
            // Stopped (s1, 3), deleted (4) and other-company (6) rows drop out, but the forbid
            // table is ignored, leaving 2 and 5; the IDs are sorted because the query's order is
            // not asserted.
            Assert.Equal(new[] { "2", "5" }, dal.GetStores(CompanyId, UserId).Select(s => s.ID).OrderBy(s => s));
            // The limited list also applies user 7's forbid row, which removes 5; the row for user
            // 8 leaves 2 in place.
            Assert.Equal(new[] { "2" }, dal.GetStoresLimit(CompanyId, UserId).Select(s => s.ID));
            // A lookup by ID ignores IsStop, so the stopped s1's password can still be read.
            Assert.Equal("pw", dal.GetStoreEntity("s1", CompanyId).StorePass);

            var received = new List<MainMessage>();
            // A private recipient object lets Unregister remove just this handler from the
            // process-wide Messenger.Default.
            var recipient = new object();
            Messenger.Default.Register<MainMessage>(recipient, m => received.Add(m));
            try
            {
                dal.CheckStoreStatus();
            }
            finally
            {
                // Unregistering in finally keeps the handler out of later tests that share the
                // default messenger, even when CheckStoreStatus throws.
                Messenger.Default.Unregister(recipient);
            }
            // Exactly one message comes through, for the stopped login store s1.
            var message = Assert.Single(received);
            Assert.Equal(MessageType.NotifyMessageToPlugin, message.Type);
            // The plug-in notice travels in the message's Sender, cast to PluginMessage.
            Assert.Equal("stopStore", ((PluginMessage)message.Sender).Message);
        }

        [Fact]
        public void PaymentsFilterByNameAndHideStoppedHiddenForbiddenAndStoredValue()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // 10 and 11 are plain visible payments; 12 is stopped, 13 has IsShow 0, 14 is the
                // member stored value, 15 is forbidden to user 7 through Xtype 3, and 16 has
                // CurrencyId '1'.
                conn.Execute(@"insert into BF_PaymentType (ID,CompanyID,FullName,Name,UserCode,Deleted,IsStop,IsShow,CurrencyId,RowIndex) values
                    ('10',@c,'现金','xj','001',0,0,1,'0',2),('11',@c,'微信支付','wx','002',0,0,1,'0',1),
                    ('12',@c,'停用卡','ty','003',0,1,1,'0',3),('13',@c,'隐藏','yc','004',0,0,0,'0',4),
                    ('14',@c,'会员储值','hy','005',0,0,1,'0',5),('15',@c,'禁用','jy','006',0,0,1,'0',6),
                    ('16',@c,'美元','my','007',0,0,1,'1',7);
                    insert into BF_BaseInfo_forbid (CompanyId,Etypeid,Xtype,Xtypeid) values (@c,7,3,15);", new { c = CompanyId });
            }
            var dal = new PaymentDAL(CompanyId);
            // With an empty filter, 11 comes before 10, following RowIndex 1 then 2 rather than
            // the IDs.
            Assert.Equal(new[] { "微信支付", "现金" }, dal.GetPayments("").Select(p => p.FullName));
            // The filter matches the short Name "xj".
            Assert.Equal(new[] { "现金" }, dal.GetPayments("xj").Select(p => p.FullName));
            // The lookup is by the short Name, here "wx".
            Assert.Equal("11", dal.GetPaymentByName("wx").ID);
            // Asking for 禁用, the full name of the forbidden row 15, gives null rather than an
            // exception.
            Assert.Null(dal.GetPaymentByName("禁用"));
        }

        [Fact]
        public void ShortcutKeyUpdatesByFunctionAndResetRestoresDefaults()
        {
            // The fresh database already holds shortcut rows, so the list is not empty before the
            // test writes anything.
            var db = new ShortcutDB();
            var before = db.GetAllShortcutEntity();
            Assert.NotEmpty(before);
            var first = before.First();

            // The arguments are the function name, the key as stored and the text shown; true
            // means a row was changed.
            Assert.True(db.UpdateKey(first.FunctionName, "Control+F9", "Ctrl+F9"));
            Assert.False(db.UpdateKey("没有这个功能", "F9", "F9"));
            // An empty key is refused and leaves Control+F9 in place, as the reads below show.
            Assert.False(db.UpdateKey(first.FunctionName, "", "F9"));
            var changed = db.GetAllShortcutEntity().Single(s => s.ID == first.ID);
            Assert.Equal("Control+F9", changed.KeyBoard);
            Assert.Equal("Ctrl+F9", changed.KeyTxt);

            // Reset clears every KeyBoard and rebuilds KeyTxt from DefaultKey: Space shows as 空格
            // and F1 as F1.
            Assert.True(db.ResetToDefaultKey());
            var reset = db.GetAllShortcutEntity();
            Assert.All(reset, s => Assert.True(string.IsNullOrEmpty(s.KeyBoard)));
            foreach (var s in reset.Where(s => s.DefaultKey == "Space"))
                Assert.Equal("空格", s.KeyTxt);
            foreach (var s in reset.Where(s => s.DefaultKey == "F1"))
                Assert.Equal("F1", s.KeyTxt);
        }

        [Fact]
        public void SaleWithTwoLinesGivesPrinterJson()
        {
            // One plain line and one gift line; the second property title is empty, so only 颜色
            // should name a column.
            var model = new PrintJsonModel
            {
                LocalNumber = "LS-001",
                MakeInvoiceTime = new DateTime(2024, 5, 6, 7, 8, 9),
                StoreName = "总店",
                SettleTotal = 25m,
                ChangeMoney = 5m,
                Discount = 0.9m,
                pTypePropList = new List<PTypePropEntity> { new PTypePropEntity { Title = "颜色" }, new PTypePropEntity { Title = "" } },
                LstOrderPayments = new List<OrderPaymentsEntity> { new OrderPaymentsEntity { FullName = "现金", Total = 30.12345m } },
                PrintDataModels = new List<GoodsDataModel>
                {
                    new GoodsDataModel { GoodsName = "苹果", GoodsCode = "A1", GoodsNum = 2, GoodsPrice = 10, JPrice = 10, SubTotal = 20, Prop1Name = "红" },
                    new GoodsDataModel { GoodsName = "赠品", GoodsCode = "B2", GoodsNum = 1, IsGift = true },
                }
            };
            // BillPrint's type initializer loads the Windows printer libraries; under Mono Welrera.Retail.Common.dll.config
            // maps that loading to harmless calls, and building the JSON uses neither library.
            var print = new BillPrint();
            // GetDataJson returns text; JavaScriptSerializer turns objects into dictionaries and
            // arrays into enumerables, which the casts below walk.
            var json = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(print.GetDataJson("零售单", model));

            Assert.Equal("零售单", json["reportName"]);
            // masterFields is a list of {spell, field} pairs; keying them by spell gives lookup by
            // the short field codes.
            var master = ((System.Collections.IEnumerable)json["masterFields"]).Cast<Dictionary<string, object>>().ToDictionary(f => (string)f["spell"], f => (string)f["field"]);
            Assert.Equal("LS-001", master["bh"]);
            // The invoice time is written as yyyy-MM-dd HH:mm:ss.
            Assert.Equal("2024-05-06 07:08:09", master["kprq"]);
            // ssje is 30: SettleTotal 25 plus ChangeMoney 5.
            Assert.Equal("30", master["ssje"]);
            Assert.Equal("现金", master["zh1mc"]);
            // The payment total 30.12345 is written to four decimal places as 30.1235, so the last
            // 5 rounds up.
            Assert.Equal("30.1235", master["zh1je"]);

            var details = ((System.Collections.IEnumerable)json["detailFields"]).Cast<Dictionary<string, object>>().ToList();
            Assert.Equal("颜色", details.Single(d => (string)d["spell"] == "prop1name")["name"]);
            var data = (Dictionary<string, object>)json["detailData"];
            Assert.Equal(2, data["itemCount"]);
            var items = ((System.Collections.IEnumerable)data["itemList"]).Cast<Dictionary<string, object>>().ToList();
            Assert.Equal(new[] { "苹果", "赠品" }, items.Select(i => (string)i["goodsname"]));
            Assert.Equal("红", items[0]["prop1name"]);
            // isgiveway is empty for an ordinary line and 送 for a gift.
            Assert.Equal("", items[0]["isgiveway"]);
            Assert.Equal("送", items[1]["isgiveway"]);
        }

        private static SysConfigEntity Config(string name, string value)
        {
            // Each row gets a fresh hyphen-free GUID ID, so any update of an existing setting has
            // to match on ConfigName.
            return new SysConfigEntity { ID = Guid.NewGuid().ToString("N"), CompanyId = CompanyId, ConfigName = name, ConfigValue = value, ModifiedTime = DateTime.Now };
        }
    }
}
