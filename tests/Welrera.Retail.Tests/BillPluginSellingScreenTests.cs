using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Syncs;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The selling screen's manager password (RetailBaseViewModel.CheckNeedMasterPass) through the calls it makes, on
    /// the permissions and store downloaded from the central-server stand-in (the view model holds WPF controls, which
    /// Mono cannot load).
    /// </summary>
    public class BillPluginSellingScreenTests
    {
        private const string C = StandInServer.Company;

        /// <summary>
        /// A new sale's price change asks for 2168, a return's price raise for 2190 (the return branch); the cashier
        /// (2160,2161,2165) is no admin and holds neither, so both need the password; the store row whose password the
        /// prompt checks is the downloaded one.
        /// </summary>
        [Fact]
        public void TheCashierNeedsTheManagerPasswordToChangeAPriceOnASaleAndOnAReturn()
        {
            using (var s = new StandInServer())
            {
                foreach (var biz in new IBaseSyncBiz[] { new LoginUserPermissionsBiz(C, s.Token), new StorePosBiz(C, s.Token, null) })
                {
                    Assert.True(new SyncFactory(C, s.Token).SyncData(biz, true).IsSuccessed);
                }
                Assert.False(PermissionHelper.IsAdmin(StandInServer.Cashier, C));
                Assert.True(PermissionHelper.IsNeedPassword(StandInServer.Cashier, C, 2168));
                Assert.True(PermissionHelper.IsNeedPassword(StandInServer.Cashier, C, 2190));
                Assert.False(PermissionHelper.IsNeedPassword(StandInServer.Cashier, C, 2165));
                Assert.Equal("一号店", new StoreDal().GetStoreEntity("10", C).StoreName);
            }
        }
    }
}
