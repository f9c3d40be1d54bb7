/*
 * Sets up the retail bill screen's view model and handles the edits made to the selected bill
 * line. The constructor wires commands and the focus message first. It then loads the current
 * user's IDs and the serial-number setting, and creates the empty promotion, combo and preference
 * collections before sending a status message. Most commands forward to methods defined elsewhere
 * in the class and send the cursor back to txtPtypeBox. Line edits change the selected
 * PtypeShowEntity and then call AfterAlterOrder. The stock checks read one configuration switch
 * each, expand merged combo lines into their detail lines, and either block the bill or continue
 * to IsSaveHint.
 */
namespace Welrera.Retail.BillPlugin.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalaSoft.MvvmLight.Command;
    using System.Windows;
    using System.Windows.Controls;
    using Welrera.Retail.Entity;
    using Welrera.Retail.Common;
    using Welrera.Retail.Common.Helper;
    using Welrera.Retail.BillPlugin.DB;
    using Welrera.Retail.Services.Core;
    using Welrera.Retail.Services.Core.Utils;
    using Newtonsoft.Json;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Common.Keyboard;
    using Welrera.Retail.BillPlugin.Model;
    using Welrera.Retail.BillPlugin.View;
    using Welrera.Retail.Common.Message;
    using Welrera.Retail.BillPlugin.Bussiness;
    using Welrera.Retail.BillPlugin.Enums;
    using Welrera.Retail.Common.CommonEnums;
using System.Windows.Controls.Primitives;
    using Welrera.Retail.BillPlugin.Attrbutes;
    using Welrera.Retail.Entity.Enum;
    using Welrera.Retail.Promo;
    using Welrera.Retail.Combo;
    using Welrera.Retail.Entity.ErpPromo;
    using CentralApiSdk;
    using Castle.DynamicProxy;
    using CustomerBiz = Welrera.Retail.BillPlugin.Model.CustomerBiz;
    using Welrera.Retail.Services.Core.Biz;
using ComPos.SteelYards;

    public partial class RetailBaseViewModel : OrderQueryViewModel.PtypeShowViewModelBase
    {
        private string GlobalPrmoCode { get; set; }

        private int Gobindex { get; set; }

        public IList<string> PropertyChangedList = new List<string>();

        private bool isShowingOut = false;

        private string noticesCountBg = string.Empty;

        private string inOutOrderBg = string.Empty;

        private string allotOrderBg = string.Empty;

        private string orderCountBg = string.Empty;

        protected bool IsGetBill = false;

        public List<PtypeShowEntity> pTypeComboList = new List<PtypeShowEntity>();

        private string txtPtypeHint = "扫描商品条形码/套餐编号/会员手机号";

        private bool CanUseWechat = false;

        private bool CanUseAliPay = false;

        public bool ShortCutChanged = false;

        public bool IsSmallScreen = false;

        public SyncFactory factory = new SyncFactory();

        public HandleType handleType = HandleType.None;

        /// <summary>
        /// Stays null until VipMemberSelected copies the member point rules from the CustomerBiz it
        /// used.
        /// </summary>
        public WelreraResult<CentralApiSdk.Response.GetMemberPointsPulesResponse> pointrules = null;

        public bool taskflag = true;

        private bool allowRequireView = false;

        private Dictionary<string, ShortcutEntity> dicFunShortcut = null;

        private TOnShowWeight fOnShowWeight = null;

        public RetailBaseViewModel()
        {
            // Commands and the BillViewFocused handler are wired before any data is loaded, so
            // every command property is set by the time the rest of the constructor runs.
            RegisterMVVMCommand();
            RegisterMessenger();
            pInstance = PrintBusiness.Instance;
            // Only the primary screen's width is checked. For example, a width of 800 sets
            // IsSmallScreen, while 1024 or more leaves it false.
            if (SystemParameters.PrimaryScreenWidth < 1024)
            {
                IsSmallScreen = true;
            }
            GetAllShortut();
            // decimal.Parse("0") gives zero, so both preference totals and the settle text start
            // at nothing.
            PromoPrefenrence = decimal.Parse("0");
            MPrefenrence = decimal.Parse("0");
            SettleContent = "0";
            vipSearchType = default(VipSeachTypeEnum);

            // With no logged-in user, companyId, workId, creatorId, storeId and ktypeId keep their
            // defaults. The PtypeBiz below is then built with that default companyId.
            var curUser = CurrentAuthHelper.CurrentUser;
            if (curUser != null)
            {
                companyId = curUser.CompanyID;
                workId = curUser.WorkId;
                creatorId = curUser.UserID;
                storeId = curUser.StoreID;
                ktypeId = curUser.KTypeId;
            }

            VipMemberBusiness = new VipMemberBusiness();
            // The starting member is a guest placeholder with only a name set. DoVipPrice does VIP
            // pricing only for a member whose ID is non-empty.
            VipMemberBusiness.VipMemberEntity = new CustomerEntity { CustomerName = "来宾" };

            // When no employee is selected, the salesperson is a placeholder entity that has only
            // a display name.
            if (SelectedEmployeeEntity != null)
            {
                InputEmployeeEntity = SelectedEmployeeEntity;
            }
            else
            {
                InputEmployeeEntity = new EmployeeEntity { FullName = "其他" };
            }

            canUseBanlace = false;
            // The benefit permission is checked against whatever orderType holds at construction
            // time and is not re-checked here when the type changes.
            IsHasPrePms = PermissionBusiness.Instance.HasBenefitPermission(orderType);
            CanEnable = true;
            VisiSnno = Visibility.Collapsed;

            // The serial-number column was collapsed just above. It becomes visible only when
            // "serialnoenabled" is exactly "1"; a missing config or any other value leaves it
            // hidden.
            PtypeBiz ptypeBiz = new PtypeBiz(companyId);
            var serialCfg = ptypeBiz.GetSysConfigEntity("serialnoenabled");
            var strictSerialCfg = ptypeBiz.GetSysConfigEntity("启用序列号严格管理");
            // 启用序列号（配置值为 "1"）时显示序列号列，商品按序列号逐行录入
            if (serialCfg != null && serialCfg.ConfigValue == "1")
            {
                VisiSnno = Visibility.Visible;
            }

            PromoList = new List<RetailPromotionRuleShowEntity>();
            InitNewModels();
            UsedPromoList = new List<DisplayShowEntity>();
            // Promotion rules and combo executors come from their factories. mysele routes promo
            // discount reloads back into PromoReloadDiscount on this instance.
            promoBusinessList = new Welrera.Retail.ErpPromo.ErpPromoFac().CreatePromoRuleList();
            comboExecuteList = new Welrera.Retail.Combo.ComboFac().CreateComboExecuteList();
            mysele = new PromoReloadDiscountEventHandler(sender => PromoReloadDiscount(sender));
            RetailComboList = new List<PromotionShowEntity>();
            ComboList = new List<PTypeComboEntity>();
            orderPromoPerferences = new Dictionary<string, PromotiondlyEntity>();
            erpPromoPreference = new Dictionary<string, decimal>();
            UpdateBaseInfo();
            CreateSteelYard();
            // The status message is sent last, after every field above has been set.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("0|2", MessengerEnum.MainStatusChanged);
        }

        #region 命令注册

        /// <summary>
        /// 命令注册
        /// </summary>
        private void PartOneRegistration()
        {
            // Each command in this group ignores its argument and simply forwards to a window or a
            // method.
            VipManageCommand = new RelayCommand<object>(args => PluginWindowHelper.Show("MemberListNew", "会员管理", MessageType.NOTICE));

            // The cash-box window's close callback puts the cursor back in the scan box whatever
            // the result.
            OpenCashBoxCommand = new RelayCommand<object>(args => PopWindowHelperNew.PopWindow(new PreFeeViewNew(), 540, 300, "钱箱管理", arg => txtPtypeBox.Focus()));

            NumberCardConsumeCommand = new RelayCommand<object>(arg => VipMemberBusiness.NumberCardConsume());

            AllotOrderMenuItemCommand = new RelayCommand<object>(arg => AllotOrderMenuItem());

            OrderNoticeMenuItemCommand = new RelayCommand<object>(arg => PluginWindowHelper.Show("OrderNoticeNew", "网店订单处理（自提/配送）", MessageType.NOTICE));

            ShowStoreInOutCommand = new RelayCommand<object>(args => ShowStoreInOut());

            ShowStoreStockCommand = new RelayCommand<object>(args => ShowStoreStock());

            GetSalesOrderCommand = new RelayCommand<object>(args => GetSalesOrder());

            // The soft keyboard starts only when TouchMode is "1". Focus then returns to the scan
            // box either way. Any exception, including a missing current user, is logged and not
            // rethrown.
            SoftKeyboardInputCommand = new RelayCommand<object>(args =>
            {
                try
                {
                    var config = Welrera.Retail.Common.Business.SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);

                    if (config != null && config.ConfigValue.Equals("1"))
                    {
                        SoftKeyboard.Instance.Start();
                    }
                    txtPtypeBox.Focus();
                }
                catch(Exception ex)
                {
                    Loger.WriteErrorLog("调用软件盘失败", ex);
                }
            });

            ReducePTypeCountCommand = new RelayCommand<object>(args => ReducePTypeCount());
            
            AddPTypeCountCommand = new RelayCommand<object>(args => AddPTypeCount());

            // The shift-change action is run through KeyboardManager by its registered name, so it
            // follows the same path as its shortcut key.
            WorkShiftCommand = new RelayCommand<object>(args => KeyboardManager.Instance.InvokeByName("交班", null));

            BackChangeCommand = new RelayCommand<object>(args => BackChange());

            PurchaseGoodsCommand = new RelayCommand<object>(args => PurchaseGoods());

        }

        private void PartTwoRegistration()
        {
            // "up" is the mode string passed to UpBill for this command.
            UpBillCommand = new RelayCommand<object>(args => UpBill("up"));

            GetBillCommand = new RelayCommand<object>(args => GetOriginBill());

            RefundCommand = new RelayCommand<object>(arg => Refund());

            DoubleClickCellCommand = new RelayCommand<object>(ars => DoubleClickCell(ars));

            ChangeSnnoCommand = new RelayCommand<object>(ars => AlterSnno());

            PrintLastOrderCommand = new RelayCommand<object>(ars => PrintBusiness.Instance.PrintLastOrder(VchTypes.RetailBill));

            // A non-null argument goes through Convert.ToInt32, so "12" becomes
            // ViewComboDetail(12). A null argument gives 0, and a non-numeric string throws
            // FormatException.
            ViewComboDetailCommand = new RelayCommand<object>(args =>
            {
                if (args != null)
                {
                    var id = Convert.ToInt32(args);
                    ViewComboDetail(id);
                }
                else
                {
                    ViewComboDetail(0);
                }
            });
            ChangeCountCommand = new RelayCommand<object>(args => ChangeCount());
            DeleteVipMemberCommand = new RelayCommand<object>(args => DeleteVipMember());
        }

        private void PartThreeRegistration()
        {
            // Enter keys and text commands route through the scan box, which is the single input
            // point for codes, members and discounts.
            EnterEtypeCommand = new RelayCommand<object>(args => EnterEtype(args));

            SelectedTextFousCommand = new RelayCommand<object>(arg =>
            {
                //所有文本框获取焦点都移至事务文本框
                txtPtypeBox.Focus();
            });

            EnterPtypCodeeCommand = new RelayCommand<object>(args => EnterPtypeCode(args));

            ShortCutPtypeCommand = new RelayCommand<object>(args => ShortCutPtype(args));

            SaveHintCommand = new RelayCommand<object>(args => SaveHintHandle());

            DeletePtypeCommand = new RelayCommand<object>(args => DeletePtype());

            //VK会员弹出
            SelectVipMemberCommand = new RelayCommand<object>(args => VipSelector(false, args, PtypeStr));

            EnterDisCommand = new RelayCommand<object>(args => txtPre.Focus());

            OpenOrderPreference = new RelayCommand<object>(args => OpenPreference(args));

            ClearpageCommand = new RelayCommand<object>(args => ClearPage());

            OpenOrderDiscount = new RelayCommand<object>(args => OpenDiscount(args));

            GiveawayCommand = new RelayCommand<object>(args => GiveawayHandle());

            OpenPromoExec = new RelayCommand<object>(args => DoOpenPromoCheck());
        }
        #endregion
        /// <summary>
        /// 商品数量加一
        /// </summary>
        /// <returns></returns>
        [RetailChangeCheck]
        public virtual void AddPTypeCount()
        {
            // With no line selected, nothing changes and only the focus is restored.
            if (this.SelectItem == null)
            {
                this.txtPtypeBox.Focus();
                return;
            }

            //序列号商品不能修改数量
            if (IsEnableSerialNo() && SelectItem.SnEnabled != (int)SnEnableTypeEnum.UnEnable)
            {
                TipMessageManager.ShowMessage("序列号商品不能修改数量");
                this.txtPtypeBox.Focus();
                return;
            }

            // A false CanEnable marks a bill brought in from an original. For a return bill, the
            // new count may not exceed OldCount. For example, with OldCount 3 and Count 3, the
            // next count of 4 is rejected and the line stays at 3.
            bool orderTypeMode = !CanEnable;            
            PtypeShowEntity tem = this.SelectItem;

            decimal count = tem.Count;
            ++count;
            // The count from before the increment is kept for the merged-combo branch below.
            decimal oldCount = tem.Count;
            if (this.orderType == VchTypes.RetailBackBill && orderTypeMode)
            {
                //超出原单数量,则不能添加
                if (count > tem.OldCount)
                {
                    TipMessageManager.ShowMessage("调原单退退货数量不能大于原来的数量");
                    this.txtPtypeBox.Focus();
                    return;
                }
            }

            // The new count is written first so that SplitPtypeCount and UpdatePType both see the
            // incremented value.
            tem.Count = count;
            SplitPtypeCount(tem);
            UpdatePType(tem);


            //若是合并的套餐那就调整明细数量
            if (tem.Merged)
            {
                // OldCount is overwritten with the count from before the increment before
                // AlterMergeComboCount runs, so the value that served as the return cap above is
                // replaced here.
                tem.OldCount = oldCount;
                AlterMergeComboCount(tem);
            }
            else
            {
                PromoBiz promoBiz = new PromoBiz(companyId);

                // The Index is captured before AfterAlterOrder. Afterwards, SelectItem is pointed
                // at whichever list entry carries the same Index, so the selection follows the
                // line by Index rather than by object reference.
                int index = tem.Index;
                PtypeShowEntity tempentity = tem.CloneEntity();
                var vchcode = tem.PromoVchCode;
                AfterAlterOrder();
                foreach (var item in this.PTypeModelList)
                {
                    if (item.Index == index)
                    {
                        this.SelectItem = item;
                    }
                }
            }

            // RiseChange runs after both the merged-combo and the ordinary path.
            RiseChange();
        }

        /// <summary>
        /// 库存判断 如果不允许为0允许负库存就给出提示
        /// </summary>
        /// <returns></returns>
        public virtual bool DecideStock()
        {
            // Return bills skip the stock check entirely and are always allowed.
            if (orderType == VchTypes.RetailBackBill)
            {
                return true;
            }
            // The flag is reset on every call. A missing config counts as "1", so only an explicit
            // "0" forbids negative stock. When the flag stays true, no query is made and the
            // method returns true without calling IsSaveHint.
            allowonhandfalg = true;
            var curUser = Welrera.Retail.Common.Business.CurrentAuthHelper.CurrentUser;
            var bizCfg = new Welrera.Retail.Services.Core.Biz.SysConfigBiz(curUser.CompanyID, curUser.AuthToken);
            var conf = bizCfg.GetSysConfigByName("retail_allowNegativeOnHand");
            var value = conf == null ? "1" : conf.ConfigValue;
            if (value.Equals("0"))
            {
                allowonhandfalg = false;
            }
            if (!allowonhandfalg)
            {
                var query = new Welrera.Retail.Services.Core.Impl.Query.GetGoodsStcok();
                // The lines checked are the ordinary lines that are not merged and not IsSelected,
                // plus every detail of every merged combo. Details whose PromoVchCode matches
                // their combo take the combo's Index, so a stock message can point at the visible
                // line. These details are changed in place.
                List<PtypeShowEntity> ptypelist = this.PTypeModelList.Where(x => !x.Merged && !x.IsSelected).ToList();
                List<PtypeShowEntity> templist = this.PTypeModelList.Where(x => x.Merged).ToList();
                if (templist.Any())
                {
                    foreach (var item in templist)
                    {
                        foreach(var detail in item.ComboEntity.PTypeComboDetailEntities)
                        {
                            if(detail.PromoVchCode == item.PromoVchCode)
                            {
                                detail.Index = item.Index;
                            }
                            ptypelist.Add(detail);
                        }
                    }
                }
                Welrera.Retail.Services.Core.Impl.Query.Result result = query.IsOnHand(ptypelist);
                // IsExits means at least one line failed the stock rule. The message from the
                // query is shown and settlement stops.
                if (result.IsExits)
                {
                    TipMessageManager.ShowMessage(result.Msg);
                    return false;
                }
                // If some lines got no stock answer, the method returns false at once while the
                // confirm dialog is still open. If the user accepts, the callback logs the user
                // and local order ID and continues through AfterCheckSveHint. So false here can
                // also mean "waiting for confirmation".
                if (result.Goodsstocks != null && result.Goodsstocks.Any())
                {
                    string chkMsg = string.Format("当前有【{0}】条数据未请求到库存，是否继续结算？", result.Goodsstocks.Count);
                    PopWindowHelperNew.OpenConfirmMessage(chkMsg, sure => {
                        //如果确认结算，则记录
                        if (sure)
                        {
                            Loger.WriteErrorLog("客户操作未能确认库存数量的单据:" + CurrentAuthHelper.CurrentUser.UserName + ",localID=" + orderModel.ID);
                            AfterCheckSveHint();
                        }
                        else
                        {
                            this.txtPtypeBox.Focus();
                        }
                    });

                    return false;
                }

                // IsSaveHint runs only after a clean stock answer, and the method then still
                // returns true.
                IsSaveHint();
            }

            return true;
        }

        /// <summary>
        /// 判断是否超过商品库存
        /// </summary>
        /// <returns></returns>
        public virtual bool CheckStockPrice()
        {
            // Return bills are never checked against stock price.
            if (orderType == VchTypes.RetailBackBill)
            {
                return true;
            }
            //获取当前登录用户
            var curUser = Welrera.Retail.Common.Business.CurrentAuthHelper.CurrentUser;

            //根据配置判断是否控制不同库存售卖
            var bizCfg = new Welrera.Retail.Services.Core.Biz.SysConfigBiz(curUser.CompanyID, curUser.AuthToken);
            var conf = bizCfg.GetSysConfigByName("IsCheckStockPrice");
            // The default here is the opposite of DecideStock. A missing config counts as "0", so
            // only an explicit "1" turns the check on.
            var value = conf == null ? "0" : conf.ConfigValue;

            if (value == "1")
            {
                var query = new Welrera.Retail.Services.Core.Impl.Query.GetGoodsStcok();
                // Giveaway lines are left out as well, since their price has been zeroed. Merged
                // combos are expanded into their details, and the details get the combo Index
                // exactly as in DecideStock.
                List<PtypeShowEntity> ptypelist = this.PTypeModelList.Where(x => !x.Merged && !x.IsSelected && !x.IsGiveaway).ToList();
                List<PtypeShowEntity> templist = this.PTypeModelList.Where(x => x.Merged).ToList();
                if (templist.Any())
                {
                    foreach (var item in templist)
                    {
                        foreach (var detail in item.ComboEntity.PTypeComboDetailEntities)
                        {
                            if (detail.PromoVchCode == item.PromoVchCode)
                            {
                                detail.Index = item.Index;
                            }
                            ptypelist.Add(detail);
                        }
                    }
                }

                Welrera.Retail.Services.Core.Impl.Query.Result result = query.StockPriceCanSale(ptypelist);

                // Unlike DecideStock, there is no confirm path here. A failed check always blocks,
                // and a pass calls IsSaveHint.
                if (result.IsExits)
                {
                    TipMessageManager.ShowMessage(result.Msg);
                    return false;
                }
                IsSaveHint();
            }

            return true;
        }

        //根据会员加载信息到PtypeShowEntity
        public void DoVipPrice(PtypeShowEntity ptype)
        {
            // VIP pricing applies only when the member has a non-empty ID and IsVipPrice is set.
            // Otherwise the line is left unchanged.
            var memberEntity = this.VipMemberBusiness.VipMemberEntity;
            if (memberEntity != null && (!String.IsNullOrEmpty(memberEntity.ID)))
            {
                if (this.VipMemberBusiness.IsVipPrice)
                {
                    VipPriceDB priceDb = new VipPriceDB();
                    var vipPriceModel = priceDb.GetVipPriceEntity(ptype.Id, ptype.Unit, CurrentAuthHelper.CurrentUser.CompanyID);
                    decimal vipPrice = priceDb.GetPtypeVipPrice(this.VipMemberBusiness.VipPriceType, vipPriceModel);
                    // Only the subtotal is changed; Price and JPrice are left as they were. For
                    // example, Count 3 with a VIP price of 12.5 gives LightTotal 37.5.
                    ptype.LightTotal = ptype.Count * vipPrice;
                }
            }
        }

        /// <summary>
        /// 修改备注
        /// </summary>
        public void EditRemark()
        {
            // Without a selected line, the user gets a message and no window opens.
            if (SelectItem == null)
            {
                TipMessageManager.ShowMessage("请选择需要编辑备注的商品");
                return;
            }
            // Merged combo lines are always refused. Other combo lines are refused only when they
            // are not IsSelected lines and CanEnable is true.
            if ((SelectItem.Merged) || (SelectItem.IsCombos && !SelectItem.IsSelected && CanEnable))
            {
                TipMessageManager.ShowMessage("套餐不允许编辑备注");
                return;

            }
            Action<string> act = par =>
            {
                // The callback reads SelectItem when OK is pressed, so the remark goes to
                // whichever line is selected at that moment.
                SelectItem.Comment = par;
                
            };
            var frm = new EditRemark(SelectItem.Comment, act);
            // Focus goes back to the scan box only when the window closes with a false result.
            PopWindowHelperNew.PopWindow(frm, 450, 320, "修改备注", arg => { if (!arg) txtPtypeBox.Focus(); });
        }

        /// <summary>
        /// 修改商品序列号
        /// </summary>
        public void EditSnno()
        {
            // A selected line without serial numbers returns silently, before the "please select"
            // message can appear.
            if (SelectItem != null && SelectItem.SnEnabled == (int)SnEnableTypeEnum.UnEnable) return;
            if (SelectItem == null)
            {
                TipMessageManager.ShowMessage("请选择需要编辑序列号的商品");
                return;
            }

            var view = new EditSnno();
            // Serial numbers cannot be edited on bills brought in from an original (CanEnable
            // false) or on exchanged-in lines (IsSelected).
            if (!CanEnable)
            {
                TipMessageManager.ShowMessage("退货调单不能修改序列号！");
                return;
            }

            if (SelectItem.IsSelected)
            {
                TipMessageManager.ShowMessage("调单换入商品不能修改序列号！");
                return;
            }

            view.AddLoaded(par =>
            {
                var vm = par as EditSnnoViewModel;
                // The editor opens with the current serial number trimmed, or an empty string when
                // the line has none.
                vm.Snno = (string.IsNullOrWhiteSpace(this.selectItem.Snno) ? "" : this.selectItem.Snno.Trim());
            });
            view.AddOk(par =>
            {
                var vm = par as EditSnnoViewModel;
                // On OK, the value from the editor replaces the line's serial number as it is,
                // with no trimming.
                this.selectItem.Snno = vm.Snno;
            });

            PopWindowHelperNew.PopWindow(view, 450, 230, "修改序列号", arg => { if (!arg) txtPtypeBox.Focus(); });
        }

        /// <summary>
        /// The config is read on every call through SysConfigManager. It counts as enabled only
        /// when the value is exactly "1".
        /// </summary>
        public bool IsEnableSerialNo()
        {
            var sysCfg = Welrera.Retail.Common.Business.SysConfigManager.GetSysConfigByName("serialnoenabled", CurrentAuthHelper.CurrentUser.CompanyID);

            if (sysCfg != null && !string.IsNullOrWhiteSpace(sysCfg.ConfigValue) && sysCfg.ConfigValue.ToString() == "1")
                return true;
            return false;
        }

        public void RegisterMessenger()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(MessengerEnum.BillViewFocused);
            // Whenever a BillViewFocused string message arrives, the payload is ignored and focus
            // moves to the scan box.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<string>(this, MessengerEnum.BillViewFocused, arg =>
            {

                this.txtPtypeBox.Focus();
            });   
                    }

        public void VipMemberSelected(CustomerEntity selectMember, CustomerBiz cusBiz = null)
        {
            using (WelreraLoading loading = new WelreraLoading("获取最新会员信息", 500))
            {
                // All the work runs inside the loading wrapper. On exchange bills it stops before
                // anything changes, so the current member stays.
                loading.Invoke(() =>
                {
                    if (this.orderType == VchTypes.RetailChangeBill)
                    {
                        TipMessageManager.ShowMessage("换货不能重新选择会员！");
                        return;
                    }
                   

                    // 需要判断用户定义的会员卡
                    // 根据该会员卡的优惠方式应用不同的折扣信息
                    canUseBanlace = ClientUtils.ServerConnected();

                    if (cusBiz == null)
                    {
                        cusBiz = new CustomerBiz();
                    }

                    // The card type decides whether the member's own discount is used.
                    CardTypeEntity memberCardType = new VipCardTypeBiz().GetVipCardPreferenceWay(selectMember.CardTypeID);

                    CustomerEntity member = cusBiz.GetEntityById(selectMember.VipMemberId, false, selectMember.CustomerID);

                    this.pointrules = cusBiz.vipPointRules;

                    if (member != null)
                    {
                        selectMember.Balance = member.Balance;
                        this.Balance = Welrera.Retail.Common.Utils.StringUtils.GetDecimalFormat(selectMember.Balance, 2);

                        selectMember.Points = member.Points;

                        // A card type with PreferenceWay 0 takes the member's stored discount. For
                        // example, a member discount of 0.9 gives 0.9, and any other preference
                        // way gives 1.
                        decimal dis = 1;
                        if (memberCardType.PreferenceWay == 0)
                        {
                            dis = member.Discount;
                        }

                        selectMember.Discount = dis;

                        selectMember.HasPassWord = member.HasPassWord;

                        this.NowPoints = selectMember.Points;
                    }
                    else
                    {
                        //会员不存在，离线情况
                        if (member == null)
                        {
                            TipMessageManager.ShowMessage("当前离线，不能使用会员储值消费,积分退货,积分抵扣.");
                        }
                    }

                    this.VipMemberBusiness.VipMemberEntity = selectMember;
                    this.Balance = Welrera.Retail.Common.Utils.StringUtils.GetDecimalFormat(this.VipMemberBusiness.VipMemberEntity.Balance, 2);

                    // Any non-zero discount, including 1, is pushed into InputDiscount and
                    // ChangeDiscount before AfterAlterOrder runs.
                    if (VipMemberBusiness.VipMemberEntity.Discount != decimal.Zero)
                    {
                        InputDiscount = VipMemberBusiness.VipMemberEntity.Discount.ToString();
                        ChangeDiscount(VipMemberBusiness.VipMemberEntity.Discount);
                    }

                    AfterAlterOrder();
                    // 选择会员要传会员卡号
                    this.VipMemberBusiness.VipMemberStr = this.VipMemberBusiness.VipMemberEntity.CardNumber;

                    // Points are formatted to 4 decimals, while balance uses 2.
                    NowPoints = this.VipMemberBusiness.VipMemberEntity == null ? 0 : Welrera.Retail.Common.Utils.StringUtils.GetDecimalFormat(this.VipMemberBusiness.VipMemberEntity.Points, 4);

                    // The customer screen is updated last, after the member and totals are set.
                    SetCusScrenInfo("other");
                    
                });

            }
        }

        /// <summary>
        /// 商品赠品
        /// </summary>
        [RetailChangeCheck]
        protected virtual void GiveawayHandle()
        {
            // 根据权限来控制
            bool hasGiveawayPms = PermissionBusiness.Instance.HasGiveAwayPermission(this.orderType);
            // Without the giveaway permission for this order type, the user gets a message and
            // nothing changes.
            if (!hasGiveawayPms)
            {
                TipMessageManager.ShowMessage("没有操作赠送商品的权限");
                return;
            }

            // The line is taken from the grid's SelectedItem, not from SelectItem.
            var entity = this.dataGrid.SelectedItem;
            if (entity == null)
            {
                TipMessageManager.ShowMessage("请选择商品");
                return;
            }

            PtypeShowEntity tem = (PtypeShowEntity)entity;
            // Lines that carry a PromoVchCode belong to a combo and cannot become giveaways. The
            // message is raised through the UI dispatcher.
            if (!string.IsNullOrEmpty(tem.PromoVchCode))
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    TipMessageManager.ShowMessage("套餐中的商品不能设置为赠品");
                }));
                return;
            }

            if (tem.IsSpecialPrice)
            {
                //暂时屏蔽特价商品赠送， 全单退货操作时，导致特价商品变成了正价商品
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    TipMessageManager.ShowMessage("特价商品不能设置为赠品");
                }));
                return;
            }

            // The handler toggles. Turning a giveaway on saves Price into OldPrice, then zeroes
            // Price, JPrice and LightTotal and clears IsPromo.
            if (!tem.IsGiveaway)
            {
                tem.IsGiveaway = true;

                //给重量商品赠送时，OldPrice设置为基础价（商品库存的原价）
                tem.OldPrice = tem.Price;
                tem.Price = 0;

                tem.IsPromo = false;
                tem.PromoName = "[赠送商品]";
                //今价设为0 
                tem.JPrice = 0;
                //小计设为0
                tem.LightTotal = 0;
            }
            else
            {
                tem.IsGiveaway = false;
                // Turning a giveaway off restores Price from OldPrice and rebuilds the totals from
                // Discount and Count. For example, OldPrice 10, Discount 0.85 and Count 3 give
                // JPrice 8.5 and LightTotal 25.5. IsPromo is not set back.
                tem.Price = tem.OldPrice;
                tem.PromoName = "";
                tem.JPrice = Welrera.Retail.Common.Utils.StringUtils.GetDecimalFormat(tem.Price * tem.Discount, 4);
                tem.LightTotal = Welrera.Retail.Common.Utils.StringUtils.GetDecimalFormat(tem.JPrice * tem.Count, 2);
            }
           
            // AfterAlterOrder runs after either direction of the toggle.
            AfterAlterOrder();
                
        }
    }
}
