/*
 * View model for the new-version dialog: it builds a text showing the local and server versions
 * and the change list, and it handles confirm, cancel and close. Confirm and cancel first rewrite
 * the NewVersionNumber row that GetNewVersion reads to skip a version, saving the server version
 * there only when chkTip is ticked. Confirm then starts the upgrade program, requesting elevation
 * when the user is not an administrator, calls the callback with true and exits the process.
 * Cancel calls the callback with false. When the server marks the version IsUpgrade, the cancel
 * button is hidden.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using CentralApiSdk.Response;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;


namespace Welrera.Retail.Client.ViewModel
{
    public class UpgradeMessageViewModel: ViewModelBase
    {
        private string verMessage;
        public string VerMessage
        {
            get { return verMessage; }
            set { verMessage = value; RaisePropertyChanged("VerMessage"); }
        }

        private Visibility cancelVisibility;
        public Visibility CancelVisibility
        {
            get { return cancelVisibility; }
            set { cancelVisibility = value; RaisePropertyChanged("CancelVisibility"); }
        }


        public RelayCommand<Object> ConfirmUpdateCommand
        {
            get;
            private set;
        }

        public RelayCommand<Object> CancelUpdateCommand
        {
            get;
            private set;
        }

        public RelayCommand<Object> CloseCommand
        {
            get;
            private set;
        }

        //回调
        private Action<bool> callAction=null;

        /// <summary>
        /// chkTip is assigned from outside; GetCheckBoxMsg reads IsChecked.Value, so the box must
        /// be set and not indeterminate before confirm or cancel runs.
        /// </summary>
        public CheckBox chkTip = null;
        ClientVersionResponse response = null;
        public UpgradeMessageViewModel(ClientVersionResponse response, SysConfigEntity   verModel,Action<bool> callAction)
        {
            this.callAction = callAction;
            this.response = response;
            RegisterMVVMCommand();

            // This writes the backing field, not the property, so no PropertyChanged is raised for
            // CancelVisibility here.
            if (response.IsUpgrade) cancelVisibility = Visibility.Hidden;

            GetVersionMsg(response, verModel);
        }

        private void RegisterMVVMCommand()
        {
            ConfirmUpdateCommand = new RelayCommand<object>((args) =>
            {
                GetCheckBoxMsg();
                var proc = new Process();
                // The upgrade program's path is built from the current working directory, not from
                // the executable's folder.
                var startInfo=new ProcessStartInfo(Environment.CurrentDirectory + "\\Upgrade\\Welrera.Retail.Upgrade.Client.exe");
                      startInfo.UseShellExecute = false;
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                    startInfo.RedirectStandardInput = true;
                    startInfo.CreateNoWindow = true;
                    proc.StartInfo = startInfo;

                    var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                    var principal = new System.Security.Principal.WindowsPrincipal(identity);
             // Without administrator rights, the process starts through the shell with the runas
             // verb. That verb needs UseShellExecute, which in turn rules out the stream
             // redirection set above.
             if(!principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
              {
                   
                            proc.StartInfo.UseShellExecute = true;
                            proc.StartInfo.RedirectStandardOutput = false;
                            proc.StartInfo.RedirectStandardError = false;
                            proc.StartInfo.RedirectStandardInput = false;
                            proc.StartInfo.Verb = "runas";
                   
              }
                    proc.Start();

                 

                if (callAction != null)
                {
                    callAction(true);
                }
              
                // The process exits right after starting the upgrade program, which keeps running
                // on its own; callAction runs before the exit.
                Environment.Exit(Environment.ExitCode);

            });

            CancelUpdateCommand = new RelayCommand<object>((args) =>
            {
                GetCheckBoxMsg();
                if (callAction != null)
                {
                    callAction(false);
                }
            });

            CloseCommand = new RelayCommand<object>((args) =>
            {
                // Close shuts down the whole application, not just this dialog.
                Application.Current.Shutdown();
            });
        }

        /// <summary>
        /// 获取checkBox的选择信息
        /// </summary>
        private void GetCheckBoxMsg()
        {
            // Any earlier skip record is deleted first, so leaving the box unticked clears a
            // previous skip.
            var versionBiz=new SysVersionConfigDAL();
            var entity = versionBiz.GetVersionConfigEntity().Where(m => m.ConfigName == "NewVersionNumber").FirstOrDefault();
            if(entity!=null)
            {
              versionBiz.DeleteNewVersionEntity(entity);
            }

           
            // With no response, the old record is still deleted but nothing new is saved.
            if (response == null)
            {
                return;
            }

            if (chkTip.IsChecked.Value)
            {
                entity = new SysConfigEntity();
                entity.ID = Cuid.NewCuid();
                entity.ConfigName = "NewVersionNumber";
                // The skip record keeps the numeric version for comparison and the display version
                // text in ConfigComment.
                entity.ConfigValue = response.VersionNumber.ToString();
                entity.ConfigComment = response.Version;
                entity.ModifiedTime = DateTime.Now;
                versionBiz.UpdateVersionConfig(entity);
            }
        }

        private void GetVersionMsg(ClientVersionResponse response, SysConfigEntity verModel)
        {
            // If either value is missing, only an error text is shown.
            if (response == null || verModel == null)
            {
                VerMessage = "获取新版本描述信息出错！";
                return;
            }

            var msg = new StringBuilder();
            // The description is split on both full-width and ASCII semicolons and empty pieces
            // are dropped, e.g. "fix A；add B;" yields two lines, each printed with a full-width
            // semicolon.
            var strSplit = response.Description.Split(new char[] { '；', ';' }, StringSplitOptions.RemoveEmptyEntries);

            // The local version shown is the ConfigComment of the VersionNumber row, while the
            // server side shows its Version text.
            msg.Append(string.Format("\r\n本地版本：{0}\r\n",verModel.ConfigComment));
            msg.Append(string.Format("\r\n服务器端新版本：{0}\r\n",response.Version));
            msg.Append("--------------------------------------------------------------\r\n");
            msg.Append("版本更新内容如下：\r\n\r\n");

            if (strSplit != null)
            {
                for (int i = 0; i < strSplit.Length; i++)
                {
                    msg.Append(string.Format("{0}；\r\n",strSplit[i]));
                }
            }

            VerMessage = msg.ToString();
        }
    }
}
