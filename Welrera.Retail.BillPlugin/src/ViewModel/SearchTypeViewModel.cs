/*
 * Backs a popup that lets the user choose which kind of search to run. The constructor turns the
 * keys of the supplied dictionary into display templates, each with a name and a numbered shortcut
 * label. ChooseItem then finds a template by the enum's numeric value, reports that enum to the
 * caller and closes the topmost popup. The dictionary's values are not read.
 */
using Welrera.Retail.BillPlugin.Enums;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 根据搜索类型寻找商品
    /// </summary>
    public class SearchTypeViewModel : ViewModelBase
    {
        private Action<SearchEnums> callBack;

        public SearchTypeViewModel(IDictionary<SearchEnums, object> dic, Action<SearchEnums> callback)
        {
            this.callBack = callback;
            RegisterCommand();
            InitData(dic);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData(IDictionary<SearchEnums, object> dic)
        {
            StTemplateList = new List<SearchTypeTemplate>();
            // Shortcut labels follow the dictionary's enumeration order: the first key is labelled
            // 1, the second 2, and so on.
            int i = 1;
            foreach (KeyValuePair<SearchEnums, object> keyvalue in dic)
            {
                SearchTypeTemplate stp = new SearchTypeTemplate();
                stp.SearchEnum = keyvalue.Key;
                stp.ShortCut = string.Format("快捷键({0})", i);
                // Only four enum values get a name. Any other key still gets a template and a
                // label, but its Name stays null.
                if (keyvalue.Key == SearchEnums.Ptype) {
                    stp.Name = "商品";
                }else if(keyvalue.Key == SearchEnums.SnnoPtype){
                    stp.Name = "序列号商品";
                } else if (keyvalue.Key == SearchEnums.Promo)
                {
                    stp.Name = "套餐";
                } else if (keyvalue.Key == SearchEnums.VipMember)
                {
                    stp.Name = "会员";
                }
                i++;
                StTemplateList.Add(stp);
            }
        }

        /// <summary>
        /// 注册命令
        /// </summary>
        private void RegisterCommand()
        {
        }

        /// <summary>
        /// 根据快捷键选择
        /// </summary>
        /// <param name="type"></param>
        public void ChooseItem(string type)
        {
            // With no templates, nothing happens.
            if (StTemplateList != null && StTemplateList.Any())
            {
                // Matching uses the enum's integer value as text, not the number in the shortcut
                // label. A key with value 5 listed first shows as 快捷键(1) but is chosen by "5".
                SearchTypeTemplate selectedItem = StTemplateList.Where(x => ((int)x.SearchEnum).ToString() == type).FirstOrDefault();
                // Unmatched input is ignored and the popup stays open.
                if (selectedItem == null) return;
                callBack(selectedItem.SearchEnum);
                // Closes the most recently opened popup after the callback returns.
                PopWindowHelperNew.CloseLastWindow();
            }
        }
        
        #region 公共属性区

        /// <summary>
        /// 当前窗口选择的模版
        /// </summary>
        public SearchTypeTemplate SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// 搜索模版集合
        /// </summary>
        public IList<SearchTypeTemplate> StTemplateList
        {
            get
            {
                return stTemplateList;
            }
            set
            {
                stTemplateList = value;
                RaisePropertyChanged("StTemplateList");
            }
        }

        public string ErrorInfo
        {
            get
            {
                return errorInfo;
            }
            set
            {
                errorInfo = value;
                RaisePropertyChanged("ErrorInfo");
            }
        }

        public string FeeMoney
        {
            get
            {
                return feeMoney;
            }
            set
            {
                feeMoney = value;
                RaisePropertyChanged("FeeMoney");
            }
        }

        /// <summary>
        /// 保存服务费
        /// </summary>
        public RelayCommand SaveFeeCommand { get; private set; }

        public RelayCommand EnterCommand { get; private set; }

        #endregion 公共属性区

        #region 私有属性区

        private SearchTypeTemplate selectedItem;
        private IList<SearchTypeTemplate> stTemplateList;
        private string errorInfo;
        private string feeMoney;
        #endregion 私有属性区
    }

    /// <summary>
    /// 搜索模板
    /// </summary>
    public class SearchTypeTemplate
    {
        /// <summary>
        /// 搜索名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 按钮快捷键
        /// </summary>
        public string ShortCut { get; set; }

        /// <summary>
        /// 搜索类型描述
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 搜索类型枚举
        /// </summary>
        public SearchEnums SearchEnum { get; set; }
    }
}
