/*
 * View model for the exchange bill screen, built on RefundViewModel with its order type set to
 * RetailChangeBill. Construction rewrites the billing label, registers the command that opens the
 * BackChangeSelector float window, and reads shortcut keys from KeyboardManager to build button
 * and settle labels. InitInfo loads an original bill, recomputes totals and refreshes the current
 * member's balance, points and discount through CustomerBiz. SetOrderEntity fills the entity that
 * gets saved, and SaveHint refuses to save unless some rows are unselected, then hands off to the
 * base flow.
 */
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Utils;
using System;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using System.Collections.Generic;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 退换货Viewmodel
    /// </summary>
    public class ReturnBackViewModel : RefundViewModel
    {
        #region 构造方法

        /// <summary>
        /// Both dictionaries reference the KeyboardManager singleton's maps, keyed by function
        /// name; GetAllShortut fills them.
        /// </summary>
        private Dictionary<string, ShortcutEntity> dicShortcut = null;
        private Dictionary<string, ShortcutEntity> dicFunShortcut = null;

        public ReturnBackViewModel(OrderBillEntity orderModel)
            : base()
        {
            // Step order matters here: the base label is rewritten first, and GetAllShortut may
            // replace it again when an '开单退货' key exists. Example: any '开单' or '退货' in the base
            // label becomes '返回'.
            this.BillingShortcut = this.BillingShortcut.Replace("开单", "返回").Replace("退货", "返回");
            this.orderType = VchTypes.RetailChangeBill;
            this.CanEnable = true;
            RegisterCommand();
            GetAllShortut();
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public ReturnBackViewModel()
            : this(null)
        {

        }
        #endregion

        #region 属性

        /// <summary>
        /// 原始单据
        /// </summary>
        public OrderBillEntity OriginBillInfo { get; set; }

        /// <summary>
        /// 退货按钮提示
        /// </summary>
        private string changeOutBill;
        public string ChangeOutBill
        {
            get
            {
                return this.changeOutBill;
            }
            set
            {
                this.changeOutBill = value;
                this.RaisePropertyChanged("ChangeOutBill");
            }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 退货调单执行，重用退货调单
        /// </summary>
        public RelayCommand<object> LoadBackBillCommand { get; private set; }

        #endregion

        #region Public Method

        public override void ClearPage(bool needRefresh = false)
        {
            base.ClearPage(needRefresh);
        }

        /// <summary>
        /// 获取所有快捷键
        /// </summary>
        private void GetAllShortut()
        {
            dicShortcut = KeyboardManager.Instance.dicKey;
            dicFunShortcut = KeyboardManager.Instance.dicFunKey;

            // Each matching key overwrites SettleKey, so when several of these keys exist, the
            // last one enumerated decides the settle label. The '退货调单' and '换货' branches index
            // '结算' directly, which throws KeyNotFoundException if that entry is absent.
            foreach (var item in dicFunShortcut.Keys)
            {
                if (item == "开单退货")
                {
                    // Labels use the 'caption|key text' form; for example, a key text of F1 gives
                    // '开单|F1'.
                    BillingShortcut = string.Format("开单|{0}", dicFunShortcut[item].KeyTxt);
                    this.CollectOrRefundTip = "应付";

                    var submitKey = string.Format("结算|{0}", dicFunShortcut[item].KeyTxt);
                    this.SettleKey = submitKey;
                }
                else if (item == "退货调单")
                {
                    BackoutBill = string.Format("换货调单|{0}", dicFunShortcut[item].KeyTxt);
                    CollectOrRefundTip = "应付";

                    string k1 = this.dicFunShortcut["结算"].KeyTxt;
                    var submitKey = string.Format("结算|{0}", k1);
                    this.SettleKey = submitKey;
                }
                else if(item == "换货")
                {
                    // ChangeOutBill and the '换货结算' settle label are set only from the '换货' entry.
                    ChangeOutBill = string.Format("换货调单|{0}", dicFunShortcut[item].KeyTxt);
                    CollectOrRefundTip = "应付";

                    string k1 = this.dicFunShortcut["结算"].KeyTxt;
                    var submitKey = string.Format("换货结算|{0}", k1);
                    this.SettleKey = submitKey;
                }
                else
                {

                }
            }

            

        }

        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="billModel"></param>
        public override void InitInfo(OrderBillEntity billModel)
        {
            // OriginBillInfo and PreferenceDeduction are assigned before base.InitInfo runs; the
            // totals below are computed from the rows that base call fills.
            this.OriginBillInfo = billModel;
            PreferenceDeduction = billModel.PreferenceDeduction;
            base.InitInfo(billModel);
            // Total sums LightTotal over rows with a non-empty Id, rounded to 2 decimals.
            this.Total = PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id)).Sum(p => p.LightTotal).GetDecimalFormat(2);
            SetMPrefenrence();
            // Example: Total 120.50 and a bill Preference of 0.50 give SettleContent "120.00".
            this.SettleContent = (Total - billModel.Preference).ToString();
            SetAllCountAndJtotal(null, "list");
            //退货调单后可录入换出的商品
            SetEnable(true);

            // Member data is refreshed only when a member with a non-blank ID is loaded. The
            // latest balance, points, discount and password flag are copied into the shared
            // VipMemberBusiness entity, and CustomerBiz's point rules replace pointrules.
            if (VipMemberBusiness.VipMemberEntity != null && !string.IsNullOrWhiteSpace(VipMemberBusiness.VipMemberEntity.ID))
            {
                var bis = new CustomerBiz();//会员折扣，更新成最新的会员，但是不更新界面的值了
                var customer = bis.GetEntityById(VipMemberBusiness.VipMemberEntity.VipMemberId, false, VipMemberBusiness.VipMemberEntity.CustomerID);
                this.pointrules = bis.vipPointRules;
                if (customer != null)
                {
                    VipMemberBusiness.VipMemberEntity.Balance = customer.Balance;
                    VipMemberBusiness.VipMemberEntity.Points = customer.Points;
                    VipMemberBusiness.VipMemberEntity.Discount = customer.Discount;
                    VipMemberBusiness.VipMemberEntity.HasPassWord = customer.HasPassWord;
                    this.NowPoints = VipMemberBusiness.VipMemberEntity.Points.GetDecimalFormat(4);
                    // Balance can be spent only by a LocalVip member while the server is
                    // connected; other platforms and offline mode disable it and leave Balance
                    // unchanged.
                    if (VipMemberBusiness.VipMemberEntity.PlatformType == (int)Common.CommonEnums.PlatformTypeEnum.LocalVip)
                    {
                        if (ClientUtils.ServerConnected())
                        {
                            this.canUseBanlace = true;
                            this.Balance = VipMemberBusiness.VipMemberEntity.Balance.GetDecimalFormat(2);
                        }
                        else
                        {
                            this.canUseBanlace = false;
                        }
                    }
                    else
                        this.canUseBanlace = false;
                }
                // InputDiscount is taken from the member entity even when the customer lookup
                // returned null.
                this.InputDiscount = VipMemberBusiness.VipMemberEntity.Discount.ToString();
            }
        }

        private void RegisterCommand()
        {
            LoadBackBillCommand = new RelayCommand<object>((args) =>
            {
                // Opens the BackChangeSelector plugin as a float window titled '换货'.
                PluginWindowHelper.Show("BackChangeSelector", "换货", Common.Message.MessageType.Float);
            });
        }

        /// <summary>
        /// Rounds each row and derives the unit price from the line total. Example: LightTotal 30
        /// and Count 4 give JPrice 7.5000. OldDiscount keeps the unrounded discount while OldCount
        /// takes the rounded count; drafts keep their existing OldPrice, and other rows take the
        /// rounded Price.
        /// </summary>
        protected override void priceCalc(PtypeShowEntity item, bool isDraft = false)
        {
            item.LightTotal = item.LightTotal.GetDecimalFormat(2);
            item.JPrice = (item.LightTotal / item.Count).GetDecimalFormat(4);
            item.OldDiscount = item.Discount;
            item.Discount = item.Discount.GetDecimalFormat(3);
            item.Count = item.Count.GetDecimalFormat(4);
            item.OldCount = item.Count;
            item.Price = item.Price.GetDecimalFormat(4);
            item.SalePrice = item.SalePrice.GetDecimalFormat(4);
            item.OldPrice = isDraft ? item.OldPrice : item.Price;
        }

        /// <summary>
        /// 订单保存实体赋值
        /// 特殊业务逻辑出现次函数可能会被重写
        /// </summary>
        /// <param name="model">订单保存实体</param>
        public override void SetOrderEntity(OrderShowEntity model, bool isDraft)
        {
            // Each save gets a fresh Cuid, so the new bill never reuses the original's ID;
            // OriginalOrderID carries the link back.
            model.ID = Cuid.NewCuid();
            model.CompanyID = RetailBaseViewModel.companyId;
            model.WorkID = RetailBaseViewModel.workId;
            model.CreatorId = RetailBaseViewModel.creatorId;
            // The employee fields stay empty unless an employee entity exists and its input text
            // is not blank.
            model.ETypeId = InputEmployeeEntity == null || string.IsNullOrWhiteSpace(this.InputEtypeStr) ? string.Empty : InputEmployeeEntity.ID;
            model.CustomerId = VipMemberBusiness.VipMemberEntity == null ? string.Empty : VipMemberBusiness.VipMemberEntity.ID;
            model.ETypeName = InputEmployeeEntity == null || string.IsNullOrWhiteSpace(this.InputEtypeStr) ? string.Empty : InputEmployeeEntity.FullName;
            // OrginalTotal is the pre-discount sum of Price × Count over rows with an Id; for
            // example, 2 × 10.00 + 1 × 5.50 = 25.50.
            model.OrginalTotal = this.PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id)).Sum(p => p.Price * p.Count).GetDecimalFormat(2);
            model.Total = this.Total.GetDecimalFormat(2);
            model.SettleTotal = this.GetSettleTotal(Total);

            model.CreateTime = DateTime.Now;
            model.IsDraft = isDraft;
            model.PrintTimes = 0;
            // A blank preference means 0 and a blank discount means 1; non-numeric text makes
            // decimal.Parse throw FormatException.
            var preference = string.IsNullOrWhiteSpace(this.InputPreference) ? 0 : decimal.Parse(this.InputPreference);
            model.Preference = preference;
            model.InputPreference = preference;
            model.Discount = string.IsNullOrWhiteSpace(this.InputDiscount) ? 1 : decimal.Parse(this.InputDiscount);
            model.OrderType = (int)VchTypes.RetailChangeBill;
            model.ReturnType = (int)ReturnTypeEnum.UnKnow;
            model.UploadStatus = (int)UploadStatusEnum.UnUpload;
            model.OriginalOrderID = orderid;
            // AddPoints goes through ToString and decimal.Parse, so its text form must parse as a
            // decimal in the current culture.
            model.BonusPoints = decimal.Parse(this.AddPoints.ToString());
            model.IntegralAmount = 0;
            model.IntegralExchange = 0;
            model.LocalNumber = RetailBaseViewModel.number;
            model.VipcardAmount = this.CutBalance;
            model.WxOrderCode = this.WxuserCode;
        }

        public override void SaveHint(string payCode = null, int payType = 0)
        {
            // Rows with IsSelected false count as the goods being exchanged out; at least one is
            // required before the base save flow runs.
            List<PtypeShowEntity> items = PTypeModelList.Where(x => !x.IsSelected).ToList();
            if (items.IsNull() || items.Count() == 0)
            {
                TipMessageManager.ShowMessage("请选择换出的商品!");
                return;
            }

            base.SaveHint(payCode,payType);

        }
        #endregion 
    }
}
