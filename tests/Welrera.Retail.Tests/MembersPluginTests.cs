using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralServerStub;
using Dapper;
using Newtonsoft.Json.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.MembersPlugin.DB;
using CustomerBiz = Welrera.Retail.MembersPlugin.Model.CustomerBiz;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The members plug-in's jobs (add and find a member, stored-value and times-card recharge) through its DB and model
    /// classes and the service-core calls its view models make (the view models hold WPF controls, which Mono lacks),
    /// against the schema's database and the central-server stand-in.
    /// </summary>
    public class MembersPluginTests : IDisposable
    {
        private readonly CentralServer central;
        private readonly string token;

        public MembersPluginTests()
        {
            int port = TestDb.FreePort();
            string api = "http://127.0.0.1:" + port + "/api/";
            central = new CentralServer(port, Path.Combine(Path.GetDirectoryName(typeof(TestDb).Assembly.Location), "centraldata.json"));
            central.Start();
            string code = (string)Post(api + "login", new NameValueCollection { { "Companyname", "demo" }, { "User", "admin" }, { "Password", "123456" } })["AuthCode"];
            token = (string)JObject.Parse((string)Post(api + "token", new NameValueCollection { { "GrantType", "auth_token" }, { "authcode", code } })["Response"])["Auth_Token"];
            DbCreator.connString = TestDb.Create();
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            AuthParameters.WebAddress = api;
            AuthParameters.AppKey = "app";
            AuthParameters.SignKey = central.Data.SignKey;
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { UserID = "1001", UserName = "admin", CompanyID = "C1", AuthToken = token, StoreID = "10", PosID = "30", WorkId = "88", ProfileID = "100" });
            // the connectivity probe and the uploaders' operator list are cached per process
            typeof(ClientUtils).GetField("LastCheckDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(SyncAuthHelper).GetField("employeeList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Execute("insert into BF_SysInit (ID, CompanyId) values ('1', 'C1')");
                conn.Execute("insert into BF_Operator (ID, CompanyID, AuthToken, RefreshToken, AuthTime, TokenExpires, ReExpiresTime) values ('1001', 'C1', @token, 'r', @now, @later, @later)",
                    new { token, now = DateTime.Now, later = DateTime.Now.AddDays(7) });
            }
        }

        public void Dispose()
        {
            central.Stop();
        }

        private static JToken Post(string url, NameValueCollection form)
        {
            using (var web = new WebClient())
            {
                return JObject.Parse(Encoding.UTF8.GetString(web.UploadValues(url, form)))["Response"];
            }
        }

        /// <summary>
        /// A new member as CustomerBiz.AddCustomerBiz builds it from the add form, saved through CustomerDB.Add.
        /// </summary>
        private static CustomerEntity AddMember(string name, string phone, string card)
        {
            var entity = new CustomerEntity
            {
                ID = Cuid.NewCuid(), CustomerName = name, CardNumber = card, CardTypeID = "701", CompanyID = "C1", Number = string.Empty,
                Discount = 1.00M, HandOutDate = DateTime.Now.Date, ValidDate = DateTime.Now.AddDays(365), CardStatus = 0,
                ModifiedTime = DateTime.Now, NeedUpload = true, CreatorID = "1001", PlatformType = -1, PhoneNumber = phone, StoreIds = new List<ulong>()
            };
            Assert.True(new CustomerDB().Add(entity));
            return entity;
        }

        private static decimal Local(string sql, object args = null)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                return conn.ExecuteScalar<decimal>(sql, args);
            }
        }

        [Fact]
        public void AddedMemberIsUploadedFoundByPhoneAndCardAndADuplicateIsRefused()
        {
            CustomerEntity added = AddMember("李四", "13912345678", "V1001");

            Customer onServer = central.Data.Members.Single(m => m.PhoneNumber == "13912345678");
            var found = new CustomerBiz().GetEntities("13912345678", VipSeachTypeEnum.Phone);
            Assert.Equal(added.ID, found.Single().ID);
            Assert.Equal(onServer.VipMemberCardID.ToString(), found.Single().CustomerID);
            Assert.False(found.Single().NeedUpload);
            Assert.Equal(added.ID, new CustomerBiz().GetEntities("V1001", VipSeachTypeEnum.VipCardNo).Single().ID);

            // ValidModel's checks: the same card (and phone) again is refused, the member itself being edited is not.
            var db = new CustomerDB();
            Assert.True(db.IsExist("V1001", "C1", ""));
            Assert.True(db.IsExistUser("V1001", "13912345678", "C1", ""));
            Assert.False(db.IsExist("V1001", "C1", added.ID));
            Assert.False(db.IsExistUser("V1001", "13912345678", "C1", added.ID));
        }

        /// <summary>
        /// MembershipRechargeManagerViewModel.ReChargeToERP for a member: the central booking, then on success the local
        /// recharge row (SaveReceipt) and the local balance (UpdateCustomerBalance), as SettlementCommand runs them.
        /// </summary>
        private bool Recharge(CustomerEntity member, decimal amount, decimal gift)
        {
            var biz = new CustomerRechargeBiz("C1", token);
            biz.request = new VipMemberRechargeRequest
            {
                Body = new List<VipMemberRechargeRequestEntity>
                {
                    new VipMemberRechargeRequestEntity
                    {
                        Atypeid = 501, Balance = amount, Opname = "admin", PostId = 30, StoreId = 10, VipMemberId = Convert.ToUInt64(member.VipMemberId),
                        Date = DateTime.Now, EtypeId = 1001, VipCardId = Convert.ToUInt64(member.CustomerID), WorkShiftId = 88, FavorableBalance = gift
                    }
                }
            };
            bool ok = new SyncFactory().SyncData(biz, true).IsSuccessed;
            if (ok)
            {
                biz.AddRechargeOrder(new RechargePaymentEntity { ID = Cuid.NewCuid(), CompanyID = "C1", CreatDate = DateTime.Now, PaymentTypeID = "501", RechargeSerialNumber = "LS-1", RechargeType = 12, Total = amount, WorkID = "88" });
                Assert.True(new CustomerEditBiz("C1", "1001").UpdateCustomerBalance(member.CustomerID, amount + gift));
            }
            return ok;
        }

        [Fact]
        public void StoredValueRechargeRaisesBothBalancesAndAFailedBookingChangesNothingLocally()
        {
            CustomerEntity member = AddMember("王五", "13912340000", "V1002");
            member = new CustomerBiz().GetEntities("V1002", VipSeachTypeEnum.VipCardNo).Single();

            Assert.True(Recharge(member, 100, 20));

            Assert.Equal(120m, Local("select Balance from BF_Customer where ID=@ID", new { member.ID }));
            Assert.Equal(120m, central.Data.Members.Single(m => m.PhoneNumber == "13912340000").Balance);
            Assert.Equal(100m, central.Recharges.Single().Balance);
            Assert.Equal(100m, Local("select sum(Total) from BF_RechargePayment where WorkID='88'"));

            // A member the server does not know: the booking fails and neither the balance nor a recharge row is written.
            member.VipMemberId = "1";
            Assert.False(Recharge(member, 50, 0));
            Assert.Equal(120m, Local("select Balance from BF_Customer where ID=@ID", new { member.ID }));
            Assert.Equal(100m, Local("select sum(Total) from BF_RechargePayment where WorkID='88'"));
        }

        /// <summary>
        /// MembershipTimeRechargeViewModel.ReChargeToERP's booking of a times-card recharge, as the view model builds it.
        /// </summary>
        private bool TimeRecharge(CustomerEntity member, int number, decimal amount)
        {
            var cbiz = new CustomerTimeRechargeBiz("C1", token);
            cbiz.request = new VipMemberRechargeNumberRequest
            {
                AtypeId = 501, OpName = "admin", Ptypeid = 2001, RechargeComment = "会员次卡充值", RechargeNumber = number, RechargeTotal = amount,
                Skuid = 3001, StoreId = 10, Unit = 1, VipMemberId = Convert.ToUInt64(member.VipMemberId), VipCardExtId = Convert.ToUInt64(member.CustomerID), WorkShiftId = 88
            };
            return new SyncFactory().SyncData(cbiz, true).IsSuccessed;
        }

        [Fact]
        public void TimesCardRechargeAddsToTheRemainingUsesReadBackForTheCard()
        {
            AddMember("赵六", "13912341111", "V1003");
            CustomerEntity member = new CustomerBiz().GetEntities("V1003", VipSeachTypeEnum.VipCardNo).Single();

            Assert.True(TimeRecharge(member, 5, 50));
            Assert.True(TimeRecharge(member, 3, 30));

            // ReadRemainderTime at the screen's open: product, SKU and unit still 0, so every line of the card.
            var biz = new GetTimeRechargePtypeBiz("C1", token);
            biz.request = new GetVipMemberNumbersRequest { VipCardId = Convert.ToUInt64(member.CustomerID) };
            new SyncFactory().SyncData(biz, true);
            VipNumbersInfo line = biz.respone.VipNumInfo.Single();
            Assert.Equal(8, line.NowNumbers);
            Assert.Equal(80m, line.NowTotal);
            Assert.True(line.PTypeId == 2001 && line.SkuId == 3001 && line.Unit == 1);

            // A member the server does not know: the booking fails.
            member.VipMemberId = "1";
            Assert.False(TimeRecharge(member, 2, 20));
        }

        /// <summary>
        /// The edit form's 保存 (UserAddViewModel.DoSave → CustomerBiz.EditCustomerBiz) online, then the list's reload.
        /// </summary>
        [Fact]
        public void MemberEditedOnlineIsFoundAgain()
        {
            AddMember("钱七", "13912342222", "V1004");
            CustomerEntity member = new CustomerBiz().GetEntities("V1004", VipSeachTypeEnum.VipCardNo).Single();
            member.CustomerName = "钱八";

            Assert.True(new CustomerBiz().EditCustomerBiz(member));

            Assert.Equal("钱八", central.Data.Members.Single(m => m.PhoneNumber == "13912342222").CustomerName);
            Assert.Equal("钱八", new CustomerBiz().GetEntities("13912342222", VipSeachTypeEnum.Phone).Single().CustomerName);
        }

        /// <summary>
        /// The edit form (UserAddViewModel with a member) after the first download of stores, card types and members:
        /// the card list it offers, the member's platform (本地, which saving an edit reads) and InitVipStores's lookup
        /// of the member's stores.
        /// </summary>
        [Fact]
        public void EditFormGetsTheDownloadedMembersCardTypePlatformAndStores()
        {
            foreach (var biz in new IBaseSyncBiz[] { new StorePosBiz("C1", token, null), new Welrera.Retail.Services.Core.Biz.CardTypeBiz("C1", token, null), new Welrera.Retail.Services.Core.Biz.CustomerBiz("C1", token, null) })
            {
                Assert.True(new SyncFactory().SyncData(biz, true).IsSuccessed);
            }

            Assert.Equal("701", new CardTypeDB().GetCardTypeEntities("C1").Single().CardTypeID);
            CustomerEntity member = new CustomerBiz().GetEntities("13900000001", VipSeachTypeEnum.Phone).Single();
            Assert.Equal(-1, member.PlatformType);
            VipCardStoreEntity store = new CustomerDB().GetVipStoreList("C1", member.ID, "1001").Single();
            Assert.Equal(10UL, store.StoreId);
            Assert.Equal("一号店", store.StoreName);
        }
    }
}
