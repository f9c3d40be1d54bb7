/*
 * Drives a customer picker dialog. The constructor builds the list of search types from
 * VipSeachTypeEnum without CardType, selects one, runs an initial customer query and registers the
 * commands. Each query maps the selected search type back to an enum value by position and labels
 * each result's platform and stores. A selection goes to the callback through SeletUser, or null
 * goes to it on Close. SearchCommand reruns the query with the current key and type.
 */
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Controls;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class UserSelectorViewModel : SelectorBaseViewModel
    {
        #region ButtonCommand

        public TextBox tb;
        public RelayCommand<object> SoftKeyboardInputCommand
        {
            get;
            private set;
        }
        public RelayCommand<object> SearchCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> CommitCommand
        {
            get;
            private set;
        }
        #endregion

        private List<SearchType> searchTypes { get; set; }
        public List<SearchType> SearchTypes
        {
            get { return this.searchTypes; }
            set
            {
                this.searchTypes = value;
                this.RaisePropertyChanged("SearchTypes");
            }
        }

        private SearchType searchTypeSelect;
        public SearchType SearchTypeSelect
        {
            get { return this.searchTypeSelect; }
            set
            {
                this.searchTypeSelect = value;
                this.RaisePropertyChanged("SearchTypeSelect");
            }
        }

        private CustomerEntity selectItem;
        public CustomerEntity SelectItem
        {
            get { return this.selectItem; }
            set
            {
                this.selectItem = value;
                this.RaisePropertyChanged("SelectItem");
            }
        }

        public Action BackAction;
        /// <summary>
        /// 选择页面回调用
        /// </summary>
        private Action<CustomerEntity> callback;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="userStr"></param>
        public UserSelectorViewModel(Action<CustomerEntity> callback, string userStr, VipSeachTypeEnum seachType = VipSeachTypeEnum.Default)
        {
            this.callback = callback;
            SearchKey = userStr;
            // This must run before GetUserModels, because the query reads SearchTypeSelect to
            // choose the search enum.
            InitSearchTypes(seachType);
            UserModels = this.GetUserModels(userStr);
            if (UserModels == null) return;
            UserCount = UserModels.Count;
            RegisterMVVMCommand();
        }
       
        /// <summary>
        /// 查找客户
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private List<CustomerEntity> GetUserModels(string key)
        {
            CustomerBiz biz = new CustomerBiz();
            // The selected SearchType is converted back to a VipSeachTypeEnum by its position
            // before the query runs.
            List<CustomerEntity> items = biz.GetEntities(key, GetSeachTypeEnum(SearchTypeSelect));
                // A null result becomes an empty list, so the bound list and UserCount get an
                // empty collection instead of null.
                if (items == null)
                {
                    return new List<CustomerEntity>();
                }
                foreach(CustomerEntity item in items)
                {
                    // LocalVip customers are labelled "本地", OnLineVip customers "线上", and any
                    // other platform gets an empty label.
                    if (item.PlatformType == (int)Common.CommonEnums.PlatformTypeEnum.LocalVip)
                        item.PlatformTypeName = "本地";
                    else if (item.PlatformType == (int)Common.CommonEnums.PlatformTypeEnum.OnLineVip)
                        item.PlatformTypeName = "线上";
                    else
                        item.PlatformTypeName = "";
                    // An empty or null store list is shown as "全部门店", meaning the customer applies
                    // to all stores.
                    if(string.IsNullOrEmpty(item.StoreNames))
                    {
                        item.StoreNames = "全部门店";
                    }

                }
            return items;
        }
        private List<CustomerEntity> userModels { get; set; }
        public List<CustomerEntity> UserModels
        {
            get { return this.userModels; }
            set
            {
                this.userModels = value;
                this.RaisePropertyChanged("UserModels");
            }
        }

        private int userCount;
        public int UserCount
        {
            get { return userCount; }
            set
            {
                this.userCount = value;
                this.RaisePropertyChanged("UserCount");
            }
        }

        private string searchKey;
        public string SearchKey
        {
            get { return searchKey; }
            set
            {
                this.searchKey = value;
                this.RaisePropertyChanged("SearchKey");
            }
        }

        /// <summary>
        /// Reads the field of the same name through reflection and returns its DescriptionAttribute
        /// text if present, or else the enum name itself.
        /// </summary>
        public string GetEnumDescription(Enum enumValue)
        {
            string str = enumValue.ToString();
            FieldInfo field = enumValue.GetType().GetField(str);
            object[] objs = field.GetCustomAttributes(typeof(DescriptionAttribute), false);    //获取描述属性
            if (objs == null || objs.Length == 0)
                return str;    //当没有描述属性时，返回枚举名称
            DescriptionAttribute da = (DescriptionAttribute)objs[0];
            return da.Description;    //返回枚举
        }
        /// <summary>
        /// Matches stype.ID against positions in Enum.GetValues, which sorts by underlying value,
        /// not against the enum's numeric values. For example, ID 2 returns the third value in that
        /// order. If no position matches, it falls back to Default.
        /// </summary>
        private VipSeachTypeEnum GetSeachTypeEnum(SearchType stype)
        {
            Type type = typeof(VipSeachTypeEnum); //获取类型
            Array allValue = Enum.GetValues(type); //获取此类型所有枚举变量的值                       
            for (long i = 0; i < allValue.LongLength; i++)
            {
                VipSeachTypeEnum setypeEnum = (VipSeachTypeEnum)allValue.GetValue(i); //获取指定一个枚举变量的值
                if (stype.ID == i)
                    return setypeEnum;
            }
            return VipSeachTypeEnum.Default;
        }
        /// <summary>
        /// Each SearchType ID is the enum value's position in Enum.GetValues, which lets
        /// GetSeachTypeEnum map it back. Skipping CardType leaves a gap in the IDs but keeps that
        /// mapping. For example, if CardType sits at position 1, the list holds IDs 0, 2, 3 and so
        /// on.
        /// </summary>
        private void InitSearchTypes(VipSeachTypeEnum seachType)
        {
            Type type = typeof(VipSeachTypeEnum); //获取类型
            Array allValue = Enum.GetValues(type); //获取此类型所有枚举变量的值
            this.SearchTypes = new List<SearchType>();
            int index = 0;
            for (long i = 0; i < allValue.LongLength; i++)
            {
                VipSeachTypeEnum setypeEnum = (VipSeachTypeEnum)allValue.GetValue(i); //获取指定一个枚举变量的值
                if (setypeEnum == VipSeachTypeEnum.CardType)
                    continue;
                SearchType searchType = new SearchType();
                searchType.ID = (int)i;
                //校验是否快速查询  对第0项 快速查询 其实就是用手机号
                if (i == 0)
                {
                    searchType.TypeName = "快速查询";
                }
                else
                {
                    searchType.TypeName = GetEnumDescription(setypeEnum);
                }
                //返回后显示传进来的那个
                if (seachType == setypeEnum)
                {
                    // index is the position this entry takes in SearchTypes.
                    index = this.SearchTypes.Count;
                }
                this.SearchTypes.Add(searchType);
            }
            // If seachType is not in the list, for instance when it is CardType, index stays 0 and
            // the first entry is selected.
            SearchTypeSelect = SearchTypes[index];
        }

        /// <summary>
        /// 单选双击 确定
        /// </summary>
        public void SeletUser()
        {
            // The dialog closes before the callback runs. The callback receives the current
            // selection, which is null if nothing is selected.
            this.DoClose();
            if (callback != null)
            {
                this.callback(this.selectItem);
            }
        }

        public void RegisterMVVMCommand()
        {
            this.SoftKeyboardInputCommand = new RelayCommand<object>((args) =>
            {
                try
                {
                    // The soft keyboard starts only when the company's TouchMode config equals
                    // "1". Any error is logged and swallowed, so focus may not be set.
                    SysConfigEntity mode = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
                    if (mode != null && mode.ConfigValue.Equals("1"))
                    {
                        SoftKeyboard.Instance.Start();
                    }
                    if (tb != null)
                    {
                        tb.Focus();
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("调用软件盘失败", ex);
                }
            });

            // Confirming through the button goes through the same path as a double-click
            // selection.
            this.CommitCommand = new RelayCommand<object>((args) =>
            {
                SeletUser();

            });


            this.CloseCommand = new RelayCommand<object>((args) =>
            {
                // Cancel sends null to the callback before closing, the reverse of SeletUser's
                // order. Unlike SeletUser, this call has no null check on the callback.
                this.callback(null);
                this.DoClose();

            });

            this.SearchCommand = new RelayCommand<object>((args) =>
            {
                // The query reruns with the current SearchKey and SearchTypeSelect and replaces
                // the whole list. SelectItem is left as it was.
                UserModels = GetUserModels(SearchKey);
                if (UserModels == null) return;
                // UserCount is refreshed here because it is set only explicitly and is not derived
                // from UserModels.
                UserCount = UserModels.Count;
            });

        }

    }
}
