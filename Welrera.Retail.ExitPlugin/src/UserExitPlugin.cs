/*
 * Hand-over ("交班") plugin for the retail client. The constructor captures the current user's
 * company and work id and registers a shortcut action that opens the Main view through a
 * MainTypeMessage; Init resets the static callback state and creates MainNew as the plugin's View.
 * ReceiveMessage dispatches on string commands. Most commands first close the shift through
 * GetCloseModel and only go on when it reports a positive count: they disconnect the message hub,
 * then either notify SysPlugin or show a forced-logout prompt that ends in Restart. Restart
 * launches the restart client and exits the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Model;
using Welrera.Retail.ExitPlugin.DB;
using Welrera.Retail.ExitPlugin.Model;
using Welrera.Retail.ExitPlugin.View;
using Welrera.Retail.ExitPlugin.ViewModel;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Common.Business;
using System.IO;
using Welrera.Retail.Common.Helper;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Messaging;
using Welrera.Retail.Common.CommonEnums;
using System.Threading.Tasks;
using System.Diagnostics;


namespace Welrera.Retail
{
    /// <summary>
    /// 交班插件
    /// </summary>
    public class UserExitPlugin : IPlugin
    {
        /// <summary>
        /// Both ids are read once in the constructor from the current user and are not refreshed
        /// afterwards.
        /// </summary>
        string companyId;
        string workId;
        /// <summary>
        /// 初始化一个<see cref="UserExitPlugin"/>类型的新实例
        /// </summary>
        public UserExitPlugin()
        {
            this.companyId = CurrentAuthHelper.CurrentUser.CompanyID;
            this.workId = CurrentAuthHelper.CurrentUser.WorkId;
          
            // Every construction registers a new UserExitPluginAction under the name 交班.
            KeyboardManager.Instance.DoRegisterAction(new UserExitPluginAction(), "交班");
        }

        #region IPlugin 成员

        public string Name
        {
            get { return "交班"; }
        }

        public ImageSource Icon
        {
            get
            {
                // The path is the executing assembly's folder plus Icon\icon.png, and each get
                // builds a new BitmapImage.
                string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+@"\Icon\icon.png";
                return new System.Windows.Media.Imaging.BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
            }
        }

        private FrameworkElement _view;
        public FrameworkElement View
        {
            get { return _view; }
        }
        /// <summary>
        /// Fills a fresh view model with today's order totals, the payment list, the shift time
        /// span and the employee label, then passes it to CloseWork. The returned count is what
        /// callers test with &gt; 0 before disconnecting.
        /// </summary>
        private int GetCloseModel()
        {
            WorkShiftsViewModel vm = new WorkShiftsViewModel();
            WorkShiftsEntity workinfo = new WorkShiftsModel().GetCurrentWorkInfo();
            WorkShiftBiz biz = new WorkShiftBiz(this.workId, this.companyId);
            var orderlist = biz.GetOrderToday();
            vm.CashTotal = orderlist.CashTotal;
            vm.SalesCount = orderlist.SaleCount;
            vm.SalesToday = orderlist.SaleTotal;
            vm.Privileges = orderlist.Privileges;

            vm.AllSaleCount = orderlist.AllSaleCount;
            vm.AllSaleTotal = orderlist.AllSaleTotal;
            vm.ReturnCount = orderlist.ReturnCount;
            vm.ReturnTotal = orderlist.ReturnTotal;
            vm.BalanceCount = orderlist.BalanceCount;
            vm.BalanceTotal = orderlist.BalanceTotal;
            vm.BalanceReturnCount = orderlist.BalanceReturnCount;
            vm.BalanceReturnTotal = orderlist.BalanceReturnTotal;

            vm.PaymentsList = biz.GetOrderPaymentsEntities();
            // Both ends are formatted to the minute and joined as start~now, with now taken at
            // close time.
            vm.WorkTime = workinfo.StartTime.ToString("yyyy-MM-dd HH:mm") + "~" + DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            // Produces ETypeName followed by PosName in parentheses.
            vm.Employee = String.Format("{0}({1})", workinfo.ETypeName, workinfo.PosName);
           var count= new WorkShiftsModel().CloseWork(vm);
           return count;

        }
      /// <summary>
      /// 获取上次交班的钱
      /// </summary>
      /// <returns></returns>
        public decimal GetTotalCash()
        {
            WorkShiftsDBNew da = new WorkShiftsDBNew();
            OrderModel orderlist = new OrderModel();
            // Payments are fetched with company, work id and the fixed argument 13, and only
            // entries whose FullName is 现金 are summed.
            List<OrderPaymentsEntity> list = da.GetOrderPaymentsEntities(companyId, workId, 13);
            decimal totalCash = list.Where(o => o.FullName == "现金").Sum(o => o.Total); //现金支付合计
            decimal preFeeToday = da.GetPreFeeToday(workId, companyId);//实缴金额
            List<OrderEntity> orderedit = da.GetOrderCash(this.companyId, this.workId);
            decimal totalchange = orderedit.Sum(o => o.CashTotal); //找零
          
            // Example: change 20 plus prefee 500 minus cash 300 gives 220. The OrderModel only
            // carries this value back out.
            orderlist.CashTotal = totalchange+preFeeToday-totalCash;
            return orderlist.CashTotal;

        }

        public void ReceiveMessage(object param)
        {
            // param.ToString() is called before any check, so param must not be null. Every branch
            // compares the same string, so at most one branch acts.
            if (param.ToString() == "update")
            {
                // The shift is closed before the update is forwarded. If CloseWork returns 0, no
                // message is sent and the connection stays open.
                var count = GetCloseModel();
                if (count > 0)
                {
                    MessageCenter.Client.MessageCenterHub.Instance.ConnectDispose();
                    // The 2 s pause blocks the calling thread between disposing the hub connection
                    // and notifying SysPlugin.
                    System.Threading.Thread.Sleep(2000);
                    PluginMessage pm = new PluginMessage();
                    pm.Message = "update";
                    // UniqueMark selects SysPlugin as the receiver of this update request.
                    pm.UniqueMark = "SysPlugin";
                    MainMessage msgMessage = new MainMessage();
                    msgMessage.Sender = pm;
                    msgMessage.Type = MessageType.PluginMessage;
                    MessagerManager.SendMessage(msgMessage);
                }
            }
            else
            {
                //关于退出系统的需求规则： 所有退出系统的操作都需要自动进行交班操作

                if (param.ToString() == "ok"){
                    // "ok" (重置门店) only records the callback in the static fields; the hand-over
                    // reads it when it closes (WorkShiftsViewModel.EndWorkShift).
                    iscallback = true;
                    callbackParam = param.ToString();
                }
                if (param.ToString() == "loginout")
                {
                    // As with the other logout commands, a count of 0 means nothing else happens:
                    // no disconnect and no prompt.
                    var count=GetCloseModel();
                    if (count > 0)
                    {
                        MessageCenter.Client.MessageCenterHub.Instance.ConnectDispose();
                        LoginOut();
                    }
                }
                //添加下线重登录判断
                if (param.ToString() == "loginoutPos")
                {
                    var count = GetCloseModel();
                    if (count > 0)
                    {
                        MessageCenter.Client.MessageCenterHub.Instance.ConnectDispose();
                        LoginOutPos();
                    }
                }


                //系统重建，直接下线
                if (param.ToString() == "loginoutflag")
                {
                    // loginoutflag skips the shift close and disconnects unconditionally.
                    MessageCenter.Client.MessageCenterHub.Instance.ConnectDispose();
                    LoginOutFlag();
                }
                //添加停用收银台下线提醒
                if (param.ToString() == "stopPos")
                {
                    var count = GetCloseModel();
                    if (count > 0)
                    {
                        MessageCenter.Client.MessageCenterHub.Instance.ConnectDispose();
                        StopPos();
                    }
                }
                //添加门店停用，下线提醒
                if (param.ToString() == "stopStore")
                {
                    var count = GetCloseModel();
                    if (count > 0)
                    {
                        MessageCenter.Client.MessageCenterHub.Instance.ConnectDispose();
                        StopStore();
                    }
                     
                }
                

            }
        }
        /// <summary>
        /// 停用门店，下线提醒
        /// </summary>
        private void StopStore()
        {
            // The prompt is shown on the UI thread. Its callback ignores reg, waits 2 s and then
            // restarts.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                PopWindowHelperNew.OpenMessage("登录的门店已被停用，您被强制下线！", delegate(bool reg) { System.Threading.Thread.Sleep(2000);Restart(); });
            });
        }

        private void StopPos()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                PopWindowHelperNew.OpenMessage("登录的收银台已被删除或停用，您被强制下线！", delegate(bool reg) { System.Threading.Thread.Sleep(2000); Restart(); });
            });
        }

        private  void LoginOut()
        {
            // The Task only queues the prompt from a thread-pool thread. It is not awaited, so
            // LoginOut returns before the prompt appears.
            Task st = Task.Factory.StartNew(() =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    PopWindowHelperNew.OpenMessage("此账号检测到已在其他设备登录，您已被迫下线", delegate(bool reg) { System.Threading.Thread.Sleep(2000); Restart(); });
                });
            });

        }
        //系统首页重建后返回
        private void LoginOutFlag()
        {
            Task st = Task.Factory.StartNew(() =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Unlike the other prompts, this callback restarts with no 2 s pause.
                    PopWindowHelperNew.OpenMessage("系统正在重建，您已被迫下线", delegate(bool reg) { Restart(); });
                });
            });

        }

       private void LoginOutPos()
        {
            Task st = Task.Factory.StartNew(() =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The message includes the POS name of the current user at the moment the
                    // prompt is built.
                    PopWindowHelperNew.OpenMessage("收银台："+CurrentAuthHelper.CurrentUser.PosName+",检测到已在其他设备登录，您已被迫下线", delegate(bool reg) { System.Threading.Thread.Sleep(2000);Restart(); });
                });
            });

        }
        /*
         *  生成并启动一个独立进程，然后退出当前程序
         */
        void Restart()
        {
            try
            {
               
                // "0|2" is broadcast as SysMessageChanged before the restart client is launched.
                string message = string.Format("{0}|{1}",0,2);
                Messenger.Default.Send(message, MessengerEnum.SysMessageChanged);

                string pluginDir = AppDomain.CurrentDomain.BaseDirectory;
                Process p = new Process();

                 // The restart client is started from the application base directory with no
                 // window and all three standard streams redirected.
                 ProcessStartInfo start = new ProcessStartInfo(Path.Combine(pluginDir, "Welrera.Retail.Restart.Client.exe"));
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                start.RedirectStandardInput = true;
                start.CreateNoWindow = true;
                p.StartInfo = start;
                p.Start();
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("被迫下线，出现异常,重启客户端失败", ex);
            }
            finally
            {
                // The finally block exits the process whether or not the restart client started,
                // using the current Environment.ExitCode.
                Environment.Exit(Environment.ExitCode);
            }
        }


        public void Init()
        {
            // The callback fields are static, so Init clears them for every instance, not only
            // this one.
            iscallback = false;
            callbackParam = string.Empty;
            // View stays null until Init has been called.
            _view = new ExitPlugin.View.MainNew();
           

        }

        public PluginType Type
        {
            get { return PluginType.Tool; }
        }

        public IList<PluginFunc> Funcs
        {
            get
            {
                // Callers get null here, not an empty list.
                return null;
            }
        }

        /// <summary>
        /// Set only by ReceiveMessage("ok") and cleared by Init. Read through IsCallBack and
        /// CallbackParam.
        /// </summary>
        private static bool iscallback = false;
        private static string callbackParam = string.Empty;

        public int Index
        {
            // Fixed position value 5 reported to the plugin host.
            get { return 5; }
        }

        public string PluginUniqueMark
        {
            get { return "UserExitPlugin"; }
        }

        public static bool IsCallBack
        {
            get { return iscallback; }
        }

        public static string CallbackParam
        {
            get { return callbackParam; }
        }
        #endregion


        #region IPlugin 成员


        /// <summary>
        /// The parameter is ignored and no visibility change is made.
        /// </summary>
        public void ChangeVisible(FrameworkElement fe = null)
        {
        }

        #endregion
    }

    /// <summary>
    /// 系统退出快捷键
    /// </summary>
    public class UserExitPluginAction : BaseAction
    {
        public UserExitPluginAction()
            : base()
        {
            // Each invocation builds a new Main view with no data context and sends it as a
            // MainTypeMessage named 交班. This differs from Init, which uses MainNew.
            this.Action = new Action<object>((UI) =>
            {
                ChangeViewEntity entity = new ChangeViewEntity();
                entity.View = new Main();
                entity.Name = "交班";
                MainMessage msgMessage = new MainMessage();
                msgMessage.Type = MessageType.MainTypeMessage;
                msgMessage.Sender = entity;
                MessagerManager.SendMessage(msgMessage);

            });
        }
    }
}
