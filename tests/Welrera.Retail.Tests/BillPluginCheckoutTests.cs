using System;
using System.Linq;
using System.Reflection;
using CentralApiSdk.Domain;
using Dapper;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.F2fPay;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Syncs;
using Xunit;
using CustomerBiz = Welrera.Retail.BillPlugin.Model.CustomerBiz;
using PtypeBiz = Welrera.Retail.BillPlugin.Model.PtypeBiz;
using static Welrera.Retail.Tests.BillPluginSaleTests;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// Checkout (J28) through RetailSaveHintViewModel itself, which loads under Mono: its payment rows, the
    /// face-to-face payment's end and the member's points, saved by OrderBiz on the schema's database.
    /// </summary>
    public class BillPluginCheckoutTests
    {
        private const string C = StandInServer.Company;

        /// <summary>
        /// A sale of one loaf (12.00) as the selling screen hands it to checkout, to the member chosen on it if any.
        /// </summary>
        private static OrderShowEntity Sale(string customerId = "")
        {
            return Bill(new[] { Line(Assert.Single(new PtypeBiz(C).GetPTypeModels("P2002")), 1, 1) }, customerId);
        }

        /// <summary>
        /// Runs what follows the cashier's 结算 (Save → DoSave). Past a successful save the receipt's tip and the
        /// dialog's closing need WPF, which Mono lacks; that ends the call here.
        /// </summary>
        private static void Settle(Action save)
        {
            var e = Record.Exception(save);
            Assert.True(e == null || e.ToString().Contains("PresentationFramework"), e?.ToString());
        }

        private static dynamic[] Payments()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                return conn.Query("select OrderId, PaymentTypeID, Total from BF_OrderPayments").ToArray();
            }
        }

        [Fact]
        public void TwoSalesInARowPaidPartlyInCashPartlyByCardKeepEveryPaymentRow()
        {
            using (var s = Till())
            {
                Download(s, new PTypeBiz(C, s.Token, null), new PaymentTypeBiz(C, s.Token));
                for (int i = 0; i < 2; i++)
                {
                    var checkout = new RetailSaveHintViewModel(Sale(), null, null, false, null, null, true);
                    Assert.Equal(new[] { "现金", "银行卡" }, checkout.PaymentList.Select(p => p.FullName));
                    // 10 in cash and 5 by card for 12: 3 back from the cash
                    checkout.PaymentList[0].Total = 10m;
                    checkout.PaymentList[1].Total = 5m;
                    Settle(() => checkout.SaveCommand.Execute(null));
                }

                var rows = Payments();
                Assert.Equal(4, rows.Length);
                Assert.Equal(2, rows.Select(r => (string)r.OrderId).Distinct().Count());
                Assert.Equal(new[] { 5m, 5m, 7m, 7m }, rows.Select(r => Convert.ToDecimal((object)r.Total)).OrderBy(t => t));
            }
        }

        [Fact]
        public void AFaceToFacePaymentCancelledSavesNothingAndAPaidOneSavesTheSale()
        {
            using (var s = Till())
            {
                Download(s, new PTypeBiz(C, s.Token, null), new PaymentTypeBiz(C, s.Token));
                var checkout = new RetailSaveHintViewModel(Sale(), null, null, false, null, null, true);
                // the callback AliAndWechatPay gets: its 取消 hands back null, a payment its OrderPayEntity
                var paid = typeof(RetailSaveHintViewModel).GetMethod("ThirdPaid", BindingFlags.NonPublic | BindingFlags.Instance);

                paid.Invoke(checkout, new object[] { null, "微信支付", "503" });
                Assert.Empty(Payments());

                Settle(() => paid.Invoke(checkout, new object[] { new OrderPayEntity(), "微信支付", "503" }));
                var row = Assert.Single(Payments());
                Assert.Equal(("503", 12m), ((string)row.PaymentTypeID, Convert.ToDecimal((object)row.Total)));
            }
        }

        /// <summary>
        /// Points only (the card type earns none): the sale's background upload waits for the member's consumption,
        /// which SyncOrderAdd sends first, so the stand-in takes the points off the member.
        /// </summary>
        [Fact]
        public void PointsUsedAtCheckoutLowerTheAmountDueAndAreTakenOffAtTheServer()
        {
            using (var s = Till())
            {
                Customer central = s.Server.Data.Members.Single(m => m.PhoneNumber == "13900000001");
                central.Points = 250m;
                Download(s, new PTypeBiz(C, s.Token, null), new PaymentTypeBiz(C, s.Token), new Welrera.Retail.Services.Core.Biz.CustomerBiz(C, s.Token, null));
                // the member found by phone, refreshed as VipMemberSelected refreshes it, with the card's rules (100 points take 1.00 off)
                var members = new CustomerBiz();
                CustomerEntity member = Assert.Single(members.GetEntityByPhone("13900000001"));
                members.GetEntityById(member.VipMemberId, false, member.CustomerID);
                var sale = Sale(member.ID);

                var checkout = new RetailSaveHintViewModel(sale, null, null, false, member, null, true, members.vipPointRules);
                Assert.Equal(10m, checkout.Receivable);
                Settle(() => checkout.SaveCommand.Execute(null));

                using (var conn = DbCreator.GetOpenConn())
                {
                    var row = conn.QuerySingle("select SettleTotal, IntegralExchange, IntegralAmount from BF_Orders where ID=@ID", new { sale.ID });
                    Assert.Equal((10m, 200m, 2m), (Convert.ToDecimal((object)row.SettleTotal), Convert.ToDecimal((object)row.IntegralExchange), Convert.ToDecimal((object)row.IntegralAmount)));
                }
                Assert.Equal(10m, Convert.ToDecimal((object)Assert.Single(Payments()).Total));

                // the background upload's try ends with the sale sent or held back for a retry
                WaitOrder(sale.ID, "UploadStatus + RetryCount > 0");
                new SyncOrderAdd().IncrementSync();
                WaitUploaded(sale.ID);
                Assert.Equal(50m, s.Server.Data.Members.Single(m => m.PhoneNumber == "13900000001").Points);
            }
        }
    }
}
