/*
 * Backs the shift-handover screen. The constructor loads every summary once, through WorkShiftBiz
 * and WorkShiftsModel, for the logged-in user's shift, and the view binds to the resulting plain
 * properties. EndWorkShift asks for confirmation and closes the shift. It then either hands a
 * reset request to SysPlugin or broadcasts ClearPlugins, which MainNew answers by focusing its
 * exit button. Enable switches the single ExitCommand from closing the shift to shutting down the
 * application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.ExitPlugin.Model;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.ExitPlugin.ViewModel
{
    /// <summary>
    /// 交班视图模型：本班次的销售、收款、储值和钱箱数据，EndWorkShift 交班
    /// </summary>
    public class WorkShiftsViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts true, so the first use of ExitCommand or F5 closes the shift rather than exiting.
        /// </summary>
        private bool enable = true;

        public WorkShiftsViewModel()
        {
            // 交班前为交班，交班后为退出系统
            ExitCommand = new RelayCommand(() =>
            {
                // Enable is read when the command runs, not when it is built, so the same command
                // changes behaviour after a successful close.
                if (Enable)
                {
                    EndWorkShift();
                }
                else
                {
                    Application.Current.Shutdown();
                }
            });
            // Runs synchronously in the constructor, so creating the view model queries the
            // database before MainNew sets it as DataContext.
            LoadWorkShift();
        }

        #region 属性
        /// <summary>
        /// 应有现金
        /// </summary>
        public decimal CashTotal { get; set; }
        /// <summary>
        /// These summaries raise no change notification. In this class they are set only in
        /// LoadWorkShift, which runs before binding.
        /// </summary>
        public int SalesCount { get; set; }
        public decimal SalesToday { get; set; }
        /// <summary>
        /// 优惠
        /// </summary>
        public decimal Privileges { get; set; }
        public int AllSaleCount { get; set; }
        public decimal AllSaleTotal { get; set; }
        public int ReturnCount { get; set; }
        public decimal ReturnTotal { get; set; }
        public int ChangeCount { get; set; }
        public decimal ChangeTotal { get; set; }
        /// <summary>
        /// 储值消费
        /// </summary>
        public int BalanceCount { get; set; }
        public decimal BalanceTotal { get; set; }
        public int BalanceReturnCount { get; set; }
        public decimal BalanceReturnTotal { get; set; }
        /// <summary>
        /// 钱箱存入合计
        /// </summary>
        public decimal InCashTotal { get; set; }
        /// <summary>
        /// 钱箱取出合计
        /// </summary>
        public decimal OutCashTotal { get; set; }
        /// <summary>
        /// 各收款方式的收款
        /// </summary>
        public List<OrderPaymentsEntity> PaymentsList { get; set; }
        /// <summary>
        /// 登录时段
        /// </summary>
        public string WorkTime { get; set; }
        /// <summary>
        /// 收银员(收银台)
        /// </summary>
        public string Employee { get; set; }
        /// <summary>
        /// MainNew sets this to its orders grid right after construction, so it is still null while
        /// LoadWorkShift runs.
        /// </summary>
        public DataGrid WorksGrid { get; set; }

        /// <summary>
        /// 未交班时为 true
        /// </summary>
        public bool Enable
        {
            get { return enable; }
            set
            {
                enable = value;
                RaisePropertyChanged("Enable");
            }
        }

        public RelayCommand ExitCommand { get; private set; }
        #endregion

        /// <summary>
        /// 汇总当前班次的数据
        /// </summary>
        private void LoadWorkShift()
        {
            // The current user's WorkId and CompanyID select the shift, and every figure below
            // comes from that one shift.
            var biz = new WorkShiftBiz(CurrentAuthHelper.CurrentUser.WorkId, CurrentAuthHelper.CurrentUser.CompanyID);
            var order = biz.GetOrderToday();
            CashTotal = order.CashTotal;
            SalesCount = order.SaleCount;
            SalesToday = order.SaleTotal;
            Privileges = order.Privileges;
            AllSaleCount = order.AllSaleCount;
            AllSaleTotal = order.AllSaleTotal;
            ReturnCount = order.ReturnCount;
            ReturnTotal = order.ReturnTotal;
            ChangeCount = order.ChangeCount;
            ChangeTotal = order.ChangeTotal;
            BalanceCount = order.BalanceCount;
            BalanceTotal = order.BalanceTotal;
            BalanceReturnCount = order.BalanceReturnCount;
            BalanceReturnTotal = order.BalanceReturnTotal;
            PaymentsList = biz.GetOrderPaymentsEntities();

            // Type 为 false 是存入，true 是取出（钱箱取款写 true，与 LoginBiz.CloseWork 一致）
            var cashEntities = biz.GetCashEntities();
            // A sum over an empty sequence is 0, so a shift with no cash-box entries shows 0 in
            // and 0 out. Deposits of 100 and 50 with one withdrawal of 30 give 150 in and 30 out.
            InCashTotal = cashEntities.Where(o => !o.Type).Sum(o => o.Cash);
            OutCashTotal = cashEntities.Where(o => o.Type).Sum(o => o.Cash);

            var workInfo = new WorkShiftsModel().GetCurrentWorkInfo();
            // The range runs from the shift's start to the moment the screen loads, in yyyy-MM-dd
            // HH:mm form on both sides of a tilde.
            WorkTime = workInfo.StartTime.ToString("yyyy-MM-dd HH:mm") + "~" + DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            Employee = String.Format("{0}({1})", workInfo.ETypeName, workInfo.PosName);
        }

        /// <summary>
        /// 交班：确认后关闭班次，清空插件
        /// </summary>
        public void EndWorkShift()
        {
            PopWindowHelperNew.OpenConfirmMessage("确定要交班吗？", ok =>
            {
                if (!ok) return;
                // Cleared before CloseWork so that neither F5 in MainNew, which checks Enable, nor
                // ExitCommand can start a second close while this one runs. Any result of zero or
                // less restores it so the user can retry.
                Enable = false;
                if (new WorkShiftsModel().CloseWork(this) <= 0)
                {
                    Enable = true;
                    return;
                }
                // 重置门店发来的交班（"ok"）：交班后由设置插件清除本机门店绑定并重启客户端
                if (UserExitPlugin.IsCallBack && UserExitPlugin.CallbackParam == "ok")
                {
                    // In this branch the message-hub connection is disposed before SysPlugin is
                    // asked to clear, and the method returns without broadcasting ClearPlugins.
                    MessageCenter.Client.MessageCenterHub.Instance.ConnectDispose();
                    MessagerManager.SendMessage(new MainMessage { Sender = new PluginMessage { Message = "clearsysinit", UniqueMark = "SysPlugin" }, Type = MessageType.PluginMessage });
                    return;
                }
                // Reached only after a successful close. Enable stays false, so the next
                // ExitCommand shuts the application down.
                Messenger.Default.Send<string>(string.Empty, MessengerEnum.ClearPlugins);
            });
        }
    }
}
