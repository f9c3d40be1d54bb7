/*
 * Manages the state of the retail sales page: it decides whether changed prices, discounts,
 * preference amounts or gifts need the store master's password, and it resets the page or the
 * member. It also opens the weighing scale, removes order lines, rounds amounts, builds shortcut
 * labels, builds the order model and updates the notice counters. CheckNeedMasterPass compares
 * each line's current values with its Old values and, for new orders, with the member discount.
 * Most methods end by recomputing totals and refreshing the customer screen. PTypeModelList,
 * VipMemberBusiness.VipMemberEntity and CanEnable are shared state that nearly every method reads
 * or replaces.
 */
using Welrera.Retail.BillPlugin.Attrbutes;
using Welrera.Retail.BillPlugin.Enums;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Impl.Query;
using ComPos;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 零售界面基类
    /// </summary>
    public partial class RetailBaseViewModel : OrderQueryViewModel.PtypeShowViewModelBase
    {
        #region 判断是否需要授权

        /// <summary>
        /// Returns true when at least one of four flags is set. Each flag is set only when a
        /// matching change is found and PermissionHelper.IsNeedPassword reports for creatorId that
        /// the given permission code needs a password. An administrator always gets false.
        /// </summary>
        public bool CheckNeedMasterPass()
        {
            bool notHasModifyPriceP = false;//没有改价权限
            bool notHasChangeDiscP = false;//没有改折权限
            bool notHasChangePreP = false;//没有改优惠权限
            bool notHasAddGiveawayP = false;//没有【新增赠品】权限
            // The store is loaded before the admin check, but it is used only at the end to see
            // whether a store password is set.
            var storeModel = new StoreDal().GetStoreEntity(CurrentAuthHelper.CurrentUser.StoreID, CurrentAuthHelper.CurrentUser.CompanyID);

            // masterId is filled lazily and only while it is blank, so later calls reuse it. If
            // GetStoreMaster returns null, it stays blank and the lookup repeats on the next call.
            if (string.IsNullOrWhiteSpace(masterId))
            {
                PtypeBiz ptypeBiz = new PtypeBiz(companyId);
                OperatorEntity model = ptypeBiz.GetStoreMaster(storeId);
                if (model != null)
                    masterId = model.ID;
            }
            // The admin return comes after the master lookup, so masterId is filled even for
            // administrators.
            if (PermissionHelper.IsAdmin(creatorId, companyId))
            {
                return false;
            }
            // Existing-order path: each line's current Price and Discount are compared with its
            // Old values, and promotion lines are skipped.
            if (!CanEnable)  //修改已存在订单
            {
                if (PTypeModelList.Any(item => item.OldPrice != item.Price && !item.IsPromo))
                {
                    notHasModifyPriceP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2190);
                }
                if (PTypeModelList.Any(item => item.OldDiscount != item.Discount && !item.IsPromo))
                {
                    notHasChangeDiscP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2163);
                }
                // For combo lines only a raised price counts, and it sets the discount flag rather
                // than the price flag. The code is the same as above, so either check alone is
                // enough to raise it.
                if (PTypeModelList.Where(p => p.IsCombos).Any(item => item.OldPrice < item.Price && !item.IsPromo))
                {
                    notHasChangeDiscP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2163);
                }
                // Blank input counts as 0. Decimal.Parse throws FormatException on text it cannot
                // parse, and that exception leaves this method. Only a preference below the saved
                // order's is checked: saved 5 with input "3" gives 3 < 5, so the check runs.
                decimal tempProject = string.IsNullOrWhiteSpace(InputPreference) ? 0 : Decimal.Parse(InputPreference);
                if (tempProject < oldorderentity.Preference)
                {
                    notHasChangePreP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2191);
                }
            }
            else  //新增订单
            {
                // A return is checked for raises only: a discount or price above its old value.
                // Merged lines are left out of the price check.
                if (this.orderType == VchTypes.RetailBackBill)   //整单打折
                {

                    if (PTypeModelList.Any(item => item.OldDiscount < item.Discount))
                    {
                        notHasChangeDiscP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2163);
                    }
                    if (PTypeModelList.Where(x => x.Merged == false).Any(item => item.OldPrice < item.Price))
                    {
                        notHasModifyPriceP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2190);
                    }
                    decimal tempProject = string.IsNullOrWhiteSpace(InputPreference) ? 0 : Decimal.Parse(InputPreference);
                    // The preference check runs only when the typed amount exceeds MPrefenrence
                    // and no promotion preference applies. With MPrefenrence 2, input "5" and
                    // PromoPrefenrence 0 it runs; with PromoPrefenrence 1 it is skipped.
                    if (tempProject > MPrefenrence && PromoPrefenrence == 0)
                    {
                        notHasChangePreP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2191);
                    }
                }
                else if (this.orderType == VchTypes.RetailChangeBill)    //换货
                {
                    // Lazy filter that each query below enumerates again. It excludes gift,
                    // promotion and combo lines, and also IsSelected lines, which GetModel
                    // requires as the items coming in on an exchange.
                    IEnumerable<PtypeShowEntity> tempitems = PTypeModelList.Where(x => !x.IsGiveaway && !x.IsSelected
                        && !x.IsPromo && !x.IsCombos);

                    //验证是否存在改价
                    if (tempitems.Any(item => item.OldPrice != item.Price))
                    {
                        notHasModifyPriceP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2248);
                    }

                    //是否会员打折
                    if (VipMemberBusiness.VipMemberEntity != null
                        && !string.IsNullOrWhiteSpace(VipMemberBusiness.VipMemberEntity.ID))
                    {
                        // With a member present, any line with an Id whose Discount differs from
                        // the member's Discount counts as a discount change. Rows with an empty Id
                        // are ignored here, as in the totals.
                        var temVipPtypeChangeDisc = tempitems.FirstOrDefault(p => !string.IsNullOrEmpty(p.Id) && p.Discount != VipMemberBusiness.VipMemberEntity.Discount);
                        if (temVipPtypeChangeDisc != null)
                        {
                            notHasChangeDiscP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2250);
                        }
                    }
                    else//非会员改价
                    {
                        // Without a member, any discount other than 1 counts. 1 is the value
                        // ClearVip restores through ChangeDiscount(1).
                        var temNoVipPtypeChangeDisc = tempitems.FirstOrDefault(p => !string.IsNullOrEmpty(p.Id) && p.Discount != 1);
                        if (temNoVipPtypeChangeDisc != null)
                        {
                            notHasChangeDiscP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2251);
                        }
                    }

                    //是否改优惠
                    decimal tempProject = string.IsNullOrWhiteSpace(InputPreference) ? 0 : Decimal.Parse(InputPreference);
                    if (tempProject > MPrefenrence && PromoPrefenrence == 0)
                    {
                        notHasChangePreP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2253);
                    }

                    //是否含赠品
                    var temGift = PTypeModelList.ToList().Find(m => m.IsGiveaway && string.IsNullOrEmpty(m.PromoVchCode));
                    if (temGift != null)
                    {
                        notHasAddGiveawayP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2255);
                    }
                }
                else
                {
                    // Ordinary sale: promotion, gift and combo lines are left out of the
                    // price-change check.
                    if (PTypeModelList.Any(item => item.OldPrice != item.Price && !item.IsPromo && !item.IsGiveaway && !item.IsCombos))
                    {
                        notHasModifyPriceP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2168);
                    }

                    //是否会员打折
                    if (VipMemberBusiness.VipMemberEntity != null
                        && !string.IsNullOrWhiteSpace(VipMemberBusiness.VipMemberEntity.ID))
                    {
                        var temVipPtypeChangeDisc = PTypeModelList.FirstOrDefault(p => !string.IsNullOrEmpty(p.Id) && p.Discount != VipMemberBusiness.VipMemberEntity.Discount && !p.IsPromo && !p.IsCombos);
                        if (temVipPtypeChangeDisc != null)
                        {
                            notHasChangeDiscP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2166);
                        }
                    }
                    else//非会员改价
                    {
                        // Unlike the member branch, this non-member check leaves out promotion
                        // lines but still includes combo lines.
                        var temNoVipPtypeChangeDisc = PTypeModelList.FirstOrDefault(p => !string.IsNullOrEmpty(p.Id) && !p.IsPromo && p.Discount != 1);
                        if (temNoVipPtypeChangeDisc != null)
                        {
                            notHasChangeDiscP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2166);
                        }
                    }

                    //是否改优惠
                    decimal tempProject = string.IsNullOrWhiteSpace(InputPreference) ? 0 : Decimal.Parse(InputPreference);
                    if (tempProject > MPrefenrence && PromoPrefenrence == 0)
                    {
                        notHasChangePreP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2164);
                    }

                    //是否含赠品
                    var temGift = PTypeModelList.ToList().Find(m => m.IsGiveaway && !m.IsPromo);
                    if (temGift != null)
                    {
                        notHasAddGiveawayP = PermissionHelper.IsNeedPassword(creatorId, companyId, 2234);
                    }
                }
            }
            // When the store exists but has no password, any set flag turns into an exception
            // instead of true, so callers must catch it. If the store cannot be loaded, the flags
            // are returned as they are.
            if (storeModel != null && string.IsNullOrEmpty(storeModel.StorePass))
            {
                //改价、改折、优惠、新增赠品时需弹出：没设置门店密码，请到后台：资料-门店管理设置门店密码
                if (notHasModifyPriceP || notHasChangePreP || notHasChangeDiscP || notHasAddGiveawayP)
                {
                    throw new Exception("没设置门店密码，请到后台：资料-门店管理设置门店密码");
                }
            }
            return notHasModifyPriceP || notHasChangePreP || notHasChangeDiscP || notHasAddGiveawayP;
        }

        #endregion


        /// <summary>
        /// 清空页面
        /// </summary>
        public virtual void ClearPage(bool needRefresh = false)
        {
            // handleType is set first so other code can tell that the following changes come from
            // a page clear.
            handleType = Enums.HandleType.Clear;
            GetGoodsStcok.goodsstockList.Clear();
            // The line list is replaced with a new collection rather than cleared, so any code
            // still holding the old instance keeps the old lines.
            PTypeModelList = new ObservableCollection<PtypeShowEntity>();
            orderPromoPerferences.Clear();
            erpPromoPreference.Clear();
            InitNewModels();
            SetEtypeInfo();
            PreferenceDeduction = 0;
            InputDiscount = string.Empty;
            PtypeStr = string.Empty;
            SettleContent = "0";
            AllCount = 0;
            Total = 0;
            MPrefenrence = 0;
            PromoPrefenrence = 0;
            RetailComboList = new List<PromotionShowEntity>();
            ComboList = new List<PTypeComboEntity>();
            PTypeComboList = new List<PtypeShowEntity>();
            UsedPromoList = new List<DisplayShowEntity>();

            this.IntegralAmount = 0;
            this.IntegralExchange = 0;
            this.VchCode = string.Empty;
            // The member becomes a guest entity with no ID. ClearVip and CheckNeedMasterPass treat
            // that as "no member".
            VipMemberBusiness.VipMemberEntity = new CustomerEntity() { CustomerName = "来宾" };
            SetCusScrenInfo("list");
            canUseBanlace = false;
            this.InputPreference = "";
            this.PreferenceDeduction = 0;
            this.SelectItem = null;
            this.AddPoints = 0;
            this.NowPoints = 0;
            this.Balance = 0;
            this.CutBalance = 0;
            this.RefundLoadPoints = 0;

            number = string.Empty;
            orderid = string.Empty;
            VipMemberBusiness.VipMemberStr = string.Empty;
            IsGetBill = false;
            //整单号无限制状态
            SetEnable(true);
            // Discount and preference permissions and the customer-screen images are reloaded only
            // on request; otherwise IsHasDisPms and IsHasPrePms keep their earlier values. The
            // customer-screen view model may be null and is then skipped.
            if (needRefresh)
            {
                IsHasDisPms = PermissionHelper.IsHasPermission(creatorId, companyId, 2167);
                IsHasPrePms = PermissionHelper.IsHasPermission(creatorId, companyId, 2165);
                var temModel = CustomerScren.viewModel;
                if (temModel != null)
                {
                    temModel.SetPicVisi();
                    temModel.InitScrenImages();
                    temModel.InitAdvPics();
                }
            }
            IsShowingOut = false;
            RiseChange();
            // The customer screen is refreshed twice: with "list" after the lines are cleared, and
            // again with an empty argument once all fields are reset.
            SetCusScrenInfo("");
        }

        public void ClearVip()
        {
            // handleType is reset before the early returns, so it changes even when there is no
            // member to remove.
            handleType = Enums.HandleType.None;

            if (null == VipMemberBusiness.VipMemberEntity
                || string.IsNullOrEmpty(VipMemberBusiness.VipMemberEntity.ID))
                return;
            // On an existing order (CanEnable false) the member is kept.
            if (!CanEnable)
                return;
            VipMemberBusiness.VipMemberEntity = new CustomerEntity() { CustomerName = "来宾" };
            canUseBanlace = false;
            this.VipMemberBusiness.VipMemberStr = string.Empty;
            this.AddPoints = 0;//累积积分
            this.NowPoints = 0;//当前积分
            this.Balance = 0; //预存余额
            this.InputDiscount = "";
            // Line discounts return to 1 before AfterAlterOrder recomputes the order, and only
            // after that are the point rules dropped.
            this.ChangeDiscount(1);
            this.AfterAlterOrder();
            this.pointrules = null;
            this.SetCusScrenInfo("");
        }


        /// <summary>
        /// 创建计价秤实体
        /// </summary>
        /// <returns></returns>
        public bool CreateSteelYard()
        {
            // Rebuilds the serial settings from the saved scale configuration on each call. The
            // callback is kept in the fOnShowWeight field, so the delegate handed to ReceiveDele
            // stays reachable as long as this view model does.
            SteelConfig config = SysConfigManager.steelConfig;
            this.fOnShowWeight = new ComPos.SteelYards.TOnShowWeight(OnShowWeight);
            ComConfig comConfig = new ComConfig()
            {
                BaudRate = config.BraudRate,
                DataBits = config.DataByte,
                Parity = config.CheckByte,
                PortName = config.ComName,
                StopBits = config.StopByte,
                ReceiveDele = fOnShowWeight
            };
            try
            {
                // An existing scale is reopened with the new settings instead of being replaced.
                if (steelYard != null)
                {
                    steelYard.ReOpen(comConfig, config.Brand);
                }
                else
                {
                    steelYard = new SteelYard(comConfig, config.Brand);

                }
                return true;
            }
            catch (Exception ex)
            {
                // On failure the configuration is logged as JSON and false is returned. If the
                // constructor threw, steelYard stays null.
                Loger.WriteErrorLog("创建计价秤实体出错:" + JsonConvert.SerializeObject(config), ex);
                return false;
            }
        }

        [RetailChangeCheck]
        public virtual void DeleteItem()
        {
            handleType = Enums.HandleType.DeleteItem;
            // A deep copy is taken before removal, because SelectItem moves to another row below
            // and the edit path still needs the removed line's combo data.
            PtypeShowEntity currentItem = SelectItem == null ? null : SelectItem.DeepClone();
            if (PTypeModelList != null && PTypeModelList.Any()
                && SelectItem != null && !string.IsNullOrEmpty(SelectItem.Id))
            {
                bool isHome = CurrentAuthHelper.CurrentUser.IsHomeTextile;
                int index = 0;
                bool onlyCombos = true;
                var tempPromos = new List<PtypeShowEntity>();
                var tempremove = new List<PtypeShowEntity>();
                // Collects merged lines that share the selected line's PromoVchCode. onlyCombos is
                // true only when exactly one remains, so a combo with three merged lines stays in
                // ComboList until its last line is removed.
                tempPromos = PTypeModelList.Where(p => p.PromoVchCode == SelectItem.PromoVchCode && p.Merged).ToList();
                onlyCombos = tempPromos.Count() == 1;
                if (SelectItem.IsCombos && tempPromos != null && tempPromos.Any())
                {
                    // A combo is matched by comparing its numeric ID, as text, with the line's
                    // PromoVchCode.
                    var tempcombos = ComboList.FirstOrDefault(p => p.ID.ToString() == SelectItem.PromoVchCode);
                    if (tempcombos != null && onlyCombos)
                    {
                        ComboList.Remove(tempcombos);
                        TipMessageManager.ShowMessage("已经移除套餐【" + tempcombos.ComboName + "】");
                    }
                }
                if (tempPromos == null) return;
                PTypeModelList.Remove(SelectItem);
                foreach (var item in tempremove)
                {
                    PTypeComboList.Remove(item);
                }
                if (PTypeModelList.Count > 0)
                {
                    // After removal the selection always moves to the first row.
                    SelectItem = PTypeModelList[index];
                }

                // Count and total are summed only over rows with a non-empty Id. Then
                // SetMPrefenrence runs before GetSettleTotal, so the settle amount uses the
                // refreshed preference.
                AllCount = PTypeModelList
                    .Where(p => !string.IsNullOrEmpty(p.Id))
                    .Select(p => p.Count)
                    .Sum();
                Total = PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id))
                    .Select(p => p.LightTotal).Sum();
                SetMPrefenrence();
                SettleContent = GetSettleTotal(Total).ToString();
                SetCusScrenInfo("list");
            }
            // These branches run even when no line was removed. New orders are recomputed in full;
            // on an existing order a removed combo line clears its whole combo through the copied
            // PromoVchCode.
            if (CanEnable)
            {
                AfterAlterOrder();
                InitIndex();
            }
            else//更改订单，取消单独商品
            {
                if (currentItem != null && currentItem.IsCombos)
                {
                    ClearCombo(currentItem.PromoVchCode);
                }
                InitIndex();
                RiseChange();
            }
            txtPtypeBox.Focus();
        }


        /// <summary>
        /// 根据设置保留小数点位
        /// </summary>
        /// <returns></returns>
        public decimal Fixed(int holdNum, decimal tempreFerence)
        {
            // Returns 0 for any input while the order total is 0.
            if (Total == 0) return 0;
            // AwayFromZero rounds midpoints up in size: 2.25 with holdNum 1 gives 2.3, where the
            // default banker's rounding would give 2.2.
            decimal returnValue = Math.Round(tempreFerence, holdNum, MidpointRounding.AwayFromZero);
            return returnValue;
        }


        public void GetAllShortut()
        {
            // Each known function-key name sets one label, built as "label|key"; the label text
            // can differ from the key name. Unknown names are skipped, and labels whose names are
            // absent keep their earlier values. DelMember alone is built as "(key)".
            dicFunShortcut = KeyboardManager.Instance.dicFunKey;
            foreach (string item in dicFunShortcut.Keys)
            {
                if (item == "会员")
                    VipShortcut = string.Format("会员管理|{0}", dicFunShortcut[item].KeyTxt);//会员选择快捷键
                else if (item == "交班")
                    WorkShiftShortCut = string.Format("交班|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "钱箱")
                    MoneyBoxShortcut = string.Format("钱箱|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "自提配送")
                    OrderShortcut = string.Format("自提配送|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "出入库查询")
                    InOutShortcut = string.Format("出入库查询|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "零售查询")
                    SalesOrderShortcut = string.Format("零售查询|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "调拨管理")
                    AllotTxtShortcut = string.Format("调拨管理|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "门店库存查询")
                    StoreStockShortcut = string.Format("门店库存|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "取单")
                    GetBillShortcut = string.Format("取单|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "挂单")
                    UpBillShortcut = string.Format("挂单|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "打印上一单")
                    PrintUpBill = string.Format("打印上单|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "移除商品")
                    DelPtype = string.Format("移除商品|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "重置")
                    ResetBill = string.Format("重置|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "移除会员")
                    DelMember = string.Format("({0})", dicFunShortcut[item].KeyTxt);
                else if (item == "结算")
                    SettleKey = string.Format("结算|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "会员选择")
                    MemberShortcut = string.Format("会员|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "优惠")
                    PreferenceShortcut = string.Format("优惠|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "数量")
                    NumShortcut = string.Format("数量|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "单价")
                    PriceShortcut = string.Format("单价|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "折扣")
                    DisShortcut = string.Format("折扣|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "开单退货")
                    RefundShortcut = string.Format("退货|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "商品查询")
                    QueryPtypeShortcut = string.Format("商品查询|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "整单折扣")
                    DiscountShortcut = string.Format("整单折扣|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "营业员")
                    HandlePerson = string.Format("营业员|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "次卡消费")
                    VipSettleShortcut = string.Format("次卡消费|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "赠送")
                    GiveawayShortcut = string.Format("赠送|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "换货")
                    BackChangeShortcut = string.Format("换货|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "要货管理")
                    PurchaseGoodsShortcut = string.Format("要货管理|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "增加数量")
                    AddPtypeShortcut = string.Format("加|{0}", dicFunShortcut[item].KeyTxt);
                else if (item == "减少数量")
                    MinusPtypeShortcut = string.Format("减|{0}", dicFunShortcut[item].KeyTxt);
                else
                    continue;
            }
        }

        public OrderShowEntity GetModel(bool isDraft, string type)
        {
            OrderShowEntity model = new OrderShowEntity();
            // A list whose rows all have an empty Id counts as empty. The prompt appears only for
            // type "up"; other callers just get null.
            if (PTypeModelList == null || PTypeModelList.All(p => string.IsNullOrEmpty(p.Id)))
            {
                if (type == "up")
                {
                    TipMessageManager.ShowMessage("请选择商品");
                }
                return null;
            }
            if (orderType == VchTypes.RetailChangeBill)
            {
                // An exchange needs at least one IsSelected line as the incoming item.
                if (!PTypeModelList.Any(x => x.IsSelected))
                {
                    TipMessageManager.ShowMessage("换货必须选择换入商品！");
                    return null;
                }
            }
            SetOrderEntity(model, isDraft);
            // WxuserCode is cleared between the two builders, so only SetOrderEntity sees its
            // earlier value.
            WxuserCode = string.Empty;
            SetOrderDetailsEntity(model);
            return model;
        }

        /// <summary>
        /// 获取订单数
        /// </summary>
        public void GetNoticesCount(object noticeEntity)
        {
            NoticesOrderCountEntity model = new NoticesOrderCountEntity();

            if (noticeEntity != null)
            {
                // Without a notice, all counts stay 0. Otherwise the argument's ToString() must
                // yield JSON for NoticesOrderCountEntity, or deserialization throws.
                model = JsonConvert.DeserializeObject<NoticesOrderCountEntity>(noticeEntity.ToString());
            }

            // The overall badge is the sum of the three counts: 2 notices, 1 in/out order and 0
            // allot orders show "3".
            int orderCountBG = model.NoticeOrderCount + model.InOutOrderCount + model.AllotOrderCount;

            OrderNoticeBg = model.NoticeOrderCount.ToString();
            InOutOrderBg = model.InOutOrderCount.ToString();
            AllotOrderBg = model.AllotOrderCount.ToString();
            OrderCountBg = orderCountBG.ToString();
            this.orderCountBg = string.Empty;
       }

    }
}
