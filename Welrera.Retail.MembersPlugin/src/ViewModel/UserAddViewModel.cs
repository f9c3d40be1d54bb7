/*
 * Drives the member add/edit dialog in MVVM Light, with a null entity meaning add and a non-null
 * entity meaning edit. The constructor loads card types, checks permissions, fills the form in
 * edit mode, builds the store checklist and wires the commands, in that order. Saving sends this
 * object to CustomerBiz.ValidModel, then either adds a new record or copies the form back into the
 * edited entity. The view must assign txtName and txtPass before the password and save commands
 * run, because those commands write to the boxes directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.Action;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Message = Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.MembersPlugin.Model;
using Welrera.Retail.Common.Business.Entity;
using System.Collections.ObjectModel;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.MembersPlugin.DB;
using YControls.Model;

namespace Welrera.Retail.MembersPlugin.ViewModel
{
    /// <summary>
    /// MemberAdd视图模型
    /// </summary>
    public class UserAddViewModel : ViewModelBase
    {
        /// <summary>
        /// 添加会员时传null，编辑会员时赋值
        /// </summary>
        public CustomerEntity selectEntity;
        //会员添加对话框关闭时委托方法
        private Action<bool> action;

        /// <summary>
        /// 绑定会员姓名输入框
        /// </summary>
        public System.Windows.Controls.TextBox txtName;

        /// <summary>
        /// 绑定会员密码输入框
        /// </summary>
        public System.Windows.Controls.TextBox txtPass;

        /// <summary>
        /// Empty when adding and the edited member's ID when editing; ValidModel passes it to both
        /// duplicate checks.
        /// </summary>
        public string cusId;

        /// <summary>
        /// 判断是否有权限
        /// </summary>
        private bool isHasPms;
        /// <summary>
        /// Gates DoSave. It is first set from permission 4554, then replaced by 2160 in edit mode
        /// or 2161 in add mode.
        /// </summary>
        public bool IsHasPms
        {
            get { return isHasPms; }
            set
            {
                isHasPms = value;
                RaisePropertyChanged("IsHasPms");
            }
        }
        /// <summary>
        /// 会员姓名
        /// </summary>
        private string customerName;
        public string CustomerName
        {
            get { return customerName; }
            set
            {
                customerName = value;
                RaisePropertyChanged("CustomerName");
            }
        }
        /// <summary>
        /// 会员手机号码
        /// </summary>
        private string phoneNumber;
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                phoneNumber = value;
                RaisePropertyChanged("PhoneNumber");
            }
        }

        /// <summary>
        /// 会员密码输入框可见
        /// </summary>
        public System.Windows.Visibility PassWordVisibity { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        private string cardNumber;
        public string CardNumber
        {
            get { return cardNumber; }
            set
            {
                cardNumber = value;
                RaisePropertyChanged("CardNumber");
            }
        }
        /// <summary>
        /// 会员折扣
        /// </summary>
        private decimal? discount;
        public decimal? Discount
        {
            get { return discount; }
            set
            {
                discount = value;
                RaisePropertyChanged("Discount");
            }
        }
        /// <summary>
        /// 会员身份证
        /// </summary>
        private string holderid;
        public string HolderID
        {
            get { return holderid; }
            set
            {
                holderid = value;
                RaisePropertyChanged("HolderID");
            }
        }

        //初始积分
        private string points = "0";
        public string Points
        {
            get { return points; }
            set
            {
                points = value;
                RaisePropertyChanged("Points");
            }
        }

        /// <summary>
        /// 会员卡类型选中项
        /// </summary>
        public CardTypeEntity CardTypeSelect { get; set; }

        /// <summary>
        /// 会员卡类型集合
        /// </summary>
        private List<CardTypeEntity> cardType;
        public List<CardTypeEntity> CardTypes
        {
            get { return cardType; }
            set
            {
                cardType = value;
                RaisePropertyChanged("CardTypes");
            }
        }

        /// <summary>
        /// 平台选中项
        /// </summary>
        public PlatformType platformSelect;
        public PlatformType PlatformSelect
        {
            get
            {
                return platformSelect;
            }
            set
            {
                platformSelect = value;
                RaisePropertyChanged("PlatformSelect");
            }
        }
        /// <summary>
        /// The only platform offered is key -1. New members default to it, and in edit mode
        /// PlatformSelect is found by matching the stored PlatformType against this list.
        /// </summary>
        private List<PlatformType> platformTypes = new List<PlatformType>() { new PlatformType() { PlatformKey = -1, PlatformName = "本地", }, };
        /// <summary>
        /// 平台集合
        /// </summary>
        public List<PlatformType> PlatformTypes
        {
            get { return platformTypes; }
            set
            {
                platformTypes = value;
                RaisePropertyChanged("PlatformTypes");
            }

        }

        /// <summary>
        /// vip状态选中项
        /// </summary>
        public VipStatus VipStatuSelect { get; set; }

        /// <summary>
        /// vip状态集合
        /// </summary>
        private List<VipStatus> vipStatus = new List<VipStatus>() { new VipStatus() { VipStatusKey = 0, VipStatusName = "启用" }, new VipStatus() { VipStatusKey = 1, VipStatusName = "停用" } };
        public List<VipStatus> VipStatus
        {
            get { return vipStatus; }
            set
            {
                vipStatus = value;
                RaisePropertyChanged("VipStatus");
            }
        }
        /// <summary>
        /// 会员结束时间
        /// </summary>
        public DateTime endDate;
        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;

                // Each assignment recomputes the remaining years, rounded to two places. For
                // example, an end date about 547 days away gives 547/365 ≈ 1.4986, which rounds to
                // 1.5.
                EffectiveDateNumber = Math.Round((endDate - DateTime.Now).TotalDays / 365, 2, MidpointRounding.AwayFromZero);
                RaisePropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// 添加会员时 会员有效期年份改变时，结束时间改变
        /// </summary>
        public double effectiveDateNumber = 1d;

        /// <summary>
        /// The setter only stores the value and raises a notification. The derivation runs the
        /// other way, from EndDate's setter and the constructor.
        /// </summary>
        public double EffectiveDateNumber
        {
            get { return effectiveDateNumber; }
            set
            {
                effectiveDateNumber = value;
                RaisePropertyChanged("EffectiveDateNumber");
            }
        }
        /// <summary>
        /// 会员包间密码输入框的密码
        /// </summary>
        public string VipPassWord { get; set; }
        /// <summary>
        /// 错误提示
        /// </summary>
        private string errorMessage;
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// 积分说明
        /// </summary>
        private string pointStr;
        public string PointStr
        {
            get { return pointStr; }
            set
            {
                pointStr = value;
                RaisePropertyChanged("PointStr");
            }
        }

        /// <summary>
        /// vip卡所有门店操作
        /// </summary>
        private bool vipAllpos = false;
        public bool VipAllPos
        {
            get { return vipAllpos; }
            set
            {
                vipAllpos = value;
                RaisePropertyChanged("VipAllPos");
            }
        }

        /// <summary>
        /// 编辑会员可用状态
        /// </summary>
        private bool canEnable = true;
        public bool CanEnable
        {
            get { return canEnable; }
            set
            {
                canEnable = value;
                RaisePropertyChanged("CanEnable");
            }
        }

        /// <summary>
        /// 编辑会员可用状态
        /// </summary>
        private bool saveEnable = true;
        public bool SaveEnable
        {
            get { return saveEnable; }
            set
            {
                saveEnable = value;
                RaisePropertyChanged("SaveEnable");
            }
        }
        /// <summary>
        /// 门店ID
        /// </summary>
        private ObservableCollection<MultipleCheckboxModel> _otBeds;
        public ObservableCollection<MultipleCheckboxModel> OtBeds
        {
            get
            {
                // Created lazily, so InitVipStores can add to it without any earlier set-up.
                return _otBeds ?? (_otBeds = new ObservableCollection<MultipleCheckboxModel>());
            }
            set
            {
                _otBeds = value;
                RaisePropertyChanged("OtBeds");
            }
        }

        /// <summary>
        /// 是否全部门店
        /// </summary>
        private bool isAllStores;
        public bool IsAllStores
        {
            get { return isAllStores; }
            set
            {
                isAllStores = value;
                RaisePropertyChanged("IsAllStores");
                // PartStores is computed from the same field, so bindings to it are refreshed here
                // as well.
                RaisePropertyChanged("PartStores");
            }
        }

        /// <summary>
        /// 是否指定门店
        /// </summary>
        public bool PartStores
        {
            get { return !isAllStores; }
            set
            {
                // Writes the field directly, so no change notification is raised for either
                // property.
                isAllStores = !value;
            }
        }
        /// <summary>
        /// 门店名称
        /// </summary>
        private string storename;
        public string StoreName
        {
            get { return storename; }
            set
            {
                storename = value;
                RaisePropertyChanged("StoreName");
            }
        }
        /// <summary>
        /// 软键盘输入条码
        /// </summary>
        public RelayCommand<object> SoftKeyboardInputCommand { get; private set; }
        /// <summary>
        /// 清除密码命令
        /// </summary>
        public RelayCommand<object> ClearPassWordCommand { get; set; }
        /// <summary>
        /// 设置密码命令
        /// </summary>
        public RelayCommand<object> SetPassWordCommand { get; set; }
        /// <summary>
        /// 保存命令
        /// </summary>
        public RelayCommand<object> SaveCommand { get; private set; }
        /// <summary>
        /// 平台，卡类型选择改变命令
        /// </summary>
        public RelayCommand<object> SelectCommand { get; private set; }
        /// <summary>
        /// MemberAdd视图模型构造函数
        /// </summary>
        /// <param name="entity">会员实体 添加会员时传null,编辑会员时传实体</param>
        /// <param name="action">对话框关闭委托事件</param>
        public UserAddViewModel(CustomerEntity entity, Action<bool> action)
        {
            // Loaded first because InitPage looks up CardTypeSelect in this list.
            CardTypes = new CardTypeBiz().GetCardTypeEntities();
            this.action = action;
            selectEntity = entity;
            PointStr = "初始积分";
            CanEnable = true;
            // Set through the field, which skips EndDate's setter, so EffectiveDateNumber keeps
            // its default of 1.
            endDate = DateTime.Now;
            SaveEnable = true;
            //如果服务器没开启，则不可设置密码
            if (!ClientUtils.ServerConnected())
            {
                // Without a server connection the password box is hidden.
                PassWordVisibity = System.Windows.Visibility.Collapsed;
            }
            // VipAllPos keeps the result of permission 4554, which decides the store list scope.
            // IsHasPms is overwritten below with the permission for this mode.
            VipAllPos = IsHasPms = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 4554);
            if (entity != null)
            {
                // The password box is hidden whenever an existing member is edited.
                PassWordVisibity = System.Windows.Visibility.Collapsed;
                InitPage();
                //更改门店信息权限设置判断
                IsHasPms = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2160);

            }
            else
            {
                VipStatuSelect = VipStatus.FirstOrDefault(x => x.VipStatusKey == 0);
                PlatformSelect = PlatformTypes.FirstOrDefault(x => x.PlatformKey == -1);
                EffectiveDateNumber = 1D;
                // One year at 365 days from now, written through the field so EffectiveDateNumber
                // stays exactly 1.
                endDate = DateTime.Now.AddDays(EffectiveDateNumber * 365);
                //保存新增门店信息权限设置判断
                IsHasPms = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2161);
            }
            RegisterCommand();
            // Must run after selectEntity and VipAllPos are set, because both choose which stores
            // are listed and ticked.
            InitVipStores();
            if (entity == null)
            {

                // For a new member InitVipStores has just set IsAllStores to true, since no names
                // were matched. Users without permission 4554 are switched back to choosing
                // specific stores.
                if (!VipAllPos)
                { IsAllStores = false; }
            }




            cusId = entity == null ? "" : entity.ID;
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        private void InitPage()
        {
            CustomerName = selectEntity.CustomerName;
            PhoneNumber = selectEntity.PhoneNumber;
            CardNumber = selectEntity.CardNumber;
            Discount = selectEntity.Discount;
            HolderID = selectEntity.HolderID;
            CardTypeSelect = CardTypes.FirstOrDefault(p => p.CardTypeID == selectEntity.CardTypeID);
            Points = selectEntity.Points.ToString();
            VipStatuSelect = VipStatus.FirstOrDefault(x => x.VipStatusKey == selectEntity.CardStatus);
            PlatformSelect = PlatformTypes.FirstOrDefault(x => x.PlatformKey == selectEntity.PlatformType);
            // endDate is written through the field, so EffectiveDateNumber is computed explicitly
            // on the next line. For example, a ValidDate 730 days ahead gives 2.0.
            endDate = selectEntity.ValidDate;

            EffectiveDateNumber = Math.Round((EndDate - DateTime.Now).TotalDays / 365, 2, MidpointRounding.AwayFromZero);

            // CanEnable is turned off for existing members, and the points label changes.
            CanEnable = false;
            PointStr = "积      分";
        }
        /// <summary>
        /// 初始化门店列表
        /// </summary>
        private void InitVipStores()
        {
            var store = new StoreDal();
            List<StoreEntity> list = store.GetStores(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID);
            // GetStores is called first either way; without permission 4554 its result is replaced
            // by the limited list.
            if (!VipAllPos)
            { list = store.GetStoresLimit(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID); }
            foreach (StoreEntity item in list)
            {
                OtBeds.Add(new MultipleCheckboxModel()
                {
                    Id = item.ID,
                    Title = item.StoreName,
                    IsSelected = false
                });
            }
            if (selectEntity != null)
            {
                IList<VipCardStoreEntity> storeList = new CustomerDB().GetVipStoreList(CurrentAuthHelper.CurrentUser.CompanyID, this.selectEntity.ID, CurrentAuthHelper.CurrentUser.UserID);
                foreach (VipCardStoreEntity item in storeList)
                {
                    foreach (MultipleCheckboxModel check in OtBeds)
                    {
                        // Matched by comparing strings, because the checklist stores IDs as text
                        // while StoreId is numeric.
                        if (check.Id == item.StoreId.ToString())
                        {
                            check.IsSelected = true;
                            // Builds a list such as "A,B,". The trailing comma is cut off below,
                            // giving "A,B".
                            StoreName = StoreName + item.StoreName + ",";
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(StoreName))
            {

                StoreName = StoreName.Substring(0, StoreName.Length - 1);
            }
            else
            {
                StoreName = "";
            }
            // No matched store means the card applies to all stores. In add mode this branch is
            // always taken.
            if (string.IsNullOrEmpty(StoreName))
            {
                IsAllStores = true;
            }
        }
        /// <summary>
        /// 注册命令
        /// </summary>
        private void RegisterCommand()
        {
            SoftKeyboardInputCommand = new RelayCommand<object>(args =>
            {
                try
                {
                    // The soft keyboard starts only when the TouchMode setting equals "1". Any
                    // error, including a missing config value, is logged and not thrown.
                    var sysConfig = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);

                    if (sysConfig != null && sysConfig.ConfigValue.Equals("1"))
                    {
                        SoftKeyboard.Instance.Start();
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("调用软件盘失败", ex);
                }
            });
            ClearPassWordCommand = new RelayCommand<object>(args => { ClearPassWord(); });
            SetPassWordCommand = new RelayCommand<object>(args => { SetPassWord(); });
            SaveCommand = new RelayCommand<object>(args => { DoSave(); });
            SelectCommand = new RelayCommand<object>(args =>
                                                       {
                                                           // In edit mode, choosing status key 1 marks the
                                                           // entity deleted at once, before saving.
                                                           if (selectEntity != null)
                                                           {
                                                               selectEntity.Deleted = VipStatuSelect.VipStatusKey == 1;
                                                           }
                                                           if (CardTypeSelect != null)
                                                           {
                                                               // Picking a card type replaces the discount with
                                                               // that type's default.
                                                               Discount = CardTypeSelect.Discount;
                                                           }
                                                       });
        }

        /// <summary>
        /// 清除会员密码
        /// </summary>
        private void ClearPassWord()
        {
            // Requires the view to have assigned txtPass.
            txtPass.Text = "";
            VipPassWord = "";
        }
        /// <summary>
        /// 设置会员密码
        /// </summary>
        private void SetPassWord()
        {
            // The callback returns 0 when a non-empty password is shorter than 6 characters.
            // Otherwise it returns 1 and writes eight spaces into the box instead of the password.
            var actionContext = new InputStorePass(pas =>
            {
                VipPassWord = pas;
                if (!string.IsNullOrEmpty(VipPassWord) && VipPassWord.Length < 6)
                {
                    return 0;
                }
                else
                {
                    txtPass.Text = "        ";
                    return 1;
                }
            }, Welrera.Retail.Common.Business.Entity.OperatorEventLogEnum.SetVIPPassword, null);
            PopWindowHelperNew.PopWindow(actionContext, 540, 220, "设置密码", arg => { });
        }
        /// <summary>
        /// 保存会员
        /// </summary>
        private void DoSave()
        {
            // Checked before validation, so without the mode's permission nothing is validated or
            // saved.
            if (!IsHasPms)
            {
                Message.TipMessageManager.ShowMessage("当前操作员无此操作权限");
                return;
            }
            ErrorMessage = string.Empty;
            try
            {
                var biz = new CustomerBiz();
                // ValidModel may change this object, setting Discount to 1 when it was empty.
                string result = biz.ValidModel(this);
                if (!string.IsNullOrEmpty(result))
                {
                    Message.TipMessageManager.ShowMessage(result);
                    ErrorMessage = result;
                    return;
                }
                // Blocks repeated saves while a save is in progress. It is re-enabled on failure,
                // on an exception, or when the user chooses to keep adding.
                SaveEnable = false;
                // Rounds to three decimals through a formatted string, for example 0.12345 becomes
                // "0.123" and then 0.123.
                Discount = decimal.Parse(string.Format("{0:F3}", Discount));
                if (selectEntity == null)
                {
                    bool add = new CustomerBiz().AddCustomerBiz(this);
                    if (add)
                    {
                        // The form is reset in both answers. Yes keeps the dialog open and focuses
                        // the name box; no closes it and reports success through action.
                        PopWindowHelperNew.OpenConfirmMessage("添加成功，是否继续添加？", reg =>
                        {
                            SaveEnable = true;

                            Points = "0";
                            Discount = null;
              
                            // Set to null first and then reloaded, which raises two change
                            // notifications for the card type list.
                            CardTypes = null;
                            CardTypes = new CardTypeBiz().GetCardTypeEntities();
                            CardTypeSelect = null;
                            CustomerName = string.Empty;
                            CardNumber = string.Empty;
                            PhoneNumber = string.Empty;
                            HolderID = string.Empty;
                            VipStatuSelect = VipStatus.FirstOrDefault(x => x.VipStatusKey == 0);
                            VipPassWord = "";
                            txtPass.Text = "";
                            foreach (MultipleCheckboxModel item in OtBeds)
                            {
                                item.IsSelected = false;
                            }
                            StoreName = "";
                            if (reg)
                            {
                                CustomerName = PhoneNumber = CardNumber = string.Empty;
                                txtName.Focus();
                            }
                            else
                            {
                                PopWindowHelperNew.CloseLastWindow();
                                if (action != null)
                                {
                                    action(true);
                                }
                            }
                        }, null);
                    }
                    else
                    {
                        SaveEnable = true;
                    }


                }
                else
                {
                    // Copies the form into selectEntity before saving, so the edited entity is
                    // changed even if the save fails.
                    GetSelectEntity();
                    var edit = new CustomerBiz().EditCustomerBiz(selectEntity);
                    if (edit)
                    {
                        TipMessageManager.ShowMessage("保存成功");
                        PopWindowHelperNew.CloseLastWindow();
                        if (action != null)
                        {
                            action(true);
                        }
                    }
                    else
                    {
                        SaveEnable = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from validation or saving is shown as a message, and saving is
                // enabled again.
                TipMessageManager.ShowMessage(ex.Message);
                SaveEnable = true;
            }
        }

        /// <summary>
        /// 编辑时获取会员实体
        /// </summary>
        private void GetSelectEntity()
        {
            selectEntity.CustomerName = CustomerName;
            selectEntity.PhoneNumber = PhoneNumber;
            selectEntity.ModifiedTime = DateTime.Now;
            selectEntity.CardNumber = CardNumber ?? "";
            // Uses the same three-decimal rounding as DoSave. Points must parse as a decimal here.
            selectEntity.Discount = decimal.Parse(string.Format("{0:F3}", Discount));
            selectEntity.CardTypeID = CardTypeSelect.CardTypeID;
            selectEntity.Points = decimal.Parse(Points);
            selectEntity.CardStatus = VipStatuSelect.VipStatusKey;
            selectEntity.PlatformType = PlatformSelect.PlatformKey;
            selectEntity.ValidDate = EndDate;
            selectEntity.HolderID = HolderID;
            selectEntity.Deleted = VipStatuSelect.VipStatusKey == 1;
            // Uses the same store rule as AddCustomerBiz: ticked entries only, with "全部" excluded.
            // All stores are stored as an empty list.
            selectEntity.StoreIds = OtBeds.Where(x => x.IsSelected == true && x.Title != "全部").Select(x => Convert.ToUInt64(x.Id)).ToList();
            if (IsAllStores)
            {
                selectEntity.StoreIds = new List<ulong>();
            }
        }
    }
}
