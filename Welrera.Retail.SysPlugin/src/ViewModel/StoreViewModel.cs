/*
 * Resets the store information once the user confirms. After the user agrees, it closes the
 * confirmation window and sends the shift-handover plugin to run. It then backs up the local
 * database file and, only if the copy succeeds, tells the user-exit plugin to proceed. A failed
 * backup shows a message and stops before the exit step.
 */
using System;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.IO;
using Welrera.Retail.Common;

namespace Welrera.Retail.SysPlugin.ViewModel
{
    public class StoreViewModel : ViewModelBase
    {
        public RelayCommand ClearCommand { get; private set; }

        public StoreViewModel()
        {
            RegisterCommand();
        }

        void RegisterCommand()
        {
            ClearCommand = new RelayCommand(DoClear);
        }

        void DoClear()
        {
            // The callback argument is the user's answer. Declining does nothing; on agreement the
            // dialog is closed before the reset work starts.
            PopWindowHelperNew.OpenConfirmMessage("重置门店信息必须同时交班，并且清空本 \r\n地商品数据 是否继续？",
                args =>
                {
                    if (!args) return;
                    PopWindowHelperNew.CloseLastWindow();
                    ChangeStoreInfo();
                }
            );
        }

        void ChangeStoreInfo()
        {
            //交班
            var shift_plugin = PluginManager.Instance.GetPlugins().Find(o => o.Name == "交班");
            // Find returns null when no plugin has that name, and the message is then sent with a
            // null Sender.
            MessagerManager.SendMessage(new MainMessage { Sender = shift_plugin, Type = MessageType.Plugin });


            //备份数据库
            var dbpath = Environment.CurrentDirectory + "\\assets\\BFRetail.db";
            // The timestamp to the second keeps backup names distinct, for example
            // MiraDex20240101093000_bak.db. File.Copy throws if the target already exists.
            var dbbackpath = Environment.CurrentDirectory + string.Format("\\assets\\MiraDex{0}_bak.db", DateTime.Now.ToString("yyyyMMddHHmmss"));
            try
            {
                // Both paths depend on Environment.CurrentDirectory, not on where the executable
                // sits.
                System.IO.File.Copy(dbpath, dbbackpath);
            }
            catch(Exception exp)
            {
                // The backup failure is shown to the user, who is asked to run as administrator.
                // The error and both paths are logged, and the method returns so the exit message
                // is never sent.
                TipMessageManager.ShowMessage("系统重建备份失败，请确认以管理员方式运行软件");
                Loger.WriteLog(exp.Message);
                Loger.WriteLog(dbpath);
                Loger.WriteLog(dbbackpath);
                return;
            }

            var pluginmessage = new PluginMessage { Message = "ok", UniqueMark = "UserExitPlugin" };
            MessagerManager.SendMessage(new MainMessage { Sender = pluginmessage, Type = MessageType.PluginAction });
        }
    }
}
