/*
 * Holds the bindable state of a retail checkout screen as one part of a partial view model: the
 * cart lines, promotion and combo lists, member points and balance, discount and preference
 * inputs, payment display strings, shortcut labels and command properties. Setters notify the view
 * in one of two ways: some call RaisePropertyChanged at once, while others call AddPropertyChange,
 * which queues the name in PropertyChangedList until RiseChange raises the batch, marks
 * BillChanged and sends the settlement amount over the messenger. Some values depend on others:
 * MPrefenrence and PromoPrefenrence each rebuild InputPreference from their sum, and the
 * InputPreference setter then adds PreferenceDeduction. The static fields are shared by every
 * instance in the process, so setting them from one screen changes what all others see.
 * RegisterMVVMCommand wires the commands through three registration steps called in a fixed order.
 */
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.Combo;
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using ComPos;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welrera.Retail.Services.Core;
using System;
using System.Windows.Controls;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Common.Message;
using System.Windows;
using System.Linq;
using Welrera.Retail.Entity.ErpPromo;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.BillPlugin.ViewModel.OrderQueryViewModel;
using System.Windows.Automation.Peers;
using Welrera.Retail.BillPlugin.Enums;


namespace Welrera.Retail.BillPlugin.ViewModel
{
    public partial class RetailBaseViewModel : PtypeShowViewModelBase
    {
        /// <summary>
        /// Static and public, so one value is shared by every instance of this view model and any
        /// code in the process can change it.
        /// </summary>
        public static string ktypeId;

        #region 变量
        /// <summary>
        /// These ids are static, so every instance reads the same store, company, creator, work and
        /// order values; setting one from any screen changes it for all.
        /// </summary>
        protected static string companyId;
        protected static string creatorId;
        protected static string orderid;
        protected static SteelYard steelYard;
        protected static string storeId;
        protected static string workId;
        protected bool canUseBanlace;
        /// <summary>
        /// Static flag shared by all instances; the shown code only declares it.
        /// </summary>
        static bool allowonhandfalg;
        public Button btnSaveHint;
        //order的Model
        private static string masterId;
        /// <summary>
        /// Combo handlers kept on the instance; each instance has its own list, unlike the static
        /// promotion list below.
        /// </summary>
        public List<ICombo> comboExecuteList;
        public DataGrid dataGrid;
        public double DatagridHeight;
        public decimal IntegralAmount;
        public decimal IntegralExchange;
        public OrderBillEntity oldorderentity;
        /// <summary>
        /// Promotion business objects held statically, so instances that run promotions share one
        /// list.
        /// </summary>
        public static List<IErpPromo> promoBusinessList;
        public OrderShowEntity orderModel;
        public VchTypes orderType;
        /// <summary>
        /// Static and private, so the chosen promotion is shared by every instance of this class.
        /// </summary>
        private static PromotionShowEntity SelectedPromoModel = null;
        private List<PtypeShowEntity> NoMemberRefreshList;
        private PrintBusiness pInstance;

        #endregion

        #region 个性化设置切换商品区、购物车快捷键对象
        public TextBox txtComboBox;
        public TextBox txtPre;
        public TextBox txtPtypeBox;
        public TextBox txtTest;
        #endregion

        #region BIND

        private string orderNoticeCount;

        #region 快捷键绑定
        private string vipShortcut;
        private string workShiftShortCut;
        private string backChangeShortcut;
        private string addPtypeShortcut;
        private string minusPtypeShortcut;
        private string purchaseGoodsShortcut;
        private string moneyBoxShortcut;
        private string orderShortcut;
        private string salesOrderShortcut;
        private string inOutShortcut;
        private string allotTxtShortcut;
        private string storeStockShortcut;
        private string refundShortcut;
        private string numShortcut;
        private string disShortcut;
        private string priceShortcut;

        /// <summary>
        /// Order-level promotion preferences keyed by string; the key meaning is set by whatever
        /// code fills this dictionary.
        /// </summary>
        public IDictionary<string, PromotiondlyEntity> orderPromoPerferences { get; set; }
        /// <summary>
        /// Preference amounts keyed by string and used for the ERP promotion figures.
        /// </summary>
        public IDictionary<string, decimal> erpPromoPreference { get; set; }
        private VipMemberBusiness vipMemberBusiness;

        public VipMemberBusiness VipMemberBusiness
        {
            get { return vipMemberBusiness; }
            set { vipMemberBusiness = value; RaisePropertyChanged("VipMemberBusiness"); }
        }

        public IList<RetailPromotionRuleShowEntity> promos;

        /// <summary>
        /// Promotion rules for the current bill; PromoListStr matches cart lines against the Id of
        /// each entry here, so this must not be null when that text is read.
        /// </summary>
        public IList<RetailPromotionRuleShowEntity> PromoList
        {
            get { return promos; }
            set { promos = value; RaisePropertyChanged("PromoList"); }
        }






        public IList<PromotionShowEntity> retailcombos;
        public IList<PTypeComboEntity> combos;
        private string VchCode = null;

        /// <summary>
        /// Besides its own name, the setter raises UsedPromoList and PromoListStr, because both are
        /// built from this list and would otherwise show stale combo names.
        /// </summary>
        public IList<PromotionShowEntity> RetailComboList
        {
            get { return retailcombos; }
            set { retailcombos = value; RaisePropertyChanged("RetailComboList"); RaisePropertyChanged("UsedPromoList"); RaisePropertyChanged("PromoListStr"); }
        }

        /// <summary>
        /// Raises the two derived properties as well, since UsedPromoList appends a display entry
        /// for each combo in this list.
        /// </summary>
        public IList<PTypeComboEntity> ComboList
        {
            get { return combos; }
            set { combos = value; RaisePropertyChanged("ComboList"); RaisePropertyChanged("UsedPromoList"); RaisePropertyChanged("PromoListStr"); }
        }

        private string promoListStr;

        /// <summary>
        /// Computed text for the promotion banner; the getter rebuilds it on every read, so a value
        /// given to the setter lasts only until the next read.
        /// </summary>
        public string PromoListStr
        {
            get
            {
                // Worked example: one non-combo line with PromoVchCode "7", a rule with Id 7 named
                // A and one combo named B give "促销：A;   套餐：B;".
                string str = string.Empty;
                // Collects the promotion codes of cart lines that are not combos; lines with no
                // code or with IsCombos set add nothing to the promotion half of the text.
                var VchCodeList = PTypeModelList.Where(x => !string.IsNullOrEmpty(x.PromoVchCode) && x.IsCombos == false).Select(x => x.PromoVchCode).ToList();
                str += "促销：";
                // Keeps the rules whose Id, as a string, equals one of the collected codes, and
                // adds a semicolon after each name; a rule used by several lines still appears
                // once because the filter runs over PromoList.
                var VchcodeStr = PromoList.Where(x => (VchCodeList.Contains(x.Id.ToString()))).Select(x => x.RuleName + ";").ToList();
                VchcodeStr.ForEach(x => { str += x; });
                str += "   套餐：";
                // Every combo in RetailComboList is listed, whether or not a cart line uses it.
                var VchcodeSt2r = RetailComboList.Select(x => x.Name + ";").ToList();
                VchcodeSt2r.ForEach(x => { str += x; });
                // The backing field is overwritten on each read, so the getter always returns the
                // freshly built text.
                promoListStr = str;
                return promoListStr;
            }
            // Lets callers force a refresh notification, but the stored text is replaced at the
            // next read of the getter.
            set
            {
                promoListStr = value;
                RaisePropertyChanged("PromoListStr");
            }
        }


        #region Messenger List
        /// <summary>
        /// Flushes the queued property names to the view; setters that call AddPropertyChange take
        /// effect on screen only once this runs.
        /// </summary>
        public void RiseChange()
        {
            // Raises each queued name once; AddPropertyChange keeps the list free of duplicates.
            foreach (var p in PropertyChangedList)
            {
                RaisePropertyChanged(p);
            }
            // Any queued change marks the bill as changed; with an empty queue BillChanged keeps
            // its current value and is never reset here.
            if (PropertyChangedList.Count() > 0)
            {
                BillChanged = true;
            }

            // While the customer display shows a refund, the settlement message is not sent, so
            // the display is not overwritten.
            if (!IsShowingOut)
            {
                //发送信息到视图模式，以显示结帐
                decimal total = Convert.ToDecimal(SettleContent);
                // The message body is the settle content and the numeric OrderMoney code joined by
                // a pipe; for example content "12.50" gives "12.50|" followed by that code.
                string m = string.Format("{0}|{1}", SettleContent, (int)SettleType.OrderMoney);
                Messenger.Default.Send<string>(m, Welrera.Retail.Common.CommonEnums.MessengerEnum.ShowPtypeAddView);
            }
            // The queue is cleared only when a cart line is selected; with no selection the names
            // stay queued and are raised again on the next call.
            if (SelectItem != null)
                PropertyChangedList.Clear();
        }

        /// <summary>
        /// 添加同步UI改变的属性名称
        /// </summary>
        public void AddPropertyChange(string pro)
        {
            // Duplicates are skipped, so a property changed several times between flushes is
            // raised once.
            if (!PropertyChangedList.Contains(pro))
            {
                PropertyChangedList.Add(pro);
            }
        }
        #endregion


        /// <summary>
        /// 创建，打印订单时判断客显界面是否正在显示退款
        /// </summary>
        public bool IsShowingOut
        {
            // Plain flag with no change notification; RiseChange reads it to decide whether to
            // send the settlement message.
            get { return isShowingOut; }
            set
            {
                isShowingOut = value;
            }
        }

        /// <summary>
        /// 商品列表个商品数量，但不能大于10
        /// </summary>
        public string OrderNoticeBg
        {
            // Badge text for the count; counts above nine are stored as "+".
            get
            {
                return noticesCountBg;
            }
            set
            {
                // TryParse leaves result at 0 on failure, so text that is not a number is stored
                // as given; for example "12" becomes "+", "9" stays "9" and "abc" stays "abc".
                int result = 0;
                bool can = int.TryParse(value, out result);
                if (result > 9)
                {
                    value = "+";
                }
                noticesCountBg = value;
                RaisePropertyChanged("NoticesCountBg");
            }
        }
        /// <summary>
        /// 商品列表个商品数量，但不能大于10
        /// </summary>
        public string InOutOrderBg
        {
            get
            {
                return inOutOrderBg;
            }
            set
            {
                // Same capping rule as the other badges: a parsed count of 10 or more shows as
                // "+".
                int result = 0;
                bool can = int.TryParse(value, out result);
                if (result > 9)
                {
                    value = "+";
                }
                inOutOrderBg = value;
                RaisePropertyChanged("InOutOrderBg");
            }
        }
        /// <summary>
        /// 商品列表个商品数量，但不能大于10
        /// </summary>
        public string AllotOrderBg
        {
            get
            {
                return allotOrderBg;
            }
            set
            {
                // Same rule: "15" is stored as "+", while "3" or text that is not a number is kept
                // unchanged.
                int result = 0;
                bool can = int.TryParse(value, out result);
                if (result > 9)
                {
                    value = "+";
                }
                allotOrderBg = value;
                RaisePropertyChanged("AllotOrderBg");
            }
        }

        /// <summary>
        /// 商品列表个商品数量，但不能大于10
        /// </summary>
        public string OrderCountBg
        {
            get
            {
                return orderCountBg;
            }
            set
            {
                // Same rule: a count above nine is replaced by "+" before storing.
                int result = 0;
                bool can = int.TryParse(value, out result);
                if (result > 9)
                {
                    value = "+";
                }
                orderCountBg = value;
                RaisePropertyChanged("OrderBg");
            }
        }
        /// <summary>
        /// 订单消息个数
        /// </summary>
        public string OrderNoticeCount
        {
            get
            {
                return orderNoticeCount;
            }
            set
            {
                orderNoticeCount = value;
                RaisePropertyChanged("OrderNoticeCount");
            }


        }

        /// <summary>
        /// The shortcut properties here hold key labels for the view and raise their own names at
        /// once, without using the queued path.
        /// </summary>
        public string VipShortcut
        {
            get { return vipShortcut; }
            set
            {
                vipShortcut = value;
                RaisePropertyChanged("VipShortcut");
            }
        }

        public string WorkShiftShortCut
        {
            get { return workShiftShortCut; }
            set
            {
                workShiftShortCut = value;
                RaisePropertyChanged("WorkShiftShortCut");
            }
        }

        public string BackChangeShortcut
        {
            get { return backChangeShortcut; }
            set
            {
                backChangeShortcut = value;
                RaisePropertyChanged("BackChangeShortcut");
            }
        }

        public string AddPtypeShortcut
        {
            get { return addPtypeShortcut; }
            set
            {
                addPtypeShortcut = value;
                RaisePropertyChanged("AddPtypeShortcut");
            }
        }

        public string MinusPtypeShortcut
        {
            get { return minusPtypeShortcut; }
            set
            {
                minusPtypeShortcut = value;
                RaisePropertyChanged("MinusPtypeShortcut");
            }
        }

        public string PurchaseGoodsShortcut
        {
            get { return purchaseGoodsShortcut; }
            set
            {
                purchaseGoodsShortcut = value;
                RaisePropertyChanged("PurchaseGoodsShortcut");
            }
        }

        public string MoneyBoxShortcut
        {
            get { return moneyBoxShortcut; }
            set
            {
                moneyBoxShortcut = value;
                RaisePropertyChanged("MoneyBoxShortcut");
            }
        }

        public string OrderShortcut
        {
            get { return orderShortcut; }
            set
            {
                orderShortcut = value;
                RaisePropertyChanged("OrderShortcut");
            }
        }

        public string SalesOrderShortcut
        {
            get { return salesOrderShortcut; }
            set
            {
                salesOrderShortcut = value;
                RaisePropertyChanged("SalesOrderShortcut");
            }
        }


        public string InOutShortcut
        {
            get { return inOutShortcut; }
            set
            {
                inOutShortcut = value;
                RaisePropertyChanged("InOutShortcut");
            }
        }
        public string AllotTxtShortcut
        {
            get { return allotTxtShortcut; }
            set
            {
                allotTxtShortcut = value;
                RaisePropertyChanged("AllotTxtShortcut");
            }
        }

        public string StoreStockShortcut
        {
            get { return storeStockShortcut; }
            set
            {
                storeStockShortcut = value;
                RaisePropertyChanged("StoreStockShortcut");
            }
        }

        public string RefundShortcut
        {
            get { return refundShortcut; }
            set
            {
                refundShortcut = value;
                RaisePropertyChanged("RefundShortcut");
            }
        }

        public string NumShortcut
        {
            get { return numShortcut; }
            set
            {
                numShortcut = value;
                RaisePropertyChanged("NumShortcut");
            }
        }

        public string DisShortcut
        {
            get { return disShortcut; }
            set
            {
                disShortcut = value;
                RaisePropertyChanged("DisShortcut");
            }
        }

        public string PriceShortcut
        {
            get { return priceShortcut; }
            set
            {
                priceShortcut = value;
                RaisePropertyChanged("PriceShortcut");
            }
        }


        #endregion


        /// <summary>
        /// 会员的剩余积分
        /// </summary>
        private decimal nowPoints;

        /// <summary>
        /// Uses the queued path, so a new points value appears only after RiseChange runs.
        /// </summary>
        public decimal NowPoints
        {
            get { return nowPoints; }
            set { nowPoints = value; AddPropertyChange("NowPoints"); }
        }

        private decimal balance;

        /// <summary>
        /// Raised at once, unlike NowPoints, which waits for the flush.
        /// </summary>
        public decimal Balance
        {
            get { return balance; }
            set
            {
                balance = value;
                RaisePropertyChanged("Balance");
            }
        }

        private decimal addPoints;

        public decimal AddPoints
        {
            get { return addPoints; }
            set { addPoints = value; RaisePropertyChanged("AddPoints"); }
        }

        /// <summary>
        /// Plain auto-property with no notification; the view does not learn of changes to it
        /// through binding.
        /// </summary>
        public decimal RefundLoadPoints { get; set; }

        /// <summary>
        /// Set to true by RiseChange whenever queued changes exist; it is not cleared anywhere in
        /// this part of the class.
        /// </summary>
        public bool BillChanged
        {
            get; set;
        }


        private EmployeeEntity inputEmployeeEntity;

        /// <summary>
        /// Assigning an employee also updates InputEtypeStr and tells the main window the employee
        /// name.
        /// </summary>
        public EmployeeEntity InputEmployeeEntity
        {
            get { return inputEmployeeEntity; }
            set
            {
                inputEmployeeEntity = value;
                // Reads FullName from the new value, so null must not be assigned.
                InputEtypeStr = value.FullName;
                // Sends a main window message of type "etypeName" carrying the employee's full
                // name.
                MessagerManager.SendMessage(new MainMessage() { Type = MessageType.MainWindowMessageArrived, Sender = new MainWindowMessage() { type = "etypeName", Message = inputEmployeeEntity.FullName } });

                RaisePropertyChanged("InputEmployeeEntity");
            }
        }

        private PtypeShowEntity selectItem;

        /// <summary>
        /// RiseChange checks this for null to decide whether to clear the queued property names.
        /// </summary>
        public PtypeShowEntity SelectItem
        {
            get { return selectItem; }
            set
            {
                selectItem = value;
                RaisePropertyChanged("SelectItem");
            }
        }

        private string inputPreference;

        /// <summary>
        /// 优惠
        /// </summary>
        public string InputPreference
        {
            // An empty or null value reads as "0.00", and the field is set to that, so later reads
            // skip the check.
            get
            {
                if (string.IsNullOrEmpty(inputPreference))
                {
                    inputPreference = "0.00";
                }
                return inputPreference;
            }
            set
            {
                // An empty input is treated as "0.00" before the deduction is added.
                if (string.IsNullOrEmpty(value))
                {
                    value = "0.00";
                }

                // The entry deduction is added to the given amount; for example value "5" with a
                // deduction of 2 is stored as "7". Convert.ToDecimal throws for text that is not a
                // number.
                if (PreferenceDeduction != 0)
                {
                    inputPreference = (Convert.ToDecimal(value) + PreferenceDeduction).ToString();
                }
                else
                {
                    inputPreference = value;
                }
                // Queued, so the new preference shows only after RiseChange.
                AddPropertyChange("InputPreference");
            }
        }

        private decimal preferenceDeduction;

        /// <summary>
        /// 程序进入交易界面扣减的优惠
        /// </summary>
        public decimal PreferenceDeduction
        {
            get { return preferenceDeduction; }
            // Changing this does not recompute InputPreference; the deduction is applied the next
            // time InputPreference is set.
            set
            {
                preferenceDeduction = value;
                RaisePropertyChanged("preferenceDeduction");
            }
        }


        private string inputDiscount;


        /// <summary>
        /// 单品打折
        /// </summary>
        public string InputDiscount
        {
            // Reads as "1" when the stored text is empty, not a number, or zero, so a zero
            // discount is treated as no discount.
            get
            {
                // Example: "0.85" parses and is kept; "0" or "x" both make the getter store and
                // return "1".
                var i = 0.0f;
                var b = float.TryParse(inputDiscount, out i);
                if (i == 0 || !b)
                    inputDiscount = "1";
                return inputDiscount;
            }
            set
            {
                // An empty value becomes "0", which the getter then shows as "1".
                if (string.IsNullOrEmpty(value))
                {
                    value = "0";
                }
                // decimal.Parse throws on text that is not a number, so callers must pass numeric
                // text or an empty value.
                var discount = decimal.Parse(value);
                // The value is formatted through GetDecimalFormat with 3 before being stored as
                // text.
                inputDiscount = discount.GetDecimalFormat(3).ToString();
                AddPropertyChange("InputDiscount");
                // Refreshes the customer display after the discount changes, using the "other"
                // mode.
                SetCusScrenInfo("other");
            }
        }



        private string handlePerson;

        public string HandlePerson
        {
            get { return handlePerson; }
            set { handlePerson = value; RaisePropertyChanged("HandlePerson"); }
        }

        #region Shortcut
        private string vipSettleShortcut;

        public string VipSettleShortcut
        {
            get { return vipSettleShortcut; }
            set
            {
                vipSettleShortcut = value;
                RaisePropertyChanged("VipSettleShortcut");
            }
        }

        private string giveawayShortcut;

        public string GiveawayShortcut
        {
            get { return giveawayShortcut; }
            set
            {
                giveawayShortcut = value;
                RaisePropertyChanged("GiveawayShortcut");
            }
        }

        private string discountShortcut;

        public string DiscountShortcut
        {
            get { return discountShortcut; }
            set
            {
                discountShortcut = value;
                RaisePropertyChanged("DiscountShortcut");
            }
        }

        private string preferenceShortcut;

        public string PreferenceShortcut
        {
            get { return preferenceShortcut; }
            set
            {
                preferenceShortcut = value;
                RaisePropertyChanged("PreferenceShortcut");
            }
        }
        private string queryPtypeShortcut;

        public string QueryPtypeShortcut
        {
            get { return queryPtypeShortcut; }
            set
            {
                queryPtypeShortcut = value;
                RaisePropertyChanged("QueryPtypeShortcut");
            }
        }

        private string memberShortcut;

        public string MemberShortcut
        {
            get { return memberShortcut; }
            set
            {
                memberShortcut = value;
                RaisePropertyChanged("MemberShortcut");
            }
        }
        #endregion

        private string settleContent;

        public string SettleContent
        {
            get { return settleContent; }
            // Raises SettleKey too, so the view rereads both whenever the settlement content
            // changes.
            set
            {
                settleContent = value;
                RaisePropertyChanged("SettleContent");
                RaisePropertyChanged("SettleKey");
            }
        }

        private string settleKey;

        public string SettleKey
        {
            get { return settleKey; }
            set
            {
                settleKey = value;
                RaisePropertyChanged("SettleKey");
            }
        }

        private string collectOrRefundTip;

        public string CollectOrRefundTip
        {
            get { return collectOrRefundTip; }
            set
            {
                collectOrRefundTip = value;
                RaisePropertyChanged("CollectOrRefundTip");
            }
        }

        private string printUpBill;

        public string PrintUpBill
        {
            get { return printUpBill; }
            set
            {
                printUpBill = value;
                RaisePropertyChanged("PrintUpBill");
            }
        }

        private string upBillShortcut;

        public string UpBillShortcut
        {
            get { return upBillShortcut; }
            set
            {
                upBillShortcut = value;
                RaisePropertyChanged("UpBillShortcut");
            }
        }

        private string getBillShortcut;

        public string GetBillShortcut
        {
            get { return getBillShortcut; }
            set
            {
                getBillShortcut = value;
                RaisePropertyChanged("GetBillShortcut");
            }
        }

        private string delPtype;

        public string DelPtype
        {
            get { return delPtype; }
            set
            {
                delPtype = value;
                RaisePropertyChanged("DelPtype");
            }
        }

        private string resetBill;

        public string ResetBill
        {
            get { return resetBill; }
            set
            {
                resetBill = value;
                RaisePropertyChanged("ResetBill");
            }
        }

        public VipSeachTypeEnum vipSearchType;


        private string delMember;

        public string DelMember
        {
            get { return delMember; }
            set
            {
                delMember = value;
                RaisePropertyChanged("DelMember");
            }
        }

        private decimal cutBalance;

        /// <summary>
        /// 已划扣充值
        /// </summary>
        public decimal CutBalance
        {
            get { return cutBalance; }
            set { cutBalance = value; RaisePropertyChanged("CutBalance"); }
        }


        private decimal mPrefenrence;

        /// <summary>
        /// 已优惠
        /// </summary>
        public decimal MPrefenrence
        {
            get { return mPrefenrence; }
            // Rebuilds InputPreference as promotion preference plus manual preference; the sum is
            // recomputed from both parts each time, so the deduction added by InputPreference does
            // not pile up. Example: 1.5 and 3 give 4.5 before the deduction.
            set { mPrefenrence = value; InputPreference = (PromoPrefenrence + MPrefenrence).ToString(); RaisePropertyChanged("MPrefenrence"); }
        }

        private decimal promoPrefenrence;

        /// <summary>
        /// 促销优惠
        /// </summary>
        public decimal PromoPrefenrence
        {
            get { return promoPrefenrence; }
            // Notifies first and then rebuilds InputPreference from both parts, so setting either
            // part gives the same total.
            set
            {
                promoPrefenrence = value;
                RaisePropertyChanged("PromoPrefenrence");
                InputPreference = (PromoPrefenrence +MPrefenrence).ToString();
            }
        }


        private decimal total;

        public decimal Total
        {
            get { return total; }
            // Queued for RiseChange, as are AllCount and NowPoints.
            set { total = value; AddPropertyChange("Total"); }
        }


        private decimal allCount;

        public decimal AllCount
        {
            get { return allCount; }
            set { allCount = value; AddPropertyChange("AllCount"); }
        }


        /// <summary>
        /// Private list of cart lines; the shown code only declares it.
        /// </summary>
        private List<PtypeShowEntity> originPtypeList;

        public ObservableCollection<PtypeShowEntity> pTypeModelList;

        /// <summary>
        /// Cart lines shown in the grid; replacing the collection queues notifications for the list
        /// and for the promotion views derived from it.
        /// </summary>
        public ObservableCollection<PtypeShowEntity> PTypeModelList
        {
            get { return pTypeModelList; }
            set
            {
                pTypeModelList = value;
                decimal discount = string.IsNullOrWhiteSpace(InputDiscount) ? 1.00M : decimal.Parse(InputDiscount);
                // These three names take effect only at the next RiseChange, not when the
                // collection is assigned.
                AddPropertyChange("PTypeModelList");
                AddPropertyChange("UsedPromoList");
                AddPropertyChange("PromoListStr");
            }
        }

        /// <summary>
        /// 专门伺候套餐的list
        /// </summary>
        public List<PtypeShowEntity> PTypeComboList
        {
            get { return pTypeComboList; }
            // Queues a notification for PTypeModelList rather than for its own name, so views
            // bound to the main list refresh when the combo list changes.
            set
            {
                pTypeComboList = value;
                AddPropertyChange("PTypeModelList");
            }
        }

        private string comboStr;

        public string ComboStr
        {
            get
            {
                return comboStr;
            }
            set
            {
                comboStr = value;
                RaisePropertyChanged("ComboStr");
            }
        }


        private string ptypeStr;

        /// <summary>
        /// Reads return the text trimmed; null or empty text is returned as is.
        /// </summary>
        public string PtypeStr
        {
            get
            {
                if (!string.IsNullOrEmpty(ptypeStr))
                { return ptypeStr.Trim(); }
                else { return ptypeStr; }
            }
            // Whatever the branch does, the last assignment trims the value, so the stored text is
            // always trimmed and null must not be assigned.
            set
            {
                if (!string.IsNullOrEmpty(ptypeStr))
                { ptypeStr = value.Trim(); }
                else { ptypeStr = value; }
                ptypeStr = value.Trim();
                RaisePropertyChanged("PtypeStr");
            }
        }

        private string wxUserCode;

        /// <summary>
        /// Auto-property; it does not use the wxUserCode field declared above.
        /// </summary>
        public string WxuserCode { get; set; }

        private string inputEtypeStr;

        public string InputEtypeStr
        {
            get
            {
                return inputEtypeStr;
            }
            set
            {
                inputEtypeStr = value;
                RaisePropertyChanged("InputEtypeStr");
            }
        }


        private bool canEnable;
        /// <summary>
        /// 能否启用商品输入
        /// </summary>
        public bool CanEnable
        {
            get
            {
                return canEnable;
            }
            set
            {
                canEnable = value;
                RaisePropertyChanged("CanEnable");
            }
        }
        #region List
        public string TxtPtypeHint
        {
            get
            {
                return txtPtypeHint;
            }
            set
            {
                txtPtypeHint = value;
                RaisePropertyChanged("TxtPtypeHint");
            }
        }
        #endregion

        /// <summary>
        /// 已经使用的促销信息
        /// </summary>
        private List<DisplayShowEntity> usedPromoList;

        /// <summary>
        /// Each read builds a new list: the stored promotions followed by one display entry per
        /// combo name.
        /// </summary>
        public List<DisplayShowEntity> UsedPromoList
        {
            get
            {
                // Clears the change hint as a side effect of every read.
                ClearChangeHint();
                // Works on a deep copy, so adding combo entries does not grow the stored list on
                // repeated reads.
                var resultPromoList = usedPromoList.DeepClone();
                // ComboList must not be null here, or the read throws.
                resultPromoList.AddRange(ComboList.Select(a => new DisplayShowEntity() { Name = a.ComboName }));
                return resultPromoList;
            }
            set
            {
                usedPromoList = value;
                RaisePropertyChanged("UsedPromoList");
            }
        }
        #region 是否启用商品输入相应ViewModel
        private double isEnabledProtectEnabled;

        public double IsEnabledProtectEnabled
        {
            get { return isEnabledProtectEnabled; }
            set
            {
                isEnabledProtectEnabled = value;
                RaisePropertyChanged("IsEnabledProtectEnabled");
            }
        }
        #endregion
        /// <summary>
        /// 是否显示SNNO
        /// </summary>
        private Visibility visiSnno;

        public System.Windows.Visibility VisiSnno
        {
            get { return visiSnno; }
            set { visiSnno = value; RaisePropertyChanged("VisiSnno"); }
        }

        /// <summary>
        /// 是否单品有优惠
        /// </summary>
        private bool isHasPrePms;

        public bool IsHasPrePms
        {
            get { return isHasPrePms; }
            set { isHasPrePms = value; RaisePropertyChanged("IsHasPrePms"); }
        }

        /// <summary>
        /// 是否单品有打折
        /// </summary>
        private bool isHasDisPms;

        public bool IsHasDisPms
        {
            get { return isHasDisPms; }
            set { isHasDisPms = value; RaisePropertyChanged("IsHasDisPms"); }
        }

        #endregion
        #region 支付
        private string settlementMountReceivable;
        public string SettlementMountReceivable
        {
            get { return settlementMountReceivable; }
            set
            {
                settlementMountReceivable = value;
                RaisePropertyChanged("SettlementMountReceivable");

            }
        }
        private string paidInAmount;

        public string PaidInAmount
        {
            get { return paidInAmount; }
            set
            {
                paidInAmount = value;
                RaisePropertyChanged("PaidInAmount");

            }
        }

        private string giveChange;

        public string GiveChange
        {
            get { return giveChange; }
            set
            {
                giveChange = value;
                RaisePropertyChanged("GiveChange");

            }
        }

        private string settlementMountReceivableText;

        public string SettlementMountReceivableText
        {
            // Returns an empty string while SettlementMountReceivable is null, whatever text is
            // stored.
            get { return SettlementMountReceivable == null ? "" : settlementMountReceivableText; }
            set
            {
                settlementMountReceivableText = value;
                RaisePropertyChanged("SettlementMountReceivableText");

            }
        }

        private string paidInAmountText;

        public string PaidInAmountText
        {
            // Shows nothing until PaidInAmount has a value.
            get { return PaidInAmount == null ? "" : paidInAmountText; }
            set
            {
                paidInAmountText = value;
                RaisePropertyChanged("PaidInAmountText");

            }
        }

        private string giveChangeText;

        public string GiveChangeText
        {
            // Same rule: empty text while GiveChange is null.
            get { return GiveChange == null ? "" : giveChangeText; }
            set
            {
                giveChangeText = value;
                RaisePropertyChanged("GiveChangeText");

            }
        }
        #endregion
        #region 命令


        /// <summary>
        /// Commands with a private setter can only be assigned inside this class; the ones below
        /// with public setters can be replaced from outside.
        /// </summary>
        public RelayCommand<object> VipManageCommand { get; private set; }


        public RelayCommand<object> OpenCashBoxCommand { get; private set; }

        public RelayCommand<object> ShowStoreInOutCommand { get; private set; }

        public RelayCommand<object> OrderNoticeMenuItemCommand { get; private set; }

        public RelayCommand<object> AllotOrderMenuItemCommand { get; private set; }

        public RelayCommand<object> NumberCardConsumeCommand { get; private set; }

        public RelayCommand<object> ShowStoreStockCommand { get; private set; }

        public RelayCommand<object> GetSalesOrderCommand { get; private set; }


        /// <summary>
        /// Public setter; the registration methods or other code may assign it.
        /// </summary>
        public RelayCommand<object> AddPTypeCountCommand { get; set; }


        public RelayCommand<object> WorkShiftCommand { get; set; }

        public RelayCommand<object> BackChangeCommand { get; set; }


        public RelayCommand<object> ReducePTypeCountCommand { get; set; }


        public RelayCommand<object> UpBillCommand { get; set; }


        public RelayCommand<object> GetBillCommand { get; set; }


        public RelayCommand<object> ChangeSnnoCommand { get; set; }


        public RelayCommand<object> DoubleClickCellCommand { get; set; }

        public RelayCommand<object> SoftKeyboardInputCommand { get; set; }

        public RelayCommand<object> RefundCommand { get; set; }


        public RelayCommand<object> SaveHintCommand { get; set; }

        public RelayCommand<object> SelectedTextFousCommand { get; set; }


        public RelayCommand<object> EnterPtypCodeeCommand { get; set; }


        public RelayCommand<object> ShortCutPtypeCommand { get; set; }


        public RelayCommand<object> DeletePtypeCommand { get; set; }

        public RelayCommand<object> EnterEtypeCommand { get; set; }

        public RelayCommand<object> SelectVipMemberCommand { get; set; }


        public RelayCommand<object> EnterSelectVipMemberCommand { get; set; }


        public RelayCommand<object> DeleteVipMemberCommand { get; set; }


        public RelayCommand<object> EnterPromoCommand { get; set; }


        public RelayCommand<object> ChangeCountCommand { get; set; }


        public RelayCommand<object> ViewComboDetailCommand { get; set; }


        public RelayCommand<object> PrintLastOrderCommand { get; set; }


        public RelayCommand<object> ClearpageCommand { get; set; }

        public RelayCommand<object> EnterPreCommand { get; set; }

        public RelayCommand<object> EnterDisCommand { get; set; }


        public RelayCommand<object> AlterSnCommand { get; set; }


        public RelayCommand<object> OpenOrderDiscount { get; set; }
        public RelayCommand<object> OpenOrderPreference { get; set; }
        public RelayCommand<object> GiveawayCommand { get; set; }
        public RelayCommand<object> OpenPromoExec { get; set; }

        public RelayCommand<object> PurchaseGoodsCommand { get; set; }


        #endregion


        /// <summary>
        /// 快捷键用到的所有命令
        /// </summary>
        public void RegisterMVVMCommand()
        {
            // The three registration steps run in this order, so a command assigned in a later
            // step replaces one of the same property from an earlier step.
            PartOneRegistration();

            PartTwoRegistration();

            PartThreeRegistration();
        }

    }
}
