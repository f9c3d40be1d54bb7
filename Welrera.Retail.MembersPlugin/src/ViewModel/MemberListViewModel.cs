/*
 * Drives the member list screen: searching, adding, editing, recharging, soft-deleting and syncing
 * members with the server. The constructor builds the search-type choices from VipSeachTypeEnum,
 * reads the add and edit permissions, and then creates the commands. SearchInfos does the
 * querying: it asks CustomerBiz for members matching the filter and the chosen search type, then
 * refreshes MemberList, MemberCount and SelectItem. The popups and the sync call it again when
 * they finish. Their callbacks refocus txtSearchBox, which the view must set before those commands
 * are used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.MembersPlugin.Model;
using Welrera.Retail.MembersPlugin.View;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using GalaSoft.MvvmLight.Command;
using WelreraLoading = Welrera.Retail.Common.Helper.WelreraLoading;
using CustomerBiz = Welrera.Retail.MembersPlugin.Model.CustomerBiz;
using CardTypeBiz = Welrera.Retail.Services.Core.Biz.CardTypeBiz;
using Loger = Welrera.Retail.Common.Loger;
using PopWindowHelperNew = Welrera.Retail.Common.Helper.PopWindowHelperNew;
using SoftKeyboard = Welrera.Retail.Common.SoftKeyboard;

namespace Welrera.Retail.MembersPlugin.ViewModel
{
    class MemberListViewModel : SelectorBaseViewModel
    {
        #region 成员变量
        /// <summary>
        /// 输入法用的
        /// </summary>
        public TextBox txtSearchBox;

        // 会员列表
        private IList<CustomerEntity> memberList;
        /// <summary>
        /// Static, so it is shared by every instance and overwritten by each constructor; it has no
        /// change notification, unlike IsHasAddPms.
        /// </summary>
        private static bool isHasModifyPms;//是否有编辑权限
        /// <summary>
        /// Read through IsHasAddPms, whose setter notifies bindings; it gates every page opened by
        /// OpenMainPage except "编辑会员".
        /// </summary>
        private bool isHasAddPms;//是否有新增权限
        private CustomerEntity selectItem = null;
        private int memberCount = 0;
        private string memberFilter = null;
        /// <summary>
        /// Set to the first entry by InitSearchTypes. SearchInfos reads its ID, so it must not be
        /// null when a search runs.
        /// </summary>
        private SearchType searchTypeSelect = null;
        #endregion


        #region 构造函数
        /// <summary>
        /// InitSearchTypes runs first so that SearchTypeSelect is set before any command can
        /// search.
        /// </summary>
        public MemberListViewModel()
        {
            //初始化检索类型
            InitSearchTypes();
            //权限初始化
            IsHasAddPms = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2161);

            // Stored in the static field directly, so bindings are not told about this value.
            isHasModifyPms = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2160);

            // The command properties stay null until this call, so it runs last.
            RegisterMVVMCommand();
        }
        #endregion


        #region 属性
        /// <summary>
        /// 软键盘
        /// </summary>
        public RelayCommand<object> SoftKeyboardInputCommand { get; private set; }

        /// <summary>
        /// 条件查询
        /// </summary>
        public RelayCommand<object> SearchMemberCommand { get; private set; }


        /// <summary>
        /// 编辑会员
        /// </summary>
        public RelayCommand<object> EditCommand { get; private set; }


        /// <summary>
        /// 新增会员
        /// </summary>
        public RelayCommand<object> CreateCommand { get; private set; }


        /// <summary>
        /// 会员充值
        /// </summary>
        public RelayCommand<object> RechargeCommand { get; private set; }


        /// <summary>
        /// 删除会员
        /// </summary>
        public RelayCommand<object> DeleteCommand { get; private set; }


        /// <summary>
        /// 下载会员
        /// </summary>
        public RelayCommand<object> DownloadCommand { get; private set; }


        /// <summary>
        /// 上传会员
        /// </summary>
        public RelayCommand<object> UploadCommand { get; private set; }

        /// <summary>
        /// 会员列表
        /// </summary>
        public IList<CustomerEntity> MemberList
        {
            get
            {
                return memberList;
            }
            set
            {
                // Bindings only see a new list through this setter; to refresh the view, assign a
                // new list rather than changing the old one.
                memberList = value;
                base.RaisePropertyChanged("MemberList");
            }
        }

        public bool IsHasAddPms
        {
            get
            {
                return isHasAddPms;
            }
            set
            {
                isHasAddPms = value;
                RaisePropertyChanged("IsHasAddPms");
            }
        }

        /// <summary>
        /// 选中会员
        /// </summary>
        public CustomerEntity SelectItem
        {
            get
            {
                return selectItem;
            }
            set
            {
                selectItem = value;
                base.RaisePropertyChanged("SelectItem");
            }
        }

        /// <summary>
        /// 会员数
        /// </summary>
        public int MemberCount
        {
            get
            {
                return memberCount;
            }
            set
            {
                memberCount = value;
                base.RaisePropertyChanged("MemberCount");
            }
        }

        /// <summary>
        /// 条件
        /// </summary>
        public string MemberFilter
        {
            get
            {
                return memberFilter;
            }
            set
            {
                memberFilter = value;
                base.RaisePropertyChanged("MemberFilter");
            }
        }

        /// <summary>
        /// 检索类型
        /// </summary>
        private List<SearchType> searchTypes { get; set; }

        /// <summary>
        /// 检索类型集
        /// </summary>
        public List<SearchType> SearchTypes
        {
            get
            {
                return searchTypes;
            }
            set
            {
                searchTypes = value;
                base.RaisePropertyChanged("SearchTypes");
            }
        }

        /// <summary>
        /// 检索类型选中
        /// </summary>
        public SearchType SearchTypeSelect
        {
            get
            {
                return searchTypeSelect;
            }
            set
            {
                searchTypeSelect = value;
                base.RaisePropertyChanged("SearchTypeSelect");
            }
        }
        #endregion

        #region 功能 方法
        /// <summary>
        /// 获取枚举描述
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public string GetEnumDescription(System.Enum enumValue)
        {
            // Finds the enum field by its name and returns the text of its DescriptionAttribute,
            // or the plain name when the field has no such attribute.
            string value = enumValue.ToString();
            FieldInfo field = enumValue.GetType().GetField(value);
            object[] objs = field.GetCustomAttributes(typeof(DescriptionAttribute), false);    //获取描述属性
            if (objs == null || objs.Length == 0)    //当描述属性没有时，直接返回名称
                return value;
            DescriptionAttribute descriptionAttribute = (DescriptionAttribute)objs[0];
            return descriptionAttribute.Description;
        }

        /// <summary>
        /// 获取检索类型对应枚举
        /// </summary>
        /// <param name="stype"></param>
        /// <returns></returns>
        private VipSeachTypeEnum GetSeachTypeEnum(SearchType stype)
        {
            // Maps a SearchType back to an enum value by position, not by numeric value: ID 2
            // gives the third entry of Enum.GetValues, which lists values in ascending order.
            Type t = typeof(VipSeachTypeEnum);
            var vs = Enum.GetValues(t);
            for (int i = 0; i < vs.LongLength; i++)
            {
                VipSeachTypeEnum em = (VipSeachTypeEnum)vs.GetValue(i);
                if (stype.ID == i)
                    return em;
            }
            // An ID that fits no position falls back to Default.
            return VipSeachTypeEnum.Default;
        }

        /// <summary>
        /// 初始化检索类型
        /// </summary>
        private void InitSearchTypes()
        {
            // Creates one SearchType per enum value, with ID set to its position so that
            // GetSeachTypeEnum can reverse the mapping.
            Type t = typeof(VipSeachTypeEnum);
            var vs = Enum.GetValues(t);
            SearchTypes = new List<SearchType>();
            for (int i = 0; i < vs.LongLength; i++)
            {
                VipSeachTypeEnum em = (VipSeachTypeEnum)vs.GetValue(i);
                SearchType st = new SearchType();
                st.ID = i;
                // The first entry is always labelled "快速查询" whatever its description says; the
                // others take their DescriptionAttribute text.
                if (i == 0)
                {
                    st.TypeName = "快速查询";
                }
                else
                {
                    st.TypeName = GetEnumDescription(em);
                }
                this.SearchTypes.Add(st);
            }
            // Selects the first entry by default, so a search works before the user picks a type.
            this.SearchTypeSelect = this.SearchTypes[0];
        }

        /// <summary>
        /// 界面跳转
        /// </summary>
        /// <param name="name"></param>
        /// <param name="args"></param>
        private void OpenMainPage(string name, CustomerEntity entity = null, object args = null)
        {
            // Entity checks run before the permission check and apply only when a member is
            // passed; adding passes null and skips them.
            Type type = null;
            if (entity != null)
            {
                // Members whose PlatformType is OnLineVip cannot be edited here.
                if (entity.PlatformType == (int)Common.CommonEnums.PlatformTypeEnum.OnLineVip)
                {
                    TipMessageManager.ShowMessage("不允许编辑线上会员");
                    return;
                }
                // A member with a CustomerID has already been uploaded; when the customer sync
                // channel is unreachable, it cannot be edited, while new members are not affected.
                if (!ClientUtils.ImmediatelyServerConnected("", (int)Services.Core.SyncType.Customer)
                    && !string.IsNullOrWhiteSpace(entity.CustomerID))//新增的会员不受离线影响，编辑的已上传会员受离线影响
                {
                    TipMessageManager.ShowMessage("离线时不允许编辑已上传的会员");
                    return;
                }
            }

            // args, when given, must be a Type, or the cast throws; it is passed to PopWindow.
            if (args != null)
            {
                type = (Type)args;
            }

            // Only the exact name "编辑会员" needs the edit permission; any other name is checked
            // against the add permission.
            if (name == "编辑会员")
            {
                if (!isHasModifyPms)
                {
                    TipMessageManager.ShowMessage("当前操作员无此操作权限");
                    return;
                }
            }
            else
            {
                if (!IsHasAddPms)
                {
                    TipMessageManager.ShowMessage("当前操作员无此操作权限");
                    return;
                }
            }


            ChangeViewEntity view = new ChangeViewEntity();
            view.Name = name;
            // When the page reports true, the filter is cleared and the full list reloaded; either
            // way the search box gets focus back.
            view.View = new MainNew(entity, (arg) =>
            {
                if (arg)
                {
                    MemberFilter = "";
                    SearchInfos("");
                }
                txtSearchBox.Focus();
            });

            // The popup's close callback refocuses the search box only when it reports false.
            PopWindowHelperNew.PopWindow(view.View, 620, 600, name, (arg) =>
            {
                if (!arg)
                {
                    txtSearchBox.Focus();
                }
            }, false, type);
        }

        /// <summary>
        /// 会员充值界面
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="args"></param>
        private void OpenMainPage(CustomerEntity entity = null, object args = null)
        {
            // Recharge page: the same popup pattern as OpenMainPage(name, ...), with no permission
            // or entity checks here, because RechargeCommand does them.
            Type type = null;
            if (args != null)
            {
                type = (Type)args;
            }

            // After a recharge, the list is reloaded with an empty filter; MemberFilter itself is
            // not cleared.
            MembershipRechargeManager view = new MembershipRechargeManager(entity, (arg) =>
            {
                SearchInfos("");
            });

            PopWindowHelperNew.PopWindow(view, 620, 500, "会员充值", (arg) =>
            {
                if (!arg)
                {
                    txtSearchBox.Focus();
                }
            }, false, type);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="entity"></param>
        private void DeleteInfo(CustomerEntity entity)
        {
            CustomerBiz biz = new CustomerBiz();
            string msg = "";
            // Non-zero points do not block deletion; they only add a warning in front of the
            // confirmation text.
            if (entity.Points != 0)
            {
                msg += "会员积分不为0,";
            }
            // A non-zero balance blocks deletion outright; only at zero balance is order usage
            // checked. Example: points 50, balance 0, not used in any order gives the prompt
            // "会员积分不为0,确认要删除此会员吗？".
            if (entity.Balance != 0)
            {
                TipMessageManager.ShowMessage("会员余额不为0,不能删除");
                return;
            }
            else if (biz.IsOrderUsed(entity.ID) > 0)
            {
                TipMessageManager.ShowMessage("会员正在单据中使用,不能删除");
                return;
            }
            msg += "确认要删除此会员吗？";
            // The member is only changed after the user confirms.
            PopWindowHelperNew.OpenConfirmMessage(msg, (reg) =>
            {
                if (reg)
                {
                    // Soft delete: the member is flagged Deleted and saved through
                    // EditCustomerBiz; on success the current filter is run again.
                    entity.Deleted = true;
                    bool isSuccess = biz.EditCustomerBiz(entity);
                    if (isSuccess)
                    {
                        SearchInfos(MemberFilter);
                    }
                }
            });
        }

        /// <summary>
        /// 上传或下载
        /// </summary>
        /// <param name="type"></param>
        private void SyncInfos(string type)
        {
            #region 上传下载
            // Runs the sync inside a loading overlay; any type other than "down" is treated as an
            // upload.
            using (WelreraLoading loading = new WelreraLoading("正在处理", 500))
            {
                loading.Invoke(() =>
                {
                    //调用服务之前判断网络
                    if (ClientUtils.ServerConnected())
                    {
                        string txt = type == "down" ? "更新" : "上传";
                        try
                        {
                            string companyID = CurrentAuthHelper.CurrentUser.CompanyID;
                            string authToken = CurrentAuthHelper.CurrentUser.AuthToken;
                            SyncFactory sync = new SyncFactory(companyID, authToken);
                            IBaseSyncBiz sb = null;//具体的方法
                            SyncResultEntity res = null;
                            // Download brings card types first, then customers. Only the customer
                            // sync result is kept for the messages below.
                            if (type == "down")
                            {
                                CardTypeBiz ct = new CardTypeBiz(companyID, authToken, null);
                                sync.SyncData(ct, false);
                                sb = new Welrera.Retail.Services.Core.Biz.CustomerBiz(companyID, authToken, null);
                                res = sync.SyncData(sb, false);
                            }
                            else
                            {
                                // Upload sends new members first and then edits; res and sb refer
                                // to the edit sync only.
                                sb = new CustomerAddBiz(companyID);
                                sync.SyncData(sb, false);
                                sb = new CustomerEditBiz(companyID, CurrentAuthHelper.CurrentUser.UserID);
                                res = sync.SyncData(sb, false);
                            }
                            // Messages are chosen in order: a year-end closing reply, a
                            // nothing-to-upload reply, then error code 40014 on the last sync
                            // object, otherwise success.
                            if (res != null && !string.IsNullOrWhiteSpace(res.ResMessage) && res.ResMessage.Contains("年结存中"))
                            {
                                TipMessageManager.ShowMessage("年结存中,不能进行会员" + txt + ",请稍后再试");
                            }
                            else if (res != null && !string.IsNullOrWhiteSpace(res.ResMessage) && res.ResMessage.Contains("没有需要上传的数据"))
                            {
                                TipMessageManager.ShowMessage(res.ResMessage);
                            }
                            else
                            {
                                if (sb.ErrorCode == 40014)
                                    TipMessageManager.ShowMessage("会员访问失败，请稍后重试");
                                else
                                    TipMessageManager.ShowMessage("会员" + txt + "完成");
                            }
                            // Only a download clears the filter and reloads the list.
                            if (type == "down")
                            {
                                MemberFilter = "";
                                SearchInfos(MemberFilter);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures are logged only; no message is shown to the user.
                            Loger.WriteSyncErrorLog("会员" + txt + "失败", ex);
                        }
                    }
                    else
                    {
                        TipMessageManager.ShowMessage("网络未连接");
                    }
                });
            };

            #endregion
        }

        /// <summary>
        /// 搜索会员
        /// </summary>
        /// <param name="filter"></param>
        public void SearchInfos(string filter)
        {
            // Uses the current SearchTypeSelect, mapped to the enum by its position.
            CustomerBiz biz = new CustomerBiz();
            MemberList = biz.GetEntities(filter, GetSeachTypeEnum(this.SearchTypeSelect));
            // A null result leaves MemberCount and SelectItem as they were.
            if (MemberList == null)
                return;

            MemberCount = MemberList.Count;
            // An empty result sets the count to 0 but keeps the previous SelectItem; otherwise the
            // first member is selected.
            if (MemberCount > 0)
            {
                SelectItem = MemberList[0];
            }
        }
        #endregion


        #region mvvm交互
        private void RegisterMVVMCommand()
        {
            SoftKeyboardInputCommand = new RelayCommand<object>(
                       (args) =>
                       {
                           try
                           {
                               //触摸模式，调用软键盘
                               var sysConfig = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
                               // The soft keyboard opens only when the TouchMode setting equals
                               // "1"; lookup or start failures are logged instead of thrown.
                               if (sysConfig != null && sysConfig.ConfigValue.Equals("1"))
                               {
                                   SoftKeyboard.Instance.Start();
                               }
                           }
                           catch (Exception ex)
                           {
                               Loger.WriteErrorLog("调用软件盘失败", ex);
                           }
                       }
                       );

            SearchMemberCommand = new RelayCommand<object>(
                        (args) =>
                        {
                            SearchInfos(MemberFilter); //查询会员
                        }
           );

            DownloadCommand = new RelayCommand<object>(
                (args) =>
                {
                    SyncInfos("down");
                }
            );

            UploadCommand = new RelayCommand<object>(
                (args) =>
                {
                    SyncInfos("up");
                }
            );

            EditCommand = new RelayCommand<object>(
                (args) =>
                {
                    if (SelectItem != null)
                    {
                        OpenMainPage("编辑会员", SelectItem);//传入会员入口

                    }
                    else
                    {
                        TipMessageManager.ShowMessage("请选择要编辑的会员");
                    }
                }
            );

            RechargeCommand = new RelayCommand<object>(
                (args) =>
                {
                    if (SelectItem == null)
                    {
                        TipMessageManager.ShowMessage("请选择会员");
                    }
                    else
                    {
                        // Checks run in order: card type disallows deposits, then offline, then
                        // online member. If the card type is not found, the deposit check is
                        // skipped.
                        var cbiz = new CardTypeBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken, null);
                        var ct = cbiz.GetCardTypeEntity(SelectItem.CardTypeID);
                        if (ct != null && !ct.CanDeposit)
                        {
                            TipMessageManager.ShowMessage("此会员卡不允许储值！");
                        }
                        else if (!ClientUtils.ServerConnected())
                        {
                            TipMessageManager.ShowMessage("离线状态,不能使用充值功能！");
                        }
                        else if (SelectItem.PlatformType == (int)Common.CommonEnums.PlatformTypeEnum.OnLineVip)
                        {
                            TipMessageManager.ShowMessage("线上会员卡不能充值");
                        }
                        else
                        {
                            // args is passed on as the popup's Type.
                            OpenMainPage(SelectItem, args);//传入会员入口
                        }
                    }
                }
            );

            CreateCommand = new RelayCommand<object>(
                (args) =>
                {
                    // A null entity skips the online and offline checks, so only the add
                    // permission is tested.
                    OpenMainPage("新增会员", null, args);
                }
            );

            DeleteCommand = new RelayCommand<object>(
                (args) =>
                {
                    // Deletion needs a selected member; DeleteInfo then applies its balance and
                    // order-usage rules.
                    if (SelectItem != null)
                    {
                        DeleteInfo(SelectItem);
                    }
                    else
                    {
                        TipMessageManager.ShowMessage("请选择要删除的会员");
                    }
                }
            );
        }
        #endregion
    }
}
