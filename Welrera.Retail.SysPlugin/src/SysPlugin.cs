/*
 * Exposes the settings module to the host as an IPlugin: a fixed name, an icon read from disk, one
 * MainNew view built in the constructor, and a keyboard action registered in Init that wraps that
 * same view. ReceiveMessage acts as a text command channel. Depending on the text it clears data,
 * reinitialises the system configuration, forwards a steel-config request, launches the upgrade
 * client or resets the store binding. The update and reset commands end the current process after
 * starting a helper executable. Init relies on the constructor having already stored a MainNew in
 * view, because it casts that field.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Reflection;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Model;
using System.Collections.Generic;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.SysPlugin.View;
using Welrera.Retail.SysPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
namespace Welrera.Retail.SysPlugin
{
    public class SysPlugin : IPlugin
    {
        #region 插件显示相关

        /// <summary>
        /// 插件名
        /// </summary>
        public string Name
        {
            get { return "设置"; }
        }

        /// <summary>
        /// 插件图标
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                // The icon is resolved next to the plugin assembly rather than the working
                // directory, and a new BitmapImage is built on every get.
                var filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Icon\\icon.png";
                return new BitmapImage(new Uri(filePath, UriKind.RelativeOrAbsolute));
            }
        }

        FrameworkElement view = null;
        public SysPlugin()
        {
            // This is the single view instance for the plugin's lifetime; View returns it and Init
            // casts it back to MainNew.
            this.view = new MainNew();
        }
        /// <summary>
        /// 插件视图
        /// </summary>
        public FrameworkElement View
        {
            get { return this.view; }
        }
        /// <summary>
        /// Commands are matched by exact, case-sensitive text: "clear", "sysconfig", "steelconfig",
        /// "update" and "clearsysinit". Any other value is ignored. A null param throws on ToString.
        /// </summary>
        public void ReceiveMessage(object param)
        {
            if (param.ToString() == "clear")
            {
                // Produces "0|n", where n is the integer value of the UpdateMsgType member; the
                // UpdateSystem message is sent before ClearAll starts.
                var msg = string.Format("{0}|{1}", 0, (int)UpdateMsgType.更新数据库表);
                //打开启动新增界面
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>(msg, MessengerEnum.UpdateSystem);
                new SysBiz().ClearAll();
            }
            else if (param.ToString() == "sysconfig")//关闭数也清系统配置,初始化
            {
                SysConfigManager.InitSysConfig();
            }
            else if (param.ToString() == "steelconfig")
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>(string.Empty, MessengerEnum.SteeConfigSetting);
            }
            else if (param.ToString() == "update")
            {
                var msg = string.Format("{0}|{1}", 0, (int)UpdateMsgType.更新数据库表);
                //打开启动新增界面
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>(msg, MessengerEnum.UpdateSystem);
                //这里需要重启客户端 执行更新程序
                try
                {

                    string clouppath = AppDomain.CurrentDomain.BaseDirectory;

                    System.Diagnostics.Process proc = new System.Diagnostics.Process();

                    // The upgrade client is resolved under the Upgrade folder of the application
                    // base directory and started hidden, with all three standard streams
                    // redirected.
                    var psi = new System.Diagnostics.ProcessStartInfo(Path.Combine(clouppath, @"Upgrade\Welrera.Retail.Upgrade.Client.exe"));
                    psi.UseShellExecute = false;
                    psi.RedirectStandardOutput = true;
                    psi.RedirectStandardError = true;
                    psi.RedirectStandardInput = true;
                    psi.CreateNoWindow = true;
                    proc.StartInfo = psi;
                    proc.Start();

                    // The client process terminates as soon as Start has returned for the upgrade
                    // executable.
                    Environment.Exit(Environment.ExitCode);

                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("出现异常,重启客户端失败", ex);
                    // If starting fails, the error is logged and rethrown, so Exit is never
                    // reached and the caller receives the exception.
                    throw ex;
                }

            }
            else if (param.ToString() == "clearsysinit")
            {
                // 重置门店：交班后清除本机的门店收银台绑定，重启后登录重新选择门店
                new SysBiz().ClearSysInit();
                try
                {
                    // Unlike the update branch, the restart helper sits directly in the base
                    // directory and is launched through the static Process.Start.
                    var psi = new System.Diagnostics.ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Welrera.Retail.Restart.Client.exe"));
                    psi.UseShellExecute = false;
                    psi.RedirectStandardOutput = true;
                    psi.RedirectStandardError = true;
                    psi.RedirectStandardInput = true;
                    psi.CreateNoWindow = true;
                    System.Diagnostics.Process.Start(psi);
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("重置门店，重启客户端失败", ex);
                }
                finally
                {
                    // Because Exit sits in finally, the process ends even when the restart helper
                    // could not be started; that failure is only logged.
                    Environment.Exit(Environment.ExitCode);
                }
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            try
            {
                // Registers the settings popup with the keyboard manager under its label; a
                // failure is logged and swallowed, so plugin loading carries on.
                KeyboardManager.Instance.DoRegisterAction(new SysPluginAction((MainNew)this.view), "设置");
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("初始化系统设置出错+" + ex.Message, ex);
            }
        }


        #endregion

        public PluginType Type
        {
            get
            {
                return PluginType.SysPlugin;
            }
        }

        public IList<PluginFunc> Funcs
        {
            get { return null; }
        }



        public int Index
        {
            get { return 10000; }
        }



        public string PluginUniqueMark
        {
            get
            {
                return "SysPlugin";
            }
        }

        public void ChangeVisible(FrameworkElement fe = null)
        {

        }
    }
}
