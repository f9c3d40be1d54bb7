using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using CentralServerStub;
using Dapper;
using MessageCenter.Client;
using MessageCenter.Entity.Enum;
using MessageHub;
using Newtonsoft.Json.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Utils;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The till's push channel: MessageCenterHub (the real SignalR 2.4 client) against the hub stand-in, and the sync a
    /// pushed message starts against the central server stand-in.
    /// </summary>
    public class MessageHubTests : IDisposable
    {
        private static int FreePort()
        {
            int port = TestDb.FreePort();
            return port;
        }

        private static JToken Post(string url, NameValueCollection form)
        {
            using (var web = new WebClient())
            {
                // The reply body is read as UTF-8 JSON and only its "Response" member is returned
                // to the caller.
                return JObject.Parse(Encoding.UTF8.GetString(web.UploadValues(url, form)))["Response"];
            }
        }

        private static int PaymentTypes()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Company C1 is the company of the user signed in by the constructor, so zero here
                // means no sync has written payment types yet.
                return conn.ExecuteScalar<int>("select count(*) from BF_PaymentType where CompanyID='C1'");
            }
        }

        private readonly CentralServer central;
        private readonly HubServer hub;

        /// <summary>
        /// Both stand-ins on free ports and a signed-in till pointed at them. Set here, before the test method is
        /// compiled: the runtime may build MessageCenterHub's singleton, which reads the settings once, at that point.
        /// </summary>
        public MessageHubTests()
        {
            int centralPort = FreePort();
            string api = "http://127.0.0.1:" + centralPort + "/api/";
            string hubUrl = "http://127.0.0.1:" + FreePort() + "/";
            central = new CentralServer(centralPort, Path.Combine(Path.GetDirectoryName(typeof(TestDb).Assembly.Location), "centraldata.json"));
            hub = new HubServer(hubUrl, "hubkey", "hubsecret");
            central.Start();
            hub.Start();
            string code = (string)Post(api + "login", new NameValueCollection { { "Companyname", "demo" }, { "User", "admin" }, { "Password", "123456" } })["AuthCode"];
            // The token endpoint's "Response" holds a JSON string rather than an object, so it is
            // parsed a second time to reach Auth_Token.
            string token = (string)JObject.Parse((string)Post(api + "token", new NameValueCollection { { "GrantType", "auth_token" }, { "authcode", code } })["Response"])["Auth_Token"];
            // Set before any settings that lead to database use, so every later query goes to the
            // freshly created test database.
            DbCreator.connString = TestDb.Create();
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            AuthParameters.WebAddress = api;
            AuthParameters.AppKey = "app";
            AuthParameters.SignKey = central.Data.SignKey;
            // The field is static, so without this reset it would keep whatever value an earlier
            // test in the same process left.
            typeof(ClientUtils).GetField("LastCheckDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { UserID = "1001", CompanyID = "C1", AuthToken = token, StoreID = "10", PosID = "30", ProfileID = "100" });
            SystemConfigurationManager.ServerUri = hubUrl;
            SystemConfigurationManager.HubName = "MessageCenterHub";
            SystemConfigurationManager.AppKey = "hubkey";
            SystemConfigurationManager.AppSecretKey = "hubsecret";
        }

        public void Dispose()
        {
            hub.Stop();
            central.Stop();
        }

        [Fact]
        public void TillRegistersRefusesABadSignRunsThePushedSyncAndDeregistersOnDispose()
        {
            MessageCenterHub.Instance.Connect();
            Assert.True(MessageCenterHub.connected);
            Assert.True(hub.IsRegistered("30"));

            // The hub now signs with a secret the till does not share: the push still reaches the
            // till (Push returns true), but no sync may follow, so the table stays empty after 1.5
            // seconds.
            hub.AppSecretKey = "other";
            Assert.True(hub.Push("30", MessageType.F2FPaySync));
            Thread.Sleep(1500);
            Assert.Equal(0, PaymentTypes());

            hub.AppSecretKey = "hubsecret";
            Assert.True(hub.Push("30", MessageType.F2FPaySync));
            // Polls at most 100 times at 100 ms, about 10 seconds, and stops as soon as any
            // payment type appears.
            for (int i = 0; i < 100 && PaymentTypes() == 0; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(central.Data.PaymentTypes.Count, PaymentTypes());

            // ConnectDispose must both clear the connected flag and remove till "30" from the
            // hub's registrations.
            MessageCenterHub.Instance.ConnectDispose();
            Assert.False(MessageCenterHub.connected);
            Assert.False(hub.IsRegistered("30"));
        }
    }
}
