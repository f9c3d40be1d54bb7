/*
 * Shows the installed client version and runs a manual update check. The command first tests
 * server connectivity, then runs CheckUpdate on a background task. CheckUpdate compares the
 * server's version number with the integer stored in the config entity loaded at construction.
 * When the server is newer, it asks the user on the UI thread to confirm. On confirmation it
 * removes any stored "NewVersionNumber" config row and sends a ModuleUpdate message. ButtonContent
 * tracks progress and returns to its initial caption whenever the check ends without going ahead.
 */
namespace Welrera.Retail.SysPlugin.ViewModel
{
    using System;
    using System.Windows;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using System.Threading.Tasks;
    using Welrera.Retail.Common;
    using Welrera.Retail.Services.Core.Biz;
    using GalaSoft.MvvmLight.Threading;
    using System.Linq;
    using Welrera.Retail.Common.Message;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Entity;
    public class AboutUsViewModel : ViewModelBase
    {
        public RelayCommand UpdateCommand { get; private set; }

        string versionInfo;
        /// <summary>
        /// Initial caption; CheckUpdate restores this same text when already up to date, when the
        /// user declines, and after any exception.
        /// </summary>
        string buttonContent = "检查更新";
        public AboutUsViewModel()
        {
            // Loaded once here; its ConfigValue is later parsed as the installed version number,
            // so every check compares against the value read when this view model was created.
            SysConfigModel = new Model.SysBiz().GetConfigEntity();
            VersionInfo = Common.Business.CurrentAuthHelper.CurrentUser.ClientVersion;
            RegisterCommand();
        }

        private void RegisterCommand()
        {
            UpdateCommand = new RelayCommand(() =>
            {
                if (!Services.Core.Utils.ClientUtils.ServerConnected())
                {
                    Common.Message.TipMessageManager.ShowMessage("当前网络异常，请检查后重试！");
                    return;
                }
                else
                {
                    // The caption changes on the calling thread before the task starts, so it
                    // shows progress while the server query runs.
                    ButtonContent = "正在检查，请稍后...";
                    Task.Factory.StartNew(() =>
                    {
                        CheckUpdate();
                    });
                }

            });
        }

        private void CheckUpdate()
        {
            try
            {
                int newVersionNumberNow = new VersionBiz().CheckVersion();
                // A ConfigValue that is not an integer makes Convert.ToInt32 throw, which lands in
                // the catch below.
                int oldVersionNumberNow = Convert.ToInt32(SysConfigModel.ConfigValue);
                // Equal counts as current: for example, server 12 and local 12 shows the "latest
                // version" tip and returns.
                if (newVersionNumberNow <= oldVersionNumberNow)
                {
                    ButtonContent = "检查更新";
                    // The tip and the confirm dialog are posted to the UI thread because
                    // CheckUpdate runs on a thread-pool task.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        Common.Message.TipMessageManager.ShowMessage("当前已经是最新版本");
                    });
                    return;
                }
                ButtonContent = "检查完成";
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    Common.Helper.PopWindowHelperNew.OpenConfirmMessage("已检查到更新，更新需要交班，是否继续？", (bool choose) =>
                    {
                        if (choose)
                        {
                            SysVersionConfigDAL dal = new SysVersionConfigDAL();
                            // Only the first row named "NewVersionNumber" is looked up and
                            // deleted, and only after the user agrees.
                            var existSysConfigModel = dal.GetVersionConfigEntity().Where(m => m.ConfigName == "NewVersionNumber").FirstOrDefault();
                            if (existSysConfigModel != null)
                            {
                                dal.DeleteNewVersionEntity(existSysConfigModel);
                            }

                            PluginMessage pluginmsg = new PluginMessage()
                            {
                                Message = "update",
                                UniqueMark = "UserExitPlugin"
                            };

                            // Sending this message is the last step taken here; nothing else in
                            // this class reacts to the user's confirmation.
                            MessagerManager.SendMessage(new MainMessage()
                            {
                                Sender = pluginmsg,
                                Type = MessageType.ModuleUpdate
                            });

                        }
                        else
                        {
                            ButtonContent = "检查更新";
                        }
                    });
                });
            }
            catch
            {
                // Any exception from the version query or the parse is swallowed; only the caption
                // is reset and no message is shown.
                ButtonContent = "检查更新";
            }
        }
        public string VersionInfo { get { return versionInfo; } set { versionInfo = value; RaisePropertyChanged("VersionInfo"); } }
        public string ButtonContent { get { return buttonContent; } set { buttonContent = value; RaisePropertyChanged("ButtonContent"); } }

        private SysConfigEntity SysConfigModel { get; set; }


    }
}
