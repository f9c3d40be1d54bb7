/*
 * Runs the first full download of base data once the window loads. The download happens on a
 * background task; then, on the UI thread, the window opens a work shift, shows the main window
 * and closes. One SyncFactory built from the current user's company and token syncs each item in
 * list order. Paged items report progress through Report, which marshals updates to the UI. A
 * failed item only clears the overall flag and is logged, so the main window opens either way and
 * the callback learns whether every item succeeded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Welrera.Retail.Client.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.Client
{
    /// <summary>
    /// 绑定门店后首次全量下载基础数据，完成后开班并打开主窗口
    /// </summary>
    public partial class InitDataWindow : Window
    {
        /// <summary>
        /// May be null. It receives false if any item failed to download.
        /// </summary>
        private readonly Action<bool> callback;

        public InitDataWindow(Action<bool> callback)
        {
            InitializeComponent();
            this.callback = callback;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The download runs off the UI thread so the window keeps repainting. That is why
            // nothing in DownloadAll touches controls directly.
            Task.Factory.StartNew(() =>
            {
                bool ok = DownloadAll();
                // OpenMain creates windows, so it is sent back to the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() => OpenMain(ok));
            });
        }

        /// <summary>
        /// 逐项全量同步，某项失败只记日志，后台增量同步会再补
        /// </summary>
        private bool DownloadAll()
        {
            var user = CurrentAuthHelper.CurrentUser;
            var factory = new SyncFactory(user.CompanyID, user.AuthToken);
            // Every biz gets the same company ID and token the factory holds.
            string c = factory.companyId, t = factory.authToken;
            // List order is download order. Each key is the display name used in progress messages
            // and error logs.
            var items = new List<KeyValuePair<string, IBaseSyncBiz>>
            {
                Item("门店", new StorePosBiz(c, t, Progress("门店"))),
                Item("职员", new EmployeeBiz(c, t, Progress("职员"))),
                Item("支付方式", new PaymentTypeBiz(c, t)),
                Item("抹零规则", new CountChangeRuleBiz(c, t)),
                Item("积分规则", new PointRuleBiz(c, t)),
                Item("属性名称配置", new PTypePropBiz(c, t)),
                Item("用户权限", new LoginUserPermissionsBiz(c, t)),
                Item("用户权限范围", new ForbidInfoBiz(c, t, Progress("用户权限范围"))),
                Item("系统配置", new SysConfigBiz(c, t)),
                Item("商品", new PTypeBiz(c, t, Progress("商品"))),
                Item("商品属性", new PTypePropValueBiz(c, t, Progress("商品属性"))),
                Item("商品权限范围", new PtypeLimitScopeBiz(c, t, Progress("商品权限范围"))),
                Item("条码秤数据", new BarCodeScalePtypesBiz(c, t, Progress("条码秤数据"))),
                Item("商品套餐", new PTypeComboBiz(c, t, Progress("商品套餐"))),
                Item("促销", new ErpPromotionBiz(c, t, user.StoreID, Progress("促销"))),
                Item("会员类型", new CardTypeBiz(c, t, Progress("会员类型"))),
                Item("会员", new CustomerBiz(c, t, Progress("会员"))),
                Item("商品会员价", new VipPriceBiz(c, t, Progress("商品会员价")))
            };
            bool ok = true;
            // A failure does not stop the loop, so later items still download.
            foreach (var item in items)
            {
                // Resets the bar to 0 of 1 for each item. Paged items then overwrite it through
                // their Progress callback.
                Report("正在下载" + item.Key + "……", 0, 1);
                var result = factory.SyncData(item.Value, true);
                if (!result.IsSuccessed)
                {
                    ok = false;
                    Loger.WriteErrorLog("初始化下载" + item.Key + "失败：" + result.ResMessage);
                }
            }
            return ok;
        }

        private static KeyValuePair<string, IBaseSyncBiz> Item(string name, IBaseSyncBiz biz)
        {
            return new KeyValuePair<string, IBaseSyncBiz>(name, biz);
        }

        private Action<int, int> Progress(string name)
        {
            // The closure binds the item name. For example, name 商品 with index 2 and pageCount 5
            // shows page 2 of 5 and sets the bar to 2/5.
            return (index, pageCount) => Report(string.Format("正在下载{0}，第{1}页，共{2}页", name, index, pageCount), index, pageCount);
        }

        private void Report(string message, int index, int pageCount)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                txtMessage.Text = message;
                // Math.Max keeps the range non-zero, so pageCount 0 gives Maximum 1 with Value 0.
                progress.Maximum = Math.Max(pageCount, 1);
                progress.Value = index;
            });
        }

        private void OpenMain(bool ok)
        {
            try
            {
                // The shift is created before the main window. If it throws, the main window never
                // opens and this window stays up showing the error.
                new LoginBiz().CreateWorkShift();
                App.LogSuccess();
                if (callback != null)
                {
                    callback(ok);
                }
                Close();
            }
            catch (Exception err)
            {
                // Setting txtMessage directly is allowed because OpenMain runs on the UI thread.
                txtMessage.Text = "打开主界面出错：" + err.Message;
                Loger.WriteErrorLog("初始化数据后打开主界面出错", err);
            }
        }
    }
}
