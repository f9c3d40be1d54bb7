/*
 * Backs a payment-method picker. It loads the payment methods for the current user's company,
 * preselects the first, and maps the first ten to Control-digit shortcuts. The user picks by
 * shortcut, by Enter on the selected row, or after a filtered search that rebuilds both the list
 * and the shortcut map. Each pick passes the chosen entity to the caller's callback and closes the
 * picker. Closing without a pick passes null.
 */
using System.Collections.Generic;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 支付方式选择器的ViewModel
    /// </summary>
    public class PaymentTypeSelectorViewModel : SelectorBaseViewModel
    {
        /// <summary>
        /// 当前用户的公司Id
        /// </summary>
        private static string companyId;

        public Action BackAction;
    
            /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="callback"></param>
        public PaymentTypeSelectorViewModel(Action<PaymentShowEntity> callback)
        {
            // The dictionary must exist before InitAtype fills it.
            dic = new Dictionary<string, PaymentShowEntity>();
            this.callback = callback;
            RegisterMVVMCommand();
            InitAtype();
        }
        private void InitAtype()
        {
            var curUser = CurrentAuthHelper.CurrentUser;//判断用户是否登录
            // companyId is static, so with no logged-in user the value left by an earlier
            // instance, or null, is used.
            if (curUser != null)
            {
                companyId = curUser.CompanyID;
            }
            PtypeBiz target = new PtypeBiz(companyId);
            AtypeList = target.GetPayments("");
            // A null list leaves the shortcut map empty and the count unchanged.
            if (AtypeList == null) return;
            CountTotal = AtypeList.Count();
            if (CountTotal > 0)
            {
                SelectItem = AtypeList[0];
            }
            // Positions 1 to 9 map to Control+1 through Control+9 and the tenth to Control+0, and
            // StrKeyName gets the digit shown on the button. With 12 methods, the last two get no
            // shortcut and their StrKeyName is not set.
            int index = 1;
            foreach (PaymentShowEntity p in AtypeList)
            {
                string key = "Control+" + index;
                string strKey = index+"";
                if (index == 10)
                {
                    key = "Control+0";
                    strKey = "0";
                }
                p.StrKeyName = strKey;
                dic.Add(key, p);
                index++;
                // Stops after the tenth entry, so keys never repeat and Add never meets a
                // duplicate.
                if (index > 10)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// 根据键盘的快捷键获取对应的支付方式
        /// </summary>
        /// <param name="key"></param>
        public void AddPayment(string key)
        {
            // Normalises key names to the dictionary format. "ControlNumPad3" and "ControlD3" both
            // become "Control+3". Every uppercase D in the string is replaced.
            if (key.Contains("NumPad"))
            {
                key = key.Replace("NumPad", "+");
            }
            key = key.Replace("D", "+");
            //这些快捷键的加载直接根据界面上按钮显示的文本的前个数字加载
            if (!dic.ContainsKey(key))
            {
                // A key with no mapped method is ignored and the picker stays open.
                return;
            }
            PaymentShowEntity pay = dic[key];
            if (pay == null)
            {
                return;
            }
            //把选中的支付方式传入回调
            callback(pay);
            DoClose();
        }
        #region 公共属性
        /// <summary>
        /// 回车命令
        /// </summary>
        public RelayCommand<object> EnterSelectAtypeCommand { get; set; }
        /// <summary>
        /// 搜索命令
        /// </summary>
        public RelayCommand<object> SearchAtypeCommand { get; set; }
        /// <summary>
        /// 支付方式搜索
        /// </summary>
        public string AtypeFilter
        {
            get { return atypeFilter; }
            set { atypeFilter = value; RaisePropertyChanged("AtypeFilter"); }
        }
        /// <summary>
        /// 当前选中的项
        /// </summary>
        public PaymentShowEntity SelectItem
        {
            get { return selectItem; }
            set { selectItem = value; RaisePropertyChanged("SelectItem"); }
        }
        /// <summary>
        /// 支付方式列表
        /// </summary>
        public IList<PaymentShowEntity> AtypeList
        {
            get { return atypeList; }
            set { atypeList = value; RaisePropertyChanged("AtypeList"); }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public int CountTotal
        {
            get { return countTotal; }
            set { countTotal = value; RaisePropertyChanged("CountTotal"); }
        }

        #endregion

        #region 私有字段
        /// <summary>
        /// 存储支付方式的Dictionary
        /// </summary>
        private Dictionary<string, PaymentShowEntity> dic;
        /// <summary>
        /// 支付方式字符串
        /// </summary>
        private string atypeFilter;
        private PaymentShowEntity selectItem;
        private IList<PaymentShowEntity> atypeList;
        private int countTotal;

        private Action<PaymentShowEntity> callback;
        #endregion

        #region 

        /// <summary>
        /// 执行关闭命令
        /// </summary>
        public void DoThisClose()
        {
            // Null tells the caller that no method was chosen.
            callback(null);
            DoClose();
        }
        #endregion

        /// <summary>
        /// 注册命令
        /// </summary>
        private void RegisterMVVMCommand()
        {
            // Replaces the base close command so that closing also reports null to the callback.
            this.CloseCommand = new RelayCommand<object>((args) =>
            {
                DoThisClose();
            });
            EnterSelectAtypeCommand = new RelayCommand<object>((args) =>
            {
                if (SelectItem == null) return;//如果当前没有选中，则回车无效
                callback(SelectItem);
                DoClose();
            });
            SearchAtypeCommand = new RelayCommand<object>((args) =>
            {
                PtypeBiz target = new PtypeBiz(companyId);
                AtypeList = target.GetPayments(AtypeFilter);
                // A null result returns before dic is cleared, so the earlier shortcut map remains
                // while the list is null.
                if (AtypeList == null) return;
                CountTotal = AtypeList.Count();
                if (CountTotal > 0)
                {
                    SelectItem = AtypeList[0];
                }
                // Shortcuts are renumbered from the search results in the same way as at load.
                dic.Clear();
                int index = 1;
                foreach (PaymentShowEntity p in AtypeList)
                {
                    string key = "Control+" + index;
                    string strKey = index + "";
                    if (index == 10)
                    {
                        key = "Control+0";
                        strKey = "0";
                    }
                    p.StrKeyName = strKey;
                    dic.Add(key, p);
                    index++;
                    if (index > 10)
                    {
                        break;
                    }
                }
            });
        }
     
    }
}
