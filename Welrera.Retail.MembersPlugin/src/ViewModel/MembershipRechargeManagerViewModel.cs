/*
 * Runs a member recharge screen. It loads the member's details and the store's face-to-face wallet
 * accounts, checks what the cashier types, and posts a balance or count recharge to the central
 * ERP service. Cash and other ledger accounts go through SettlementCommand, which calls
 * ReChargeToERP directly. The WeChat, Alipay and aggregated-payment commands instead open a
 * payment window whose callback runs ExternalRecharge and then ReChargeToERP. A successful
 * recharge ends in GeneralRecharge, which updates the local balance, reports true to the caller
 * and prints a ticket if NeedPrint is on. Several values are static and so shared by every
 * instance, including the selected account AtypeId, the wallet account ids, PageFlag, CustomerID,
 * VipMemberId and the last ReasonMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Common.Helper;
using System.Windows.Controls;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Model;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Services.Core.Utils;
using F2fPay = Welrera.Retail.Entity.F2fPay;

namespace Welrera.Retail.MembersPlugin.ViewModel
{
    /// <summary>
    /// Binds the recharge views to the commands and properties below. Both constructors that take
    /// arguments fill the member fields and wallet button states first, because the commands read
    /// them.
    /// </summary>
    public class MembershipRechargeManagerViewModel : ViewModelBase
    {
        /// <summary>
        /// Leaves every field unset and registers no commands, so none of the command properties
        /// can be used on an instance built this way.
        /// </summary>
        public MembershipRechargeManagerViewModel()
        { }
        /// <summary>
        /// Only this constructor sets ContextManager, Entity and Action. ToggleViewCommand needs
        /// all three. The balance view is shown before the fields are filled.
        /// </summary>
        public MembershipRechargeManagerViewModel(ContentControl contextManager, CustomerEntity entity, Action<bool> action)
        {
            this.ContextManager = contextManager;
            this.Entity = entity;
            this.Action = action;
            ContextManager.Content = new View.MembershipRecharge(this.Entity, this.Action);
            InitializationField(entity, action);//初期化参数
            RegisterMVVMCommand();
        }

        /// <summary>
        /// Fills the fields and registers the commands without a view container, so
        /// ToggleViewCommand has no ContentControl to switch.
        /// </summary>
        public MembershipRechargeManagerViewModel(CustomerEntity entity, Action<bool> action)
        {
            InitializationField(entity, action);//初期化参数
            RegisterMVVMCommand();
        }

        /// <summary>
        /// InitializationField compares this with the TenantName of each face-to-face pay account
        /// to find the WeChat account.
        /// </summary>
        public static string AppWechatType = "weixinpay"; //微信支付类型
        /// <summary>
        /// InitializationField compares this with TenantName in the same way to find the Alipay
        /// account.
        /// </summary>
        public static string AppAliPayType = "alipay"; //支付宝支付类型
        public static string ReasonMessage = null;//因为改方法ReChargeToERP是核心，要添加人民币储值模块，还要兼容原来模块，故采用此做法
        /// <summary>
        /// ValidationData applies the count checks only when this is "Time", and the gift default
        /// only when it is "StoreValue". Any other value skips those rules.
        /// </summary>
        public static string PageFlag = null;//判断进入哪个界面，分为StoreValue和Time
        /// <summary>
        /// Holds the id of the selected collection account. SelectPaymentType sets it, and
        /// ReChargeToERP overwrites it for wallet payments. SettlementCommand compares its text
        /// with wechatAtypeId and aliPayAtypeId to choose the wallet path.
        /// </summary>
        public static ulong AtypeId;//支付账号Id
        /// <summary>
        /// Holds the Alipay account id as text, or null if the store has no Alipay account.
        /// SettlementCommand and OpenPayWindow read it.
        /// </summary>
        public static string aliPayAtypeId;
        public static string wechatAtypeId;
        /// <summary>
        /// A static initializer reads this once, when the type is first used. Every later Biz
        /// constructor in this class that uses current gets that same user's company and token.
        /// </summary>
        public static CurAuthUser current = CurrentAuthHelper.CurrentUser;
        /// <summary>
        /// Set to "0" when the member has no id. ReChargeToERP and RollBackRecharge parse it as an
        /// unsigned 64-bit number.
        /// </summary>
        public static string CustomerID;

        private bool isEnableAli = false;
        private bool isEnableWeixin = false;
        /// <summary>
        /// A single instance serves the whole screen. ReChargeToERP sets its request and reads its
        /// respone, and SaveReceipt writes the local order through it.
        /// </summary>
        private CustomerRechargeBiz customerRechargeBiz = new CustomerRechargeBiz(current.CompanyID, current.AuthToken);
        /// <summary>
        /// While this is true, DoClose shows HandleString instead of closing the window.
        /// </summary>
        public bool Handling = false;
        public string HandleString = "当前正在执行操作，请稍后关闭";

        #region 全局变量
        /// <summary>
        /// The popup close callbacks in SelectPaymentType and OpenPayWindow call Focus on this, so
        /// it must be assigned before those popups close.
        /// </summary>
        public TextBox textbox;
        /// <summary>
        /// GeneralRecharge invokes this with true after each successful recharge.
        /// </summary>
        public Action<bool> callback;

        //会员卡信息绑定属性
        private IList<CentralApiSdk.Domain.VipReturnOrderInfo> vipReturnOrderInfoList;
        /// <summary>
        /// Set to "0" when the entity has none. ReChargeToERP parses it as an unsigned 64-bit
        /// number.
        /// </summary>
        public static string VipMemberId;
        private string memberName;
        private string memberTel;
        private decimal memberBlacne;
        private string memberCard;
        private string memberCardType;
        #endregion

        #region MVVM属性绑定
        public string MemberName
        {
            get { return memberName; }
            set
            {
                memberName = value;
                RaisePropertyChanged("MemberName");
            }
        }

        public string MemberTel
        {
            get { return memberTel; }
            set
            {
                memberTel = value;
                RaisePropertyChanged("MemberTel");
            }
        }

        public decimal MemberBlacne
        {
            get { return memberBlacne; }
            set
            {
                memberBlacne = value;
                RaisePropertyChanged("MemberBlacne");
            }
        }

        public string MemberCard
        {
            get { return memberCard; }
            set
            {
                memberCard = value;
                RaisePropertyChanged("MemberCard");
            }
        }

        public string MemberCardType
        {
            get { return memberCardType; }
            set
            {
                memberCardType = value;
                RaisePropertyChanged("MemberCardType");
            }
        }
        //返回JSON数据Json:余额充值model字段映射传参到RechargeAmount充值金额，CollectionAccount付账账户
        //其角色是为了兼容老客户

        private string rechargeAmount { get; set; }
        /// <summary>
        /// The setter removes every space, so "1 000" is stored as "1000". Assigning null throws,
        /// because Replace is called on the value. ValidationData, ReChargeToERP and OpenPayWindow
        /// all convert this text to a decimal.
        /// </summary>
        public string RechargeAmount
        {
            set
            {
                rechargeAmount = value.Replace(" ", "");
                RaisePropertyChanged("RechargeAmount");
            }
            get
            {
                return rechargeAmount;
            }
        }

        private string collectionAccount { get; set; }
        /// <summary>
        /// Holds the full name of the chosen account. SettlementCommand opens the cash box only
        /// when it equals "现金". PrintSmallTicket prints it unless a wallet pay name replaces it.
        /// </summary>
        public string CollectionAccount
        {
            set
            {
                collectionAccount = value;
                RaisePropertyChanged("CollectionAccount");
            }
            get
            {
                return collectionAccount;
            }
        }

        private bool visiWechat;
        /// <summary>
        /// Controls whether the WeChat button shows. F4 is ignored while this is false. WechatPay
        /// clears it while its payment window is open, and the window's close callback sets it
        /// again.
        /// </summary>
        public bool VisiWechat
        {
            get { return visiWechat; }
            set
            {
                visiWechat = value;
                RaisePropertyChanged("VisiWechat");
            }
        }

        private Visibility isVisiF2f;
        /// <summary>
        /// If never set, this keeps the enum's default, Visible. InitializationField collapses it
        /// only when a wallet account uses union pay.
        /// </summary>
        public Visibility IsVisiF2f
        {
            get { return isVisiF2f; }
            set
            {
                isVisiF2f = value;
                RaisePropertyChanged("IsVisiF2f");
            }
        }

        private Visibility isVisiUnion;
        public Visibility IsVisiUnion
        {
            get { return isVisiUnion; }
            set
            {
                isVisiUnion = value;
                RaisePropertyChanged("IsVisiUnion");
            }
        }

        private string colorWechatStr { get; set; }
        /// <summary>
        /// Holds "DarkGray" or the blue "#1F93E0". WechatPay turns this grey and the Alipay colour
        /// blue, and AliPay does the reverse.
        /// </summary>
        public string ColorWechatStr
        {
            set
            {
                colorWechatStr = value;
                RaisePropertyChanged("ColorWechatStr");
            }
            get
            {
                return colorWechatStr;
            }
        }

        private string colorAliStr { get; set; }
        public string ColorAliStr
        {
            set
            {
                colorAliStr = value;
                RaisePropertyChanged("ColorAliStr");
            }
            get
            {
                return colorAliStr;
            }
        }

        private bool visiAliPay;
        public bool VisiAliPay
        {
            get { return visiAliPay; }
            set
            {
                visiAliPay = value;
                RaisePropertyChanged("VisiAliPay");
            }
        }

        private string giftAmount { get; set; }
        /// <summary>
        /// Spaces are stripped as in RechargeAmount. ValidationData sets this to "0" when it is
        /// left empty on the store-value page, or whenever RechargeAmount is empty.
        /// </summary>
        public string GiftAmount
        {
            set
            {
                giftAmount = value.Replace(" ", "");
                RaisePropertyChanged("GiftAmount");
            }
            get
            {
                return giftAmount;
            }
        }

        private string remainderTime;
        public string RemainderTime
        {
            get { return remainderTime; }
            set
            {
                remainderTime = value;
                RaisePropertyChanged("RemainderTime");
            }
        }

        private string ptypeName;
        public string PtypeName
        {
            get { return ptypeName; }
            set
            {
                ptypeName = value;
                RaisePropertyChanged("PtypeName");
            }
        }

        private string rechargeNumber;
        /// <summary>
        /// Spaces are stripped as in RechargeAmount. On the "Time" page, ValidationData requires
        /// this to be a whole number above zero.
        /// </summary>
        public string RechargeNumber
        {
            get { return rechargeNumber; }
            set
            {
                rechargeNumber = value.Replace(" ", "");
                RaisePropertyChanged("RechargeNumber");
            }
        }

        private decimal rechargeTotal;
        public decimal RechargeTotal
        {
            get { return rechargeTotal; }
            set
            {
                rechargeTotal = value;
                RaisePropertyChanged("RechargeTotal");
            }
        }

        private bool needPrint;
        /// <summary>
        /// Starts as true in InitializationField, and F3 flips it. GeneralRecharge prints a ticket
        /// only when it is true.
        /// </summary>
        public bool NeedPrint
        {
            get { return needPrint; }
            set
            {
                needPrint = value;
                RaisePropertyChanged("NeedPrint");
            }
        }

        /// <summary>
        /// 微信充值命令
        /// </summary>
        public RelayCommand<object> WechatPayCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 选择其他付款账户命令
        /// </summary>
        public RelayCommand<object> SelectCollectionAccountCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 支付宝支付
        /// </summary>
        public RelayCommand<object> AliPayCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 聚合支付
        /// </summary>
        public RelayCommand<object> UnionPayCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 充值命令
        /// </summary>
        public RelayCommand<object> SettlementCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 取消
        /// </summary>
        public RelayCommand<object> CancelComand
        {
            get;
            set;
        }

        /// <summary>
        /// 快捷键
        /// </summary>
        public RelayCommand<KeyEventArgs> ShortcutKeyCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 当前会员信息
        /// </summary>
        private CustomerEntity Entity
        {
            get;
            set;
        }

        /// <summary>
        /// 操作回调函数
        /// </summary>
        private Action<bool> Action
        {
            get;
            set;
        }

        /// <summary>
        /// 视图容器
        /// </summary>
        private ContentControl ContextManager { get; set; }

        /// <summary>
        /// 页面切换命令
        /// </summary>
        public RelayCommand<object> ToggleViewCommand { get; private set; }
        /// <summary>
        /// 键盘控制绑定命令
        /// </summary>
        public RelayCommand<KeyEventArgs> KeyInputControlCommand { get; set; }
        #endregion

        #region 参数初始化和命令注册
        /// <summary>
        /// Resets the member fields and then decides which wallet buttons exist. Both wallet
        /// buttons start hidden and grey, and union pay starts collapsed. Each matching account
        /// turns its button on and blue and stores its id.
        /// </summary>
        private void InitializationField(CustomerEntity entity, Action<bool> action)
        {
            // The static CustomerID and VipMemberId are overwritten here. Opening a second
            // instance therefore changes what an open first instance will send.
            NeedPrint = true;
            this.callback = action;
            CustomerID = string.IsNullOrEmpty(entity.CustomerID) ? "0" : entity.CustomerID;
            VipMemberId = entity.VipMemberId == null ? "0" : entity.VipMemberId;
            MemberName = entity.CustomerName;
            MemberTel = entity.PhoneNumber;
            MemberCard = entity.CardNumber;
            MemberCardType = entity.CardName;

            VisiAliPay = false;
            VisiWechat = false;
            ColorAliStr = "DarkGray";
            ColorWechatStr = "DarkGray";
            this.IsVisiUnion = Visibility.Collapsed;

            // Fetches the store's face-to-face pay accounts on every construction, which is a
            // remote call through PTypeBiz.
            PTypeBiz pTypeBiz = new PTypeBiz(current.CompanyID, current.AuthToken, null);
            var us = pTypeBiz.GetF2FPayEntities();

            //获得门店会员支付账户信息，目前只有微信支付宝模式才验证，并非综合支付
            AtypeF2fPayEntity atypeUtilWeChat = us.FirstOrDefault(p => p.TenantName == AppWechatType);
            // When several accounts share a tenant name, FirstOrDefault keeps the first one. If
            // none is found, the id stays as it was and the button stays hidden.
            AtypeF2fPayEntity atypeUtilAliPay = us.FirstOrDefault(p => p.TenantName == AppAliPayType);
            if (atypeUtilWeChat != null)
            {
                isEnableWeixin = true;
                VisiWechat = true;
                ColorWechatStr = "#1F93E0";
                wechatAtypeId = atypeUtilWeChat.AtypeId;
                // If either account has IsUnionPay set, the single aggregated-payment button
                // replaces the separate face-to-face buttons.
                if (atypeUtilWeChat.IsUnionPay)
                {
                    IsVisiUnion = Visibility.Visible;
                    IsVisiF2f = Visibility.Collapsed;
                }
            }
            if (atypeUtilAliPay != null)
            {
                isEnableAli = true;
                VisiAliPay = true;
                ColorAliStr = "#1F93E0";
                aliPayAtypeId = atypeUtilAliPay.AtypeId;
                if (atypeUtilAliPay.IsUnionPay)
                {
                    IsVisiUnion = Visibility.Visible;
                    IsVisiF2f = Visibility.Collapsed;
                }
            }
        }

        private void RegisterMVVMCommand()
        {
            //页面切换命令
            this.ToggleViewCommand = new RelayCommand<object>((args) =>
            {
                // "BalanceCard" shows the balance recharge view. Any other argument shows the
                // count (time) recharge view. Each call builds a new view.
                if (args.Equals("BalanceCard"))
                    this.ContextManager.Content = new View.MembershipRecharge(this.Entity, this.Action);
                else
                    this.ContextManager.Content = new View.MembershipTimeRecharge(this.Entity, this.Action);
            });

            // SelectPaymentType opens the account picker, which sets CollectionAccount and
            // AtypeId.
            SelectCollectionAccountCommand = new RelayCommand<object>(args =>
            {
                SelectPaymentType();
            });
            WechatPayCommand = new RelayCommand<object>(args =>
            {
                // The true argument marks a wallet recharge, so ValidationData does not require a
                // collection account.
                if (!this.ValidationData(args, true))
                    return;
                WechatPay();
            });

            this.ShortcutKeyCommand = new RelayCommand<KeyEventArgs>(e =>
            {
                // F3 toggles ticket printing, F4 runs the WeChat command and F5 runs the Alipay
                // command. F4 and F5 do nothing while their buttons are hidden, including while
                // their payment window is open.
                if (e.Key == Key.F3)
                {
                    if (NeedPrint)
                    {
                        NeedPrint = false;
                    }
                    else
                        NeedPrint = true;
                }
                else if (e.Key == Key.F4)
                {
                    if (!VisiWechat)
                        return;
                    WechatPayCommand.Execute(GetType());
                }
                else if (e.Key == Key.F5)
                {
                    if (!VisiAliPay)
                        return;
                    // AliPayCommand is assigned later in this method. The lambda reads the
                    // property only when a key is pressed, so it is already set by then.
                    AliPayCommand.Execute(GetType());
                }
            });
            KeyInputControlCommand = new RelayCommand<KeyEventArgs>((e) =>
            {
            });
            AliPayCommand = new RelayCommand<object>(args =>
            {
                if (!this.ValidationData(args, true))
                    return;
                this.AliPay();
            });
            UnionPayCommand = new RelayCommand<object>(args =>
            {
                if (!this.ValidationData(args, true))
                    return;
                this.UnionPay();
            });
            CancelComand = new RelayCommand<object>(args =>
            {
                DoClose();
            });
            SettlementCommand = new RelayCommand<object>(args =>
            {
                // A selected account that is one of the wallet accounts is sent to the wallet
                // payment window instead of being posted as a ledger payment. For example, if
                // wechatAtypeId is "123" and the picker set AtypeId to 123, WechatPayCommand runs.
                // With no wallet accounts both ids are null, and every selection takes the ledger
                // path.
                if (AtypeId.ToString() == wechatAtypeId)
                {
                    WechatPayCommand.Execute(null);
                }
                else if (AtypeId.ToString() == aliPayAtypeId)
                {
                    AliPayCommand.Execute(null);
                }
                else
                {
                    if (!ValidationData(args, false))
                        return;
                    // The ERP post runs inside the loading window's Invoke, and the cash box and
                    // success dialog follow it there.
                    using (WelreraLoading loading = new WelreraLoading("正在充值"))
                    {
                        loading.Invoke(() =>
                        {
                            bool resultFlag = ReChargeToERP();
                            // GeneralRecharge with no pay name shows "充值成功" and closes the window,
                            // then prints the ticket. The cash drawer opens only when the account
                            // is "现金".
                            if (resultFlag && CollectionAccount == "现金")
                            {
                                GeneralRecharge();   // 对话框的方式进行验证和提示对话框的关闭
                                OpenCashBox();
                            }
                            else if (resultFlag && CollectionAccount != "现金")
                            {
                                GeneralRecharge();
                            }
                            else
                            {
                                if (!String.IsNullOrEmpty(ReasonMessage))
                                {
                                    // Known server phrases are replaced by a short hint before
                                    // display. IndexOf must be above zero, so the phrase has to
                                    // appear after the first character. Line breaks are removed
                                    // from whatever message remains.
                                    if (ReasonMessage.IndexOf("往来单位") > 0 || ReasonMessage.IndexOf("付款单位") > 0)
                                        ReasonMessage = " 原因：请在后台-资料-门店信息绑定往来单位。";
                                    if (ReasonMessage.IndexOf("不具有储值") > 0)
                                        ReasonMessage = "  原因：此会员不允许储值";

                                    TipMessageManager.ShowMessage("充值失败:" + ReasonMessage.Replace("\r", "").Replace("\n", ""));
                                }
                                else
                                    TipMessageManager.ShowMessage("充值失败");
                            }
                        });
                    }
                }
            });
        }
        #endregion

        #region 数据验证和弹出框（通过Action的方式进行弹出窗口传参）
        /// <summary>
        /// 验证用户输入数据的合法性
        /// </summary>
        private bool ValidationData(object args, bool isThirdRecharge)
        {
            // Checks run in order, and the first failure shows its message and returns false. The
            // order is: connection, then the product and count on the "Time" page, then the gift
            // default, the count value, a positive total, a collection account for non-wallet
            // recharges, and finally a member id. The args parameter is not read.
            if (!ClientUtils.ServerConnected())
            {
                TipMessageManager.ShowMessage("离线状态,不能使用充值功能！");
                return false;
            }

            if (string.IsNullOrEmpty(this.PtypeName) && PageFlag == "Time")
            {
                TipMessageManager.ShowMessage("未选择商品");
                return false;
            }

            if (string.IsNullOrEmpty(this.RechargeNumber) && PageFlag == "Time")
            {
                TipMessageManager.ShowMessage("充值次数不能为空");
                return false;
            }

            if ((string.IsNullOrEmpty(this.GiftAmount) && (PageFlag == "StoreValue")) || string.IsNullOrEmpty(this.RechargeAmount))
            {
                // Defaulting to "0" lets the total check below parse the gift value. On the
                // store-value page, 100 with an empty gift becomes 100 + 0.
                this.GiftAmount = "0";
            }

            if (Convert.ToInt32(this.RechargeNumber) <= 0 && PageFlag == "Time")
            {
                TipMessageManager.ShowMessage("充值次数不能小于等于0");
                return false;
            }

            // Recharge amount plus gift must be positive. For example, 0 + 10 passes, while 50 +
            // (-50) is rejected. Text that does not parse shows the same message.
            decimal rechargeValue = 0, giftValue = 0;
            if ((this.RechargeAmount != null && !decimal.TryParse(this.RechargeAmount, out rechargeValue))
                || (GiftAmount != null && !decimal.TryParse(GiftAmount, out giftValue))
                || (rechargeValue + giftValue) <= 0)
            {
                TipMessageManager.ShowMessage("充值金额必须大于0");
                return false;
            }

            if (string.IsNullOrEmpty(CollectionAccount) && !isThirdRecharge)
            {
                TipMessageManager.ShowMessage("非三方充值收款账户不能为空");
                return false;
            }

            if (string.IsNullOrEmpty(CustomerID))
            {
                TipMessageManager.ShowMessage("会员未上传,不能充值");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs BillPrint.OpenCashBox on a new thread and returns without waiting, so the caller is
        /// not blocked by the drawer.
        /// </summary>
        public void OpenCashBox()
        {
            var billPrintUtil = new BillPrint();
            var thread = new System.Threading.Thread(billPrintUtil.OpenCashBox);
            thread.Start();
        }

        /// <summary>
        /// Hides the Alipay button while its window is open, so F5 cannot open a second one. The
        /// WeChat button is shown again only if a WeChat account exists.
        /// </summary>
        public void AliPay()
        {
            ColorAliStr = "DarkGray";
            ColorWechatStr = "#1F93E0";
            VisiAliPay = false;
            if (isEnableWeixin)
                VisiWechat = true;

            OpenPayWindow("ali");
        }
        public void UnionPay()
        {
            OpenPayWindow("union");
        }

        public void SelectPaymentType()
        {
            // The picker's callback gets null when nothing is chosen. In that case the previous
            // account and AtypeId are kept.
            var paymentTypeSelector = new View.PaymentTypeSelectorNew((arg) =>
            {
                if (arg != null)
                {
                    CollectionAccount = arg.FullName;
                    AtypeId = Convert.ToUInt64(arg.ID);
                }
            });

            PopWindowHelperNew.PopWindow(paymentTypeSelector,
                 width: 630,
                 height: 500,
                 title: "付款账户选择",
                 callback: (arg) =>
                 {
                     textbox.Focus();
                 });
        }

        /// <summary>
        /// Mirrors AliPay: it hides the WeChat button during payment and brings back the Alipay
        /// button if an Alipay account exists.
        /// </summary>
        public void WechatPay()
        {
            ColorWechatStr = "DarkGray";
            ColorAliStr = "#1F93E0";
            if (isEnableAli)
                VisiAliPay = true;
            VisiWechat = false;

            OpenPayWindow("wechat");
        }

        /// <summary>
        /// Builds the order first with an empty account and total, then fills them in by payType.
        /// Only RechargeAmount is charged. For 100 with a 20 gift, the wallet takes 100, and the
        /// ERP call later adds the 20 as FavorableBalance. For union pay, AtypeId stays empty and
        /// IsUnionPay is set. The returned value is the unchanged null, because the result is
        /// handled in the window's callback.
        /// </summary>
        public virtual F2fPay.OrderPayEntity OpenPayWindow(string payType)
        {
            PaymentTypeBiz paymentTypeBiz = new PaymentTypeBiz(current.CompanyID, current.AuthToken);
            string total = string.Empty;
            string atypeId = string.Empty;
            string payName = string.Empty;
            string payFullName = string.Empty;
            F2fPay.OrderPayEntity result = null;

            F2fPay.OrderPayEntity payEntity = GetPayEntity(atypeId, total);

            if (payType == "wechat")
            {
                total = Convert.ToDecimal(this.RechargeAmount).ToString();
                atypeId = wechatAtypeId;
                payEntity.AtypeId = atypeId;
                // payName becomes the account's full name and is used as the window title and the
                // ticket's account. If the lookup returns null, payName stays empty.
                PaymentTypeEntity pt = paymentTypeBiz.GetPaymentTypeEntity(atypeId);
                if (pt != null) payName = pt.FullName;
                payFullName = "微信支付";
            }
            else if (payType == "ali")
            {
                total = Convert.ToDecimal(this.RechargeAmount).ToString();
                atypeId = aliPayAtypeId;
                payEntity.AtypeId = atypeId;
                PaymentTypeEntity pt = paymentTypeBiz.GetPaymentTypeEntity(atypeId);
                if (pt != null) payName = pt.FullName;
                payFullName = "支付宝支付";
            }
            else if (payType == "union")
            {
                total = Convert.ToDecimal(this.RechargeAmount).ToString();
                payName = "聚合支付";
                payFullName = "聚合支付";
                payEntity.IsUnionPay = true;
            }

            payEntity.TotalAmount = total;

            var aliAndWechatPay = new CommonPage.Page.AliAndWechatPay(payFullName, payEntity, null, true, //取消按钮是灰色的，聚合支付自动关闭，不允许人工干涉
              (result1) =>
              {
                  // A null result means no payment came back, so nothing is posted and the window
                  // stays open.
                  if (result1 == null)
                  {
                      return;
                  }
                  // The ERP post happens only after the wallet has charged the customer. On
                  // failure, the message tells staff that money was taken but the balance was not
                  // stored. In both cases the window then closes through DoClose.
                  bool resultFlag = ExternalRecharge(result1, payName);
                  if (resultFlag)
                  {
                      GeneralRecharge(payName);
                      TipMessageManager.ShowMessage("充值成功");
                  }
                  else
                  {
                      TipMessageManager.ShowMessage("微信或者支付宝扣款成功，但ERP充值失败，请直接到后台处理用户储值！");
                  }
                  DoClose();
              }, null);

            PopWindowHelperNew.PopWindow(aliAndWechatPay,
            width: 550,
            height: 350,
            title: payName,
            callback: arg =>
            {
                // Runs when the payment window closes. It shows the paid wallet's button again,
                // which undoes the hiding done by WechatPay or AliPay, and returns focus to the
                // amount box.
                if (payType == "wechat")
                    VisiWechat = true;
                if (payType == "ali")
                    VisiAliPay = true;
                textbox.Focus();
            });
            return result;
        }

        private F2fPay.OrderPayEntity GetPayEntity(string atypeId, string total)
        {
            // When there is no current user, an empty order is returned with none of these fields,
            // not even the trade number or amount.
            var result = new F2fPay.OrderPayEntity();
            CurAuthUser curUser = CurrentAuthHelper.CurrentUser;
            if (curUser != null)
            {
                result.StoreId = curUser.StoreID;
                result.Title = "Pos零售开单";
                result.Body = "Pos零售开单";
                result.OperatorId = curUser.UserID;
                result.TerminalId = "127.0.0.1";
                result.OutTradeNo = GetLocalNumber(12);
                result.TotalAmount = total.ToString();
                result.AtypeId = atypeId;
            }
            return result;
        }

        /// <summary>
        /// 获取当前门店编码
        /// </summary>
        /// <param name="orderType">订单类型</param>
        /// <returns></returns>
        public string GetLocalNumber(int orderType)
        {
            // Builds "LS-" + store + pos + date + random + "-" + count. The store and pos codes
            // are cut to 5 characters, turned into first-letter spelling and upper-cased. The
            // short date loses its "-" or "/" separators and its first two characters. The random
            // part is 1000 to 9998, and the count is today's maximum for orderType padded to four
            // digits. For example, store "AB", pos "01", random 4821 and max 7 give "LS-AB01" +
            // date + "4821-0007".
            CurAuthUser curUser = CurrentAuthHelper.CurrentUser;
            string pos = "";
            string store = "";
            if (curUser != null)
            {
                store = curUser.StoreCode.Length > 5 ? curUser.StoreCode.Substring(0, 5) : curUser.StoreCode;
                pos = curUser.PosCode.Length > 5 ? curUser.PosCode.Substring(0, 5) : curUser.PosCode;
                store = ChineseToSpell.ConvertToFirstSpell(store);
                pos = ChineseToSpell.ConvertToFirstSpell(pos);
            }

            PTypeBiz pTypeBiz = new PTypeBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken, null);
            int max = pTypeBiz.GetTodayMaxNumber(orderType);
            string r = "LS-";
            string s = r + store.ToUpper() + pos.ToUpper() + System.DateTime.Now.ToShortDateString().Replace("-", "").Replace("/", "").Remove(0, 2);
            Random rd = new Random();
            int code = rd.Next(1000, 9999);
            string maxstr = max.ToString("0000");
            return s + code.ToString() + "-" + maxstr;
        }

        public virtual bool UpdateCustomerBalance()
        {
            var customerEditBiz = new CustomerEditBiz(current.CompanyID, current.UserID);
            // Sends recharge plus gift as one amount. For example, "100" and "20" send 120.
            // Convert turns a null string into 0.
            return customerEditBiz.UpdateCustomerBalance(CustomerID, Convert.ToDecimal(RechargeAmount) + Convert.ToDecimal(GiftAmount));
        }

        /// <summary>
        /// A failed local balance update only shows a warning, and the recharge is still reported
        /// as successful through callback(true). Only the cash/ledger path, which passes no pay
        /// name, shows the success message and closes here; the wallet path does both in
        /// OpenPayWindow.
        /// </summary>
        public void GeneralRecharge(string payname = "")
        {
            if (!UpdateCustomerBalance())
                TipMessageManager.ShowMessage("更新本地余额失败,请手动更新");

            callback(true);
            if (payname == "")
            {
                TipMessageManager.ShowMessage("充值成功");
                DoClose();
            }
            if (NeedPrint)
            {
                PrintSmallTicket(payname);
            }
        }

        private bool ExternalRecharge(F2fPay.OrderPayEntity payentity, string payname)
        {
            // Posts the wallet payment to the ERP. On failure it shows the mapped reason and
            // returns false, so the caller can tell staff the charge went through without a
            // recharge.
            bool result = ReChargeToERP(payentity);
            if (!result)
            {
                // Like the cash path, an empty ReasonMessage shows a plain failure message. Because
                // the field is static, a message left over from an earlier attempt can also show up here.
                if (String.IsNullOrEmpty(ReasonMessage))
                {
                    TipMessageManager.ShowMessage("充值失败");
                    return false;
                }
                if (ReasonMessage.IndexOf("往来单位") > 0 || ReasonMessage.IndexOf("付款单位") > 0)
                    ReasonMessage = "  原因：请在后台-资料-门店信息绑定往来单位。";
                if (ReasonMessage.IndexOf("不具有储值") > 0)
                    ReasonMessage = "  原因：此会员不允许储值";

                TipMessageManager.ShowMessage("充值失败:" + ReasonMessage.Replace("\r", "").Replace("\n", ""));
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 回滚本次充值，充值后支付宝或微信接口获取结果失败
        /// </summary>
        public virtual bool RollBackRecharge(F2fPay.OrderPayEntity ope)
        {
            // Uses the first order returned by the most recent ReChargeToERP call, so
            // vipReturnOrderInfoList must hold at least one entry. It cancels the recharge order
            // first and then its receipt, and each cancellation shows its own failure message. The
            // method returns true whatever those calls report.
            var syncFactory = new SyncFactory(current.CompanyID,current.AuthToken);
            //撤销充值订单
            var vipRollBackRechargeBiz = new RollBackRechargeBiz(current.CompanyID, current.AuthToken, (arg) =>
            {
                if (!arg.Response.IsSuccess)
                    TipMessageManager.ShowMessage("撤销充值失败,请手动处理此会员账户余额");
            });
            vipRollBackRechargeBiz.request = new CentralApiSdk.Request.RollBackRechargeRequest
            {
                ClientId = vipReturnOrderInfoList.ElementAt(0).ClientId,
                ClientOrderCode = vipReturnOrderInfoList.ElementAt(0).Ordercode,
                CardExtId = Convert.ToUInt64(CustomerID)
            };
            //撤销充值流水
            var vipRollBackReceiptBiz = new RollBackReceiptBiz(current.CompanyID, current.AuthToken, (arg) =>
            {
                if (!arg.Response.IsSuccess)
                    TipMessageManager.ShowMessage("撤销充值失败,请手动处理此会员账户余额");
            });
            vipRollBackReceiptBiz.request = new CentralApiSdk.Request.RollBackReceiptRequest
            {
                VchCode = Convert.ToUInt64(vipReturnOrderInfoList.ElementAt(0).ClientId)
            };
            syncFactory.SyncData(vipRollBackRechargeBiz, true);
            syncFactory.SyncData(vipRollBackReceiptBiz, true);
            return true;
        }

        /// <summary>
        /// 将消费充值订单保存到本地信息
        /// </summary>
        /// <returns></returns>
        private bool SaveReceipt()
        {
            // Records the recharge locally under the static AtypeId, with a new serial number from
            // GetLocalNumber. Total holds only RechargeAmount; the gift is not included.
            CurAuthUser curUser = CurrentAuthHelper.CurrentUser;//客户化代码
            var receptEntity = new RechargePaymentEntity
            {
                ID = Cuid.NewCuid(),
                CompanyID = curUser.CompanyID,
                CreatDate = DateTime.Now,
                PaymentTypeID = AtypeId.ToString(),
                RechargeSerialNumber = GetLocalNumber(12),
                RechargeType = 12,
                Total = Convert.ToDecimal(RechargeAmount),
                WorkID = curUser.WorkId
            };
            return customerRechargeBiz.AddRechargeOrder(receptEntity);
        }

        public virtual bool ReChargeToERP(F2fPay.OrderPayEntity payentity = null)  // F2fPay.OrderPayEntity  支付流水记录-此时状态Status是未受理
        {
            // A wallet payment switches the static AtypeId to the wallet's account and flags
            // IsThirdPay. Because SettlementCommand compares AtypeId with the wallet ids, a later
            // settlement in any instance follows that wallet's path until another account is
            // picked.
            SyncFactory syncFactory = new SyncFactory();
            bool isThirdPay = false;
            if (payentity != null)
            {
               AtypeId = Convert.ToUInt64(payentity.AtypeId);
               isThirdPay = true;
            }

            // The request carries a single entry, with the recharge in Balance and the gift in
            // FavorableBalance. Every id is parsed as an unsigned 64-bit number, so a non-numeric
            // CustomerID or VipMemberId throws.
            var rechargeEntity = new List<CentralApiSdk.Domain.VipMemberRechargeRequestEntity>{
             new CentralApiSdk.Domain.VipMemberRechargeRequestEntity()
            {
                Atypeid = AtypeId,
                Balance = Convert.ToDecimal(this.RechargeAmount),
                Opname = current.UserName,
                PostId = Convert.ToUInt64(current.PosID),
                StoreId = Convert.ToUInt64(current.StoreID),
                VipMemberId = Convert.ToUInt64(VipMemberId),
                Date = DateTime.Now,
                EtypeId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.UserID),
                VipCardId = Convert.ToUInt64(CustomerID),
                WorkShiftId = Convert.ToUInt64(current.WorkId),
                FavorableBalance = Convert.ToDecimal(GiftAmount),
                IsThirdPay = isThirdPay
             }
            };
            this.customerRechargeBiz.request = new CentralApiSdk.Request.VipMemberRechargeRequest { Body = rechargeEntity };
            var syncResult = syncFactory.SyncData(this.customerRechargeBiz, true);
            CentralApiSdk.Response.VipMemberRechargeResponse result = this.customerRechargeBiz.respone;

            // A transport message is stored first. A server error_msg, when present, then replaces
            // it, so the server's reason takes precedence.
            if (syncResult != null && !String.IsNullOrEmpty(syncResult.ResMessage))
                ReasonMessage = "接口访问失败:" + syncResult.ResMessage;

            if (result != null)
            {
                // Keeps the returned order list so that RollBackRecharge can cancel this recharge.
                this.vipReturnOrderInfoList = result.VipReturnOrderInfoList;
                if (!String.IsNullOrEmpty(result.error_msg))
                {
                    ReasonMessage = result.error_msg;
                }
            }

            // The local receipt is saved only after the ERP reports success. The result of
            // SaveReceipt does not change what this method returns.
            if (syncResult.IsSuccessed)
            {
                SaveReceipt();
            }
            return syncResult.IsSuccessed;
        }
        #endregion

        #region 销毁Loading窗口并关闭窗口
        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void DoClose()
        {
            // When not busy, closes the topmost popup on the UI thread. CheckBeginInvokeOnUI runs
            // the close at once when already on the UI thread, and queues it otherwise.
            if (Handling)
            {
                TipMessageManager.ShowMessage(HandleString);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    PopWindowHelperNew.CloseLastWindow();
                });
            }
        }

        public virtual void PrintSmallTicket(string payname)
        {
            // Convert turns null strings into 0, so on the balance page the count fields print as
            // 0. SurplusTime adds the counts, for example 3 left plus 10 recharged gives 13.
            // RechargeAfterMoney adds the amounts, for example 50 balance plus 100 plus 20 gift
            // gives 170.
            var printModel = new Common.PrintRechargeModel()
            {
                GiveMoney = Convert.ToDecimal(GiftAmount),
                Balance = MemberBlacne,
                RechargeTime = RechargeNumber,
                RechargePtype = PtypeName,
                UserCode = MemberCard,
                UserName = MemberName,
                StoreName = current.StoreName,
                ReciveAccount = CollectionAccount,
                RechargeMoney = Convert.ToDecimal(RechargeAmount),
                ETypeName = current.UserName,
                SurplusTime = Convert.ToInt32(RemainderTime) + Convert.ToInt32(RechargeNumber),//充值后总服务次数（剩余次数+本次充的）
                RechargeAfterMoney = MemberBlacne + Convert.ToDecimal(RechargeAmount) + Convert.ToDecimal(GiftAmount)//充值后总余额
            };

            // Wallet recharges print the wallet's pay name in place of the collection account.
            if (!string.IsNullOrEmpty(payname))
                printModel.ReciveAccount = payname;

            var billPrintUtil = new BillPrint();
            // The recharge data is loaded into the report before printing, and both steps use the
            // same report name.
            billPrintUtil.UpdatePosData(billPrintUtil.GetRechargeDataJson(Common.Print.PrintParameters.PrintRechargeReportName, printModel));
            billPrintUtil.Print(Common.Print.PrintParameters.PrintRechargeReportName);
        }
        #endregion
    }
}
