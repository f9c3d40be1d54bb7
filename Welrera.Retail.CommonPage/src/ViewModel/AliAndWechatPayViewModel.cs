/*
 * Runs a face-to-face Alipay or WeChat barcode payment for one order and reports the outcome
 * through the caller's callback. The constructor fills the bound texts from the payment entity,
 * which is kept in a static field shared by all instances. OkCommand validates the input, sets
 * Handling as a lock and starts an STA thread that calls DoPay. DoPay's true or false result then
 * passes through the view's dispatcher to a delegate that, on success, calls the callback and
 * closes the last window. While a payment runs, a DispatcherTimer counts PayMsg down from 60
 * seconds. A waiting-for-password reply makes DoPay query the order status after five seconds, and
 * CheckCommand runs the same query on demand.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Entity.F2fPay;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using GalaSoft.MvvmLight.Command;

namespace Welrera.Retail.CommonPage.ViewModel
{
    public class AliAndWechatPayViewModel : SelectorBaseViewModel
    {
        #region 属性
        public VchTypes orderType;
        public bool isBillReturn = false;
        public bool isCombo = false;
        /// <summary>
        /// View controls set by the code-behind. txtNumber is focused on validation errors and by
        /// EnterTotalCommand, and checkBtn shows the status-check countdown.
        /// </summary>
        public TextBox txtTotal;
        public TextBox txtNumber;
        /// <summary>
        /// Because this field is static, every instance reads and writes the entity of the most
        /// recently constructed view model.
        /// </summary>
        private static OrderPayEntity orderPayEntity;
        public Button inputBtn;
        public Button checkBtn;
        /// <summary>
        /// Payment label used in the year-end error text built by CheckOrderPay.
        /// </summary>
        public string f2fPayName;
        /// <summary>
        /// These names are matched against the F2F pay list's TenantName and the query result's
        /// ApiType to tell WeChat from Alipay.
        /// </summary>
        public static string AppWechatType = "weixinpay";
        public static string AppAliPayType = "alipay";
        /// <summary>
        /// Owning control; its Dispatcher carries DoPay's result back to the UI thread.
        /// </summary>
        private UserControl ui;
        private Thread PayThread;
        private DispatcherTimer tipTimer = null;
        /// <summary>
        /// Seconds left on the countdown. A value equal to TIP_COUNT means no countdown is running,
        /// which is what OkCommand checks before starting a timer.
        /// </summary>
        private int tipCount = 60;
        private const int TIP_COUNT = 60;//weixin过期时间是1min 参考https://pay.weixin.qq.com/wiki/doc/api/micropay_sl.php?chapter=9_34&index=8

        public Action BackAction;

        /// <summary>
        /// Receives DoPay's result on the UI thread.
        /// </summary>
        public delegate void PayDelegate(bool success);
        #endregion

        #region 后台绑定
        private string payMsg;
        private bool btnEnabled;
        private string orderNumber;
        /// <summary>
        /// 支付金额
        /// </summary>
        private string inputTotal;

        private string strTextMsg;
        /// <summary>
        /// 付款码
        /// </summary>
        private string payNumber;

        /// <summary>
        /// Called with the entity on success and with null when the panel is closed without paying.
        /// </summary>
        private Action<OrderPayEntity> callback;

        public string PayMsg
        {
            get { return payMsg; }
            set
            {
                payMsg = value;
                this.RaisePropertyChanged("PayMsg");

            }
        }

        public bool BtnEnabled
        {
            get { return btnEnabled; }
            set
            {
                btnEnabled = value;
                RaisePropertyChanged("BtnEnabled");
            }
        }
        public string OrderNumber
        {
            get { return orderNumber; }
            set
            {
                orderNumber = value;
                this.RaisePropertyChanged("OrderNumber");
            }
        }

        public string InputTotal
        {
            get { return inputTotal; }
            set
            {
                inputTotal = value;
                this.RaisePropertyChanged("InputTotal");
            }
        }


        public string StrTextMsg
        {
            get { return strTextMsg; }
            set
            {
                strTextMsg = value;
                this.RaisePropertyChanged("StrTextMsg");
            }
        }

        public string PayNumber
        {
            get { return payNumber; }
            set
            {
                payNumber = value;
                this.RaisePropertyChanged("PayNumber");
            }
        }
        #endregion

        #region command


        /// <summary>
        /// 支付
        /// </summary>
        public RelayCommand<object> EnterOkCommand { get; private set; }

        public RelayCommand<object> CheckCommand { get; private set; }

        /// <summary>
        /// 跳转到付款码输入框
        /// </summary>
        public RelayCommand<object> EnterTotalCommand { get; set; }

        public RelayCommand<object> EscCommand { get; set; }

        #endregion

        #region built
        public AliAndWechatPayViewModel(string payName, OrderPayEntity payEntity,string payCode, Action<OrderPayEntity> callback, UserControl usercontrol, bool isNewOrder)
        {
            // Only a payName exactly equal to "微信支付" selects the WeChat prompt and label; any
            // other name gets the Alipay ones. A union-pay entity overrides both below.
            StrTextMsg = payName == "微信支付" ? "请录入买家微信手机端的付款码" : "请录入买家支付宝手机端的付款码";
            f2fPayName = payName == "微信支付" ? "微信支付" : "支付宝支付";

            if (payEntity.IsUnionPay)
            {
                StrTextMsg = "请录入买家微信/支付宝手机端付款码";
                f2fPayName = "聚合支付";
            }

            OrderNumber = payEntity.OutTradeNo;
            // This is the entity's amount text; CheckInfo later parses it as a decimal.
            InputTotal = payEntity.TotalAmount;
            PayMsg = "";
            orderPayEntity = payEntity;
            PayNumber = payCode;
            this.callback = callback;
            BtnEnabled = true;
            ui = usercontrol;//所属控件
            RegisterMVVMCommand();
        }

        #endregion

        #region private methods

        //校验是否输入完整

        private string CheckInfo()
        {
            // The checks run in order and the first failure wins: no server connection, then a
            // blank payment code, then an amount of zero or less. An empty string means every
            // check passed.
            if (!ClientUtils.ServerConnected())
            {
                return "离线不支持微信/支付宝付款，请用其他付款方式！";
            }
            if (string.IsNullOrWhiteSpace(PayNumber))
            {
                return "请输入支付码";
            }
            // InputTotal must be a decimal string here: decimal.Parse throws on empty or
            // non-numeric text, and this method has no catch.
            decimal total = decimal.Parse(InputTotal);
            if (total <= 0)
            {
                return "金额必须大于0";
            }
            return "";
        }

        /// <summary>
        /// 确认支付
        /// </summary>
        public void OkCommand()
        {
            //验证
            string msg = CheckInfo();
            // On a validation failure, the message is shown and focus returns to the payment-code
            // box so the code can be entered again.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                TipMessageManager.ShowMessage(msg);
                txtNumber.Focus();
                return;
            }
            HandleString = "用户正在支付，不能进行其他操作";
            // Handling is the lock against a second payment while one is running; DoPay clears it
            // in its finally block.
            if (Handling)
            {
                TipMessageManager.ShowMessage(this.HandleString);
                return;
            }
            PayMsg = "请等待用户支付。。。";
            Handling = true;//锁定
            // Runs on the UI thread with DoPay's result. A false result does nothing here, because
            // DoPay has already written the reason into PayMsg.
            PayDelegate dele = (success) =>
            {
                if (success)
                {
                    callback.Invoke(orderPayEntity);
                    PopWindowHelperNew.CloseLastWindow();
                }
            };

            //启动支付线程
            PayThread = new Thread(() =>
            {
                // DoPay() is evaluated as the argument to Invoke, so the payment itself runs on
                // this pay thread and only the delegate runs on the UI thread.
                ui.Dispatcher.Invoke(dele, DoPay());
            });
            PayThread.IsBackground = true;
            PayThread.SetApartmentState(ApartmentState.STA);
            PayThread.Start();

            // Starts the countdown only when none is active; DoPay's finally block resets tipCount
            // to TIP_COUNT for the next attempt.
            if (tipCount == AliAndWechatPayViewModel.TIP_COUNT)
            {
                SetTipTimer();
            }
        }
        /// <summary>
        /// 设置Timer
        /// </summary>
        private void SetTipTimer()
        {
            // A DispatcherTimer ticks on the thread that created it, here the UI thread running
            // OkCommand, so SetTipMsg can set PayMsg directly.
            tipTimer = new DispatcherTimer();
            tipTimer.Interval = TimeSpan.FromSeconds(1);//刷新频率为1秒
            tipTimer.Tick += SetTipMsg;
            tipTimer.Start();
        }
        /// <summary>
        /// 设置提示消息
        /// </summary>
        private void SetTipMsg(object sender, EventArgs e)
        {
            // Trace: the first tick shows 60 and each tick lowers the count by one. The tick after
            // the one showing 1 finds zero, stops the timer and shows the final text. This method
            // only changes the text.
            if (tipCount == 0)
            {
                tipTimer.Stop();
                PayMsg = "请等待用户支付。。。正在自动撤销订单！";
            }
            else
            {
                PayMsg = string.Format("请等待用户支付。。。【{0}】秒后自动撤销订单！", tipCount);
                tipCount--;
            }
        }
        /// <summary>
        ///  调用f2f收银
        /// </summary>
        private bool DoPay()
        {
            try
            {
                // Text looked for in ErrorMsg to recognise an invalid payment code, alongside the
                // AUTH_CODE_INVALID error code.
                var orgneed = "付款码无效";
                // For union pay, the account type is picked from the company's F2F payment entries
                // according to the kind of code that was scanned.
                if (orderPayEntity.IsUnionPay)
                {
                    // 查询当前企业下、系统启用状态下的F2F支付方式
                    var dal = new PaymentDAL(CurrentAuthHelper.CurrentUser.CompanyID);
                    var f2fPayList = dal.GetF2FPayEntities();
                    if (f2fPayList == null || f2fPayList.Count == 0)
                    {
                        PayMsg = "未找到合适的支付方式,请重新绑定聚合支付或者更新数据!";
                        return false;
                    }
                    // 微信
                    var appWechatPayment = f2fPayList.FirstOrDefault(p => p.TenantName == AppWechatType);
                    // 支付宝
                    var appAliPayment = f2fPayList.FirstOrDefault(p => p.TenantName == AppAliPayType);
                    // 条形码扫描方式获得的支付方式类型
                    ThirdPayType codeType =  ThirdPayHelper.CheckThirdPay(PayNumber);
                    if (codeType == ThirdPayType.无效)
                    {
                        PayMsg = "支付码格式异常,请重新输入!";
                        return false; 
                    }
                    // A code classified as WeChat takes the WeChat entry's AtypeId, and any other
                    // valid code takes the Alipay entry's. If the matching entry is missing, this
                    // dereference throws and the catch below reports a failure.
                    orderPayEntity.AtypeId = codeType == ThirdPayType.微信 ? appWechatPayment.AtypeId : appAliPayment.AtypeId;
                }

                // The code and the amount are written into the shared entity before it is sent.
                orderPayEntity.AuthCode = PayNumber;
                orderPayEntity.TotalAmount = InputTotal;

                var biz = new F2fPayBiz();
                var rearult = biz.Excute(orderPayEntity);

                // A null result is treated as being offline.
                if (rearult == null)
                {
                    PayMsg = "离线状态，无法支付！";
                    return false;
                }

                // TransOrderId is copied before the error checks, so the entity holds it even when
                // the payment fails.
                orderPayEntity.TransOrderId = rearult.TransOrderId;
                if (rearult.IsError)
                {
                    // An error message saying the order is already paid counts as success.
                    if (!string.IsNullOrWhiteSpace(rearult.ErrorMsg) && rearult.ErrorMsg.Contains("已支付"))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(rearult.ErrorCode))
                    {
                        // Only these two waiting codes are compared case-insensitively.
                        if (rearult.ErrorCode.ToUpper().Contains("USERPAYING") ||
                            rearult.ErrorCode.ToUpper().Contains("WAIT_BUYER_PAY"))
                        {
                            //继续查询支付平台支付状态
                            PayMsg = "等待用户输入密码...";
                            CheckStatus();//支付宝、微信条码支付5秒后未输入密码视为失败，所以必须主动发起支付状态查询。
                        }
                        // Control also reaches this point after CheckStatus returns. Every branch
                        // from here on returns false, so the UI-thread delegate never repeats a
                        // callback that CheckStatus may already have made.
                        if (rearult.ErrorCode.Contains("app-auth-token"))
                        {
                            PayMsg = "请重新授权支付宝";
                            return false;
                        }
                        if (rearult.ErrorCode.Contains("AUTH_CODE_INVALID")||rearult.ErrorMsg.Contains(orgneed))
                        {
                            PayMsg = "请输入正确付款码";
                            return false;
                        }
                        //余额不足 有可能密码错误，等还是继续重试
                        if (rearult.ErrorMsg.Contains("-"))
                        {
                            // Only the second dash-separated piece is shown. Example: "E1-low
                            // balance-x" displays "low balance".
                            string[] errormsg = rearult.ErrorMsg.Split('-');
                            PayMsg = "支付失败！原因：" + errormsg[1];
                            return false;
                        }
                        PayMsg = "支付失败！原因：" + rearult.ErrorMsg;
                        return false;
                    }
                    // An error with no error code shows the raw message.
                    PayMsg = "支付失败！原因：" + rearult.ErrorMsg;
                    return false;
                }

                return true;
            }
            catch(Exception ex)
            {
                // Any exception, including a failed lookup above, is logged, shown as a tip and
                // reported as a failure.
                Common.Loger.WriteErrorLog("支付遇到异常:", ex);
                TipMessageManager.ShowMessage("支付遇到异常,请重新打开界面结算!");
                PayMsg = "支付失败！原因:" + ex.Message;
                return false;
            }
            finally
            {
                // Runs on every exit path, on the pay thread. It releases the Handling lock,
                // resets the countdown and stops the timer so the next OkCommand starts a fresh
                // one.
                Handling = false;//结束作业
                tipCount = TIP_COUNT;//重置tip间隔
                if (tipTimer != null)
                    tipTimer.Stop();
            }
        }


        /// <summary>
        ///  继续查询支付平台支付状态
        /// </summary>
        private void CheckStatus()
        {
            //等待5秒再查询，中间卡顿一下不要让用户干别的。
            for (int i = 5; i > 0; i--)
            {
                // Runs on the pay thread; the button belongs to the view's thread, so its caption is set there.
                checkBtn.Dispatcher.Invoke(new Action(() => checkBtn.Content = "验收款(" + i + ")"));
                // Each pass sleeps one second on the pay thread, so the button counts from 5 down
                // to 1 over about five seconds before the query runs.
                Thread.Sleep(1000);
            }
            // The reply is matched by its exact text; only the success text returned by either
            // status mapper counts as paid.
            var result = CheckOrderPay();
            if (result == "支付成功")
            {
                // Unlike OkCommand's delegate, this path calls callback and DoClose directly on
                // the pay thread.
                callback.Invoke(orderPayEntity);
                DoClose();
            }
            else
            {
                TipMessageManager.ShowMessage(result);
            }           
        }
        #region 查询支付结果 and  撤销交易

        /// <summary>
        /// 查询交易支付状态
        /// </summary>
        public string CheckOrderPay()
        {
            // The query is keyed by the entity's AtypeId and OutTradeNo, so for union pay it uses
            // the account chosen in DoPay.
            var queryEntity = new OrderQueryEntity();
            queryEntity.AtypeId = orderPayEntity.AtypeId;
            queryEntity.OutTradeNo = orderPayEntity.OutTradeNo;
            var biz = new SearchF2fPay();
            var result = biz.Excute(queryEntity);
            if (result == null)
            {
                return "离线状态,无法查询支付情况";
            }
            if (result.IsError)
            {
                // Known error texts become fixed messages; any other error is returned with a
                // prefix.
                if (!string.IsNullOrWhiteSpace(result.ErrorMsg) && result.ErrorMsg.Contains("年结存中"))
                {
                    return "年结存中,不能用" + f2fPayName;
                }

                if (result.ErrorMsg.Contains("order not exist") || result.ErrorMsg.Contains("交易不存在"))
                {
                    return "该收款交易不存在";
                }
                return "查询失败！原因：" + result.ErrorMsg;
            }
            else
            {
                string msg = string.Empty;
                // A successful query is translated by API type, and an ApiType matching neither
                // name yields an empty string.
                if (result.ApiType == AppWechatType)
                {
                    msg = GetWXStatusMessage(result.TradeStatus);
                }
                else if (result.ApiType == AppAliPayType)
                {
                    msg = GetAliStatusMessage(result.TradeStatus);
                }
                return msg;
            }
        }
        /// <summary>
        /// 格式化支付宝支付状态信息
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public string GetAliStatusMessage(string status)
        {
            // Only TRADE_SUCCESS maps to the success text that callers compare against, so
            // TRADE_FINISHED is not treated as paid.
            switch (status)
            {
                case "WAIT_BUYER_PAY":
                    return "等待买家付款";
                case "TRADE_CLOSED":
                    return "未付款交易超时关闭，或支付完成后全额退款";
                case "TRADE_SUCCESS":
                    return "支付成功";
                case "TRADE_FINISHED":
                    return "交易结束，不可退款";
            }
            // An unknown state keeps its raw code after the prefix.
            return "未知支付状态：" + status;
        }

        /// <summary>
        /// 格式化微信支付状态信息
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private string GetWXStatusMessage(string status)
        {
            // Only SUCCESS maps to the success text that the callers test for.
            switch (status)
            {
                case "SUCCESS":
                    return "支付成功";
                case "REFUND":
                    return "转入退款";
                case "NOTPAY":
                    return "未支付";
                case "CLOSED":
                    return "已关闭";
                case "REVOKED":
                    return "已撤销（刷卡支付）";
                case "USERPAYING":
                    return "用户支付中";
                case "PAYERROR":
                    return "支付失败(其他原因，如银行返回失败)";
            }
            return "未知支付状态：" + status;
        }

        #endregion

        #endregion

        #region 注册MVVMCommand
        private void RegisterMVVMCommand()
        {
            // Closing is refused while a payment runs. Otherwise the callback receives null to
            // signal that nothing was paid, and the panel closes.
            CloseCommand = new RelayCommand<object>(args =>
            {
                if (Handling)//锁定状态
                {
                    TipMessageManager.ShowMessage(this.HandleString);
                }
                else
                {
                    callback.Invoke(null);
                    DoClose();
                }
            });

            //支付
            EnterOkCommand = new RelayCommand<object>(args =>
            {
                // Used by F2 and by the automatic submit on load; the command argument is ignored.
                OkCommand();
            });

            //跳转到付款码输入框
            EnterTotalCommand = new RelayCommand<object>(args =>
            {
                // Moves focus to the payment-code box held in txtNumber.
                txtNumber.Focus();
            });
            CheckCommand = new RelayCommand<object>(args =>
            {
                // Manual status check on the UI thread. Unlike CheckStatus, it shows a non-success
                // result in PayMsg rather than as a tip.
                var result = CheckOrderPay();
                if (result == "支付成功")
                {
                    callback.Invoke(orderPayEntity);
                    DoClose();
                }
                else
                {
                    PayMsg = result;
                }
            });
        }
        #endregion 注册MVVMCommand
    }
}
