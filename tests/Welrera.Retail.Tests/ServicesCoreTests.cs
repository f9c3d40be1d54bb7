/*
 * Tests the service core against a fresh schema-built database and a FakeCentral listener that
 * answers each posted API method through a reply callback and records every form it receives.
 * SignIn resets the database, the login user and the server address. UseServer on its own switches
 * the server mid-test and clears the connectivity probe's cache through reflection. The tests
 * cover a download sync's status and log rows and its refusal of overlapping runs, the saving of
 * an offline sale, the order upload's choice of what to send and how it marks the answers, and,
 * through StandInServer, the update paths of product and promotion sync.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using Newtonsoft.Json;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Impl.SaveOrder;
using Welrera.Retail.Services.Core.Utils;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The service core's sync, offline sale and order upload, against a database made from the schema and a local
    /// listener that plays the central server through the SDK's real client.
    /// </summary>
    public class ServicesCoreTests
    {
        /// <summary>
        /// One company ID shared by the signed-in user, the stored rows and every built sale.
        /// </summary>
        private const string Company = "C1";

        /// <summary>
        /// Answers GET probes with a body and each POSTed API method with reply(method, form); requests are served in
        /// parallel so a handler may call the client again.
        /// </summary>
        private sealed class FakeCentral : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            /// <summary>
            /// The parsed form of each POST in arrival order; handlers run on pool threads, so
            /// additions are taken under a lock on the list.
            /// </summary>
            public readonly List<NameValueCollection> Calls = new List<NameValueCollection>();

            public FakeCentral(Func<string, NameValueCollection, object> reply)
            {
                int port = TestDb.FreePort();
                Url = "http://127.0.0.1:" + port + "/api/";
                listener.Prefixes.Add(Url);
                listener.Start();
                // The accept loop runs on a background thread so it never holds the test process
                // open; GetContext throws once Dispose closes the listener, which ends the loop.
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch { return; }
                        // Requests run on the pool so a reply callback that calls the client again
                        // (the nested sync in the first test) is answered while the outer request
                        // still waits.
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            // Anything that is not a POST, such as a GET probe, just gets "ok".
                            string body = "ok";
                            if (ctx.Request.HttpMethod == "POST")
                            {
                                var form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                                lock (Calls) Calls.Add(form);
                                // The callback's value is wrapped in the envelope the client
                                // parses; a null from reply gives a null Response.
                                body = JsonConvert.SerializeObject(new { RequestId = 1, IsError = false, ErrorCode = 0, Response = reply(form["method"], form) });
                            }
                            byte[] bytes = Encoding.UTF8.GetBytes(body);
                            // The length is set before writing so the client knows where the body
                            // ends; Close then finishes the response.
                            ctx.Response.ContentLength64 = bytes.Length;
                            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                            ctx.Response.Close();
                        });
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        /// <summary>
        /// A fresh database, the signed-in till user and the server address (the connectivity probe's 10 s cache is
        /// cleared so each test sees its own server).
        /// </summary>
        private static void SignIn(string webAddress)
        {
            // A new connection string gives each test its own empty database.
            DbCreator.connString = TestDb.Create();
            // Cuid's first use reads the Windows volume serial through kernel32, which Mono lacks: start it as initialised.
            typeof(Cuid).GetField("inited", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
            AuthParameters.AppKey = "app";
            AuthParameters.SignKey = "KEY";
            // User 1001 with token "tok" in store 7; the sales built by Sale are created by this
            // same ID.
            CurrentAuthHelper.SetLoginUser(new CurAuthUser { UserID = "1001", CompanyID = Company, AuthToken = "tok", StoreID = "7" });
            UseServer(webAddress);
        }

        private static void UseServer(string webAddress)
        {
            AuthParameters.WebAddress = webAddress;
            // Clearing LastCheckDate makes the next connectivity probe go to the new address
            // instead of reusing a cached result.
            typeof(ClientUtils).GetField("LastCheckDate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        private static object NoRebuild(string method)
        {
            // Only the rebuild-flag query gets an answer, a config entry with an empty value; any
            // other method reaching here gets a null Response.
            return method == "central.baseinfo.getrebuildfalg" ? new { SysConfigMode = new { SubName = "rebuildflag", SubValue = "" } } : null;
        }

        /// <summary>
        /// A settled sale of two lines paid by one payment, as the till hands it to OrderSaveImpl.
        /// </summary>
        private static OrderShowEntity Sale(string localNumber)
        {
            // Detail and payment IDs are built from this 32-digit ID, so several sales in one test
            // never collide.
            string id = Guid.NewGuid().ToString("N");
            var order = new OrderShowEntity
            {
                ID = id, CompanyID = Company, LocalNumber = localNumber, WorkID = "88", CreatorId = "1001", ETypeId = "1001",
                OrderType = 12, OrginalTotal = 30, Total = 30, SettleTotal = 30, CreateTime = DateTime.Now, NeedUpdateNum = true
            };
            order.OrderDetails = new List<OrderDetailEntity>
            {
                new OrderDetailEntity { ID = id + "1", CompanyID = Company, OrderID = id, PTypeID = "11", SkuID = "0", Qty = 1, AssQty = 1, Price = 10, AssPrice = 10, DisPrice = 10, Total = 10, DpTotal = 10, Unit = 1, UnitRate = 1, Discount = 1 },
                new OrderDetailEntity { ID = id + "2", CompanyID = Company, OrderID = id, PTypeID = "12", SkuID = "0", Qty = 2, AssQty = 2, Price = 10, AssPrice = 10, DisPrice = 10, Total = 20, DpTotal = 20, Unit = 1, UnitRate = 1, Discount = 1 }
            };
            order.OrderPayments = new List<OrderPaymentsEntity> { new OrderPaymentsEntity { Id = id + "p", CompanyID = Company, OrderId = id, PaymentTypeID = "1", Total = 30 } };
            // Combos are an empty list rather than null.
            order.OrderCombos = new List<OrderCombosEntity>();
            return order;
        }

        /// <summary>
        /// An order-upload sync that only runs the given work; onThirdLook runs at its third look at its type, which
        /// SyncData takes after reading the status of a full sync and before marking it running.
        /// </summary>
        private sealed class WatchedSync : IBaseSyncBiz
        {
            private readonly Action onThirdLook, work;
            /// <summary>
            /// Counts reads of GetSyncType over this instance's life, across every call SyncData
            /// makes.
            /// </summary>
            private int looks;

            public WatchedSync(Action onThirdLook, Action work)
            {
                this.onThirdLook = onThirdLook;
                this.work = work;
            }

            public SyncType GetSyncType
            {
                get
                {
                    // Only the third read fires the callback, and it does so before returning, so
                    // the caller is held at that exact point.
                    if (++looks == 3 && onThirdLook != null) onThirdLook();
                    // Always the order-upload type, so every WatchedSync shares one status row.
                    return SyncType.OrdersAdd;
                }
            }

            public string Msg { get; set; }
            public int ErrorCode { get; set; }

            public bool DoSyncData(SyncCurrentStatusEntity syncStatusEntity)
            {
                // Runs the given work and reports success without looking at the status.
                work();
                return true;
            }
        }

        [Fact]
        public void DownloadSyncWritesWatermarkAndLogAndRefusesASecondRunWhileRunning()
        {
            SyncResultEntity nested = null;
            using (var server = new FakeCentral((method, form) =>
            {
                // Every method but the points-rule download gets the rebuild-flag answer or null.
                if (method != "central.baseinfo.getpointsrule") return NoRebuild(method);
                // The second run uses token "second", so its handler starts a nested sync while
                // the outer PointRule sync is mid-request and marked running; the nested one must
                // be refused.
                if (form["token"] == "second")
                {
                    nested = new SyncFactory(Company, "tok").SyncData(new PointRuleBiz(Company, "tok"));
                }
                // One rule with ID 5, which the database check below expects to find stored.
                return new { PointRuleList = new[] { new { Id = 5, CommonUsedTotal = 100m, CommonIntegralTotal = 1m, Valid = true, CardTypeId = 3, ModifiedTime = DateTime.Now, PointsPtypeRuleEntities = new object[0] } } };
            }))
            {
                SignIn(server.Url);
                SyncResultEntity first = new SyncFactory(Company, "tok").SyncData(new PointRuleBiz(Company, "tok"));

                Assert.True(first.IsSuccessed, first.ResMessage);
                // The sync asks for the rebuild flag before the data.
                Assert.Equal(new[] { "central.baseinfo.getrebuildfalg", "central.baseinfo.getpointsrule" }, server.Calls.Select(c => c["method"]));
                using (var conn = DbCreator.GetOpenConn())
                {
                    Assert.Equal(1, conn.ExecuteScalar<int>("select count(*) from BF_PointRule where ID='5' and CompanyID=@Company", new { Company }));
                    var status = conn.QuerySingle("select * from BF_SyncCurrentStatus where TypeID=@t", new { t = (int)SyncType.PointsRule });
                    // After success the running flag is cleared, the run count is 1, and the
                    // stored sync time equals the begin time.
                    Assert.Equal(0L, Convert.ToInt64(status.IsRunning));
                    Assert.Equal(1L, Convert.ToInt64(status.RunnedCount));
                    Assert.Equal(Convert.ToDateTime(status.LastBeginTime), Convert.ToDateTime(status.LastSyncTime));
                    var log = conn.QuerySingle("select * from BF_SyncLogs where TypeID=@t", new { t = (int)SyncType.PointsRule });
                    Assert.Equal(1L, Convert.ToInt64(log.IsSuccessed));
                    Assert.NotNull(log.EndTime);
                }

                // The nested sync started inside this run's handler must not reach the server.
                SyncResultEntity second = new SyncFactory(Company, "second").SyncData(new PointRuleBiz(Company, "second"));

                Assert.True(second.IsSuccessed, second.ResMessage);
                Assert.False(nested.IsSuccessed);
                Assert.Equal("已存在同步实例，本次跳过", nested.ResMessage);
                // Four calls: two from the first run and two from the second (flag and rules); the
                // refused nested sync adds none.
                Assert.Equal(4, server.Calls.Count);
            }

            // a second caller that comes while the first has read the status but not yet marked it running is skipped
            int runs = 0;
            // A plain run first, so runs is 1 before the race starts.
            new SyncFactory(Company, "tok").SyncData(new WatchedSync(null, () => runs++));
            var paused = new ManualResetEventSlim();
            var secondRan = new ManualResetEventSlim();
            var secondAnswered = new ManualResetEventSlim();
            // On its third look the first run signals paused, then waits up to 1 s for secondRan,
            // which is set only if the second run's work executes. Its own work then waits up to 5
            // s for secondAnswered.
            var firstRun = System.Threading.Tasks.Task.Run(() => new SyncFactory(Company, "tok").SyncData(
                new WatchedSync(() => { paused.Set(); secondRan.Wait(1000); }, () => { Interlocked.Increment(ref runs); secondAnswered.Wait(5000); }), true));
            // From here the first run has read the status but not yet marked it running.
            paused.Wait();
            // The second run, on the test thread, must be skipped; secondRan then stays unset, and
            // the first run goes on after its 1 s wait.
            SyncResultEntity secondRun = new SyncFactory(Company, "tok").SyncData(new WatchedSync(null, () => { Interlocked.Increment(ref runs); secondRan.Set(); }));
            // Releases the first run's work so it can finish.
            secondAnswered.Set();

            Assert.True(firstRun.Result.IsSuccessed, firstRun.Result.ResMessage);
            Assert.Equal("已存在同步实例，本次跳过", secondRun.ResMessage);
            // Two runs: the plain one and the first racer; the skipped second run's work never
            // ran.
            Assert.Equal(2, runs);
        }

        [Fact]
        public void OfflineSaleIsStoredWholeAndLeftForUpload()
        {
            // Nothing is expected to listen on port 1, so the sale has to be kept locally.
            SignIn("http://127.0.0.1:1/api/");
            OrderShowEntity sale = Sale("LS-1");

            Assert.True(new OrderSaveImpl().Save(sale));
            // Saving the same sale a second time is refused.
            Assert.False(new OrderSaveImpl().Save(sale));

            using (var conn = DbCreator.GetOpenConn())
            {
                var row = conn.QuerySingle("select * from BF_Orders where ID=@ID", new { sale.ID });
                // UploadStatus 0 and IsDraft 0 mark a finished sale still waiting for upload.
                Assert.Equal(0L, Convert.ToInt64(row.UploadStatus));
                Assert.Equal(0L, Convert.ToInt64(row.IsDraft));
                Assert.Equal(2, conn.ExecuteScalar<int>("select count(*) from BF_OrderDetail where OrderID=@ID", new { sale.ID }));
                Assert.Equal(30m, conn.ExecuteScalar<decimal>("select sum(Total) from BF_OrderPayments where OrderID=@ID", new { sale.ID }));
                Assert.Equal(1, conn.ExecuteScalar<int>("select CurNumber from BF_SysNumber where TypeID=12 and Prefix='LS-'"));
            }
            // The upload check sees the pending sale.
            Assert.True(new OrderAddBiz(Company).ExistsNotUploaded());
        }

        [Fact]
        public void OrderUploadPicksPendingSalesAndMarksTheAnsweredOnes()
        {
            string[] sent = null;
            string token = null;
            using (var server = new FakeCentral((method, form) =>
            {
                if (method != "central.order.addorders") return NoRebuild(method);
                sent = JsonConvert.DeserializeObject<List<Order>>(form["orders"]).Select(o => o.LocalNumber).ToArray();
                token = form["token"];
                return new AddOrdersResponse
                {
                    SuccessedIds = new List<string> { "LS-A" },
                    FailedList = new List<SyncOrderFailedEntity> { new SyncOrderFailedEntity { LocalNumber = "LS-E", FailedType = 1 } }
                };
            }))
            {
                // The sales are saved while the server is unreachable; the fake server is only
                // switched in after the rows are adjusted.
                SignIn("http://127.0.0.1:1/api/");
                var saver = new OrderSaveImpl();
                foreach (var number in new[] { "LS-A", "LS-B", "LS-C", "LS-D", "LS-E" })
                {
                    Assert.True(saver.Save(Sale(number)));
                }
                using (var conn = DbCreator.GetOpenConn())
                {
                    // LS-B becomes a draft, LS-C has reached 5 retries and LS-D is already
                    // uploaded; none of these three may be sent.
                    conn.Execute("update BF_Orders set IsDraft=1 where LocalNumber='LS-B'");
                    conn.Execute("update BF_Orders set RetryCount=5 where LocalNumber='LS-C'");
                    conn.Execute("update BF_Orders set UploadStatus=1 where LocalNumber='LS-D'");
                    // The init row and an operator row for user 1001 are in place; the upload
                    // posts the operator's stored token "optok", not the login token "tok".
                    conn.Insert(new SysInitEnity { ID = "1", CompanyId = Company, ModifiedTime = DateTime.Now });
                    conn.Execute("insert into BF_Operator (ID, CompanyID, AuthToken, RefreshToken, AuthTime, TokenExpires, ReExpiresTime) values ('1001', @Company, 'optok', 'r', @now, @expires, @expires)",
                        new { Company, now = DateTime.Now, expires = DateTime.Now.AddDays(7) });
                }
                UseServer(server.Url);

                // The parameterless factory supplies its own company and login user IDs, which are
                // then handed to the biz.
                SyncFactory fac = new SyncFactory();
                SyncResultEntity result = fac.SyncData(new OrderAddBiz(fac.companyId, fac.loginUserId));

                Assert.True(result.IsSuccessed, result.ResMessage);
                // Only LS-A and LS-E are eligible; the set is sorted because the request order is
                // not fixed.
                Assert.Equal(new[] { "LS-A", "LS-E" }, sent.OrderBy(n => n));
                Assert.Equal("optok", token);
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Encodes UploadStatus*10+RetryCount per sale.
                    var rows = conn.Query("select LocalNumber, UploadStatus, RetryCount from BF_Orders").ToDictionary(r => (string)r.LocalNumber, r => Convert.ToInt64(r.UploadStatus) * 10 + Convert.ToInt64(r.RetryCount));
                    // LS-A was accepted and becomes 1*10+0 = 10. LS-E was answered as failed, so
                    // it stays at status 0 with one retry, giving 1. The three skipped sales keep
                    // what they had: B 0, C 5, D 10.
                    Assert.Equal(10L, rows["LS-A"]);
                    Assert.Equal(0L, rows["LS-B"]);
                    Assert.Equal(5L, rows["LS-C"]);
                    Assert.Equal(10L, rows["LS-D"]);
                    Assert.Equal(1L, rows["LS-E"]);
                }
            }
        }

        /// <summary>
        /// Pending sales of two cashiers go up in one request each, under each cashier's token, and each sale only once.
        /// </summary>
        [Fact]
        public void OrderUploadSendsEachCashiersSalesOnce()
        {
            var sent = new List<string>();
            using (var server = new FakeCentral((method, form) =>
            {
                if (method != "central.order.addorders") return NoRebuild(method);
                var numbers = JsonConvert.DeserializeObject<List<Order>>(form["orders"]).Select(o => o.LocalNumber).ToList();
                lock (sent) sent.AddRange(numbers);
                return new AddOrdersResponse { SuccessedIds = numbers, FailedList = new List<SyncOrderFailedEntity>() };
            }))
            {
                SignIn("http://127.0.0.1:1/api/");
                var other = Sale("LS-B");
                // This sale belongs to a second cashier, 1002.
                other.CreatorId = other.ETypeId = "1002";
                Assert.True(new OrderSaveImpl().Save(Sale("LS-A")));
                Assert.True(new OrderSaveImpl().Save(other));
                using (var conn = DbCreator.GetOpenConn())
                {
                    conn.Insert(new SysInitEnity { ID = "1", CompanyId = Company, ModifiedTime = DateTime.Now });
                    // Each cashier has an operator row with a distinct token.
                    conn.Execute("insert into BF_Operator (ID, CompanyID, AuthToken, RefreshToken, AuthTime, TokenExpires, ReExpiresTime) values ('1001', @Company, 'tok1', 'r', @now, @expires, @expires), ('1002', @Company, 'tok2', 'r', @now, @expires, @expires)",
                        new { Company, now = DateTime.Now, expires = DateTime.Now.AddDays(7) });
                }
                UseServer(server.Url);
                // Clearing the cached employee list makes the upload read the two operators
                // inserted here.
                typeof(SyncAuthHelper).GetField("employeeList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);

                SyncResultEntity result = new SyncFactory().SyncData(new OrderAddBiz(Company));

                Assert.True(result.IsSuccessed, result.ResMessage);
                // Sorted, the list is exactly one of each; a sale sent twice would appear twice.
                Assert.Equal(new[] { "LS-A", "LS-B" }, sent.OrderBy(n => n));
            }
        }

        /// <summary>
        /// After the first download the server reprices a product and adds another: the next run (the update path,
        /// whose unit SKUs and barcodes are deleted and written again) brings both to the till.
        /// </summary>
        [Fact]
        public void ProductSyncAfterTheFirstDownloadRepricesAChangedProductAndAddsANewOne()
        {
            using (var s = new StandInServer())
            {
                // One biz instance serves both runs, and its lookups are read afterwards.
                var biz = new PTypeBiz(StandInServer.Company, s.Token, null);
                Assert.True(new SyncFactory(StandInServer.Company, s.Token).SyncData(biz).IsSuccessed);
                var bread = s.Server.Data.PTypes.Single(p => p.ID == 2002);
                // A JSON round trip makes the new product a separate copy of bread, taken before
                // the reprice.
                var added = JsonConvert.DeserializeObject<PTypeEntity>(JsonConvert.SerializeObject(bread));
                // New product, SKU and unit-SKU IDs, with its barcodes dropped, so it shares
                // nothing with bread.
                added.ID = added.PTypeSKUS[0].PTypeID = added.PTypeUnitSKUS[0].PTypeID = 2101;
                added.PTypeSKUS[0].SkuID = added.PTypeUnitSKUS[0].SkuID = 3101;
                added.PTypeUnitSKUS[0].UnitSkuID = 4101;
                added.PTypeUnitSKUBarcodes = null;
                bread.PTypeUnitSKUS[0].SalePrice = 13m;
                // Both products get a modified time after the first run, so the update path picks
                // them up.
                bread.ModifiedTime = added.ModifiedTime = DateTime.Now;
                s.Server.Data.PTypes.Add(added);

                SyncResultEntity second = new SyncFactory(StandInServer.Company, s.Token).SyncData(biz);

                Assert.True(second.IsSuccessed, second.ResMessage);
                Assert.Equal(13m, Assert.Single(biz.GetPTypeModelByPtypeId("2002")).Price);
                // The new product still carries bread's old price of 12 because it was copied
                // before the reprice to 13.
                Assert.Equal(12m, Assert.Single(biz.GetPTypeModelByPtypeId("2101")).Price);
            }
        }

        /// <summary>
        /// A promotion rule changed on the server after the first download replaces the stored one with its goods and
        /// discount tiers (ErpPromotionBiz's delete-and-insert of the children).
        /// </summary>
        [Fact]
        public void ChangedPromotionRuleReplacesTheStoredOne()
        {
            using (var s = new StandInServer())
            {
                // The rule's goods and tiers are changed on the server after this first download.
                var biz = new ErpPromotionBiz(StandInServer.Company, s.Token, "10");
                Assert.True(new SyncFactory(StandInServer.Company, s.Token).SyncData(biz).IsSuccessed);
                var rule = s.Server.Data.Promos.Single(r => r.Id == 1301);
                rule.PromotionPtypes[0].PtypeId = 2001;
                rule.PromotionWay[0].Discount = 0.8m;
                // A newer ModifyTime lets the next run see the rule as changed.
                rule.ModifyTime = DateTime.Now;
                // a promotion push (PromotionMessage) in between keeps its own sync time
                Assert.True(new SyncFactory(StandInServer.Company, s.Token).SyncData(new PromotionBiz(StandInServer.Company, s.Token, "10", null), true).IsSuccessed);

                SyncResultEntity second = new SyncFactory(StandInServer.Company, s.Token).SyncData(biz);

                Assert.True(second.IsSuccessed, second.ResMessage);
                using (var conn = DbCreator.GetOpenConn())
                {
                    // A single row each proves the old children were replaced, not added to.
                    Assert.Equal(2001L, conn.QuerySingle<long>("select PtypeId from BF_RetailPromotionPtype where RuleId=1301"));
                    Assert.Equal(0.8m, conn.QuerySingle<decimal>("select Discount from BF_RetailPromotionWay where Ruleid=1301"));
                }
            }
        }
    }
}
