/*
 * Window that hosts an UpgradeMessageViewModel built from the server version response and the
 * local version setting.
 */
using System.Windows;
using CentralApiSdk.Response;
using Welrera.Retail.Client.ViewModel;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Client
{
    /// <summary>
    /// 新版本提示：本地和服务器版本及更新内容；立即更新启动升级程序，以后再说关闭提示（强制升级时不能取消）
    /// </summary>
    public partial class UpgradeMessage : Window
    {
        public UpgradeMessage(ClientVersionResponse response, SysConfigEntity verModel)
        {
            InitializeComponent();
            // The close action ignores its flag, so either choice simply closes the window, and
            // the view model gets the chkTip box directly.
            var vm = new UpgradeMessageViewModel(response, verModel, isUpdate => Close());
            vm.chkTip = chkTip;
            DataContext = vm;
        }
    }
}
