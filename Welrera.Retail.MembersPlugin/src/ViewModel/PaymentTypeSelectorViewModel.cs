/*
 * Lets the cashier pick a payment method from a list, by selection, by search or by a Control
 * number shortcut. Construction loads all payment methods, selects the first and binds the first
 * ten to Control+1 through Control+9 and Control+0, writing the digit into each item's StrKeyName.
 * Searching reloads the list with the filter text and rebuilds the same bindings. A shortcut,
 * Enter or close each hands the caller one result through the callback, the chosen item or null,
 * and then closes the window.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.MembersPlugin.ViewModel
{
    public class PaymentTypeSelectorViewModel : SelectorBaseViewModel
    {
        #region 支付方式-在线支付

        private static string companyId;
        #region 成员属性

        /// <summary>
        /// Maps shortcut names such as Control+1 to the payment item they pick; it holds at most
        /// ten entries.
        /// </summary>
        private Dictionary<string, PaymentShowEntity> dic = new Dictionary<string, PaymentShowEntity>();

        private string atypeFilter;

        private PaymentShowEntity selectItem;

        private IList<PaymentShowEntity> atypeList;


        private int countTotal;

        #endregion

        /// <summary>
        /// Receives the chosen payment, or null when the window is closed without a choice.
        /// </summary>
        private Action<PaymentShowEntity> callback;

        public Action BackAction;

        #region 构造函数

        public PaymentTypeSelectorViewModel(Action<PaymentShowEntity> callback)
        {
            this.callback = callback;

            RegisterMVVMCommand();
            InitAtype();
        }


        /// <summary>
        /// 初始化支付方式。
        /// </summary>
        private void InitAtype()
        {
            CurAuthUser _user = CurrentAuthHelper.CurrentUser;
            if (_user != null)
            {
                companyId = _user.CompanyID;
            }

            PTypeBiz ptyBiz = new PTypeBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken, null);
            // An empty filter asks for all payment methods; a null result leaves the count,
            // selection and shortcuts unset.
            this.AtypeList = ptyBiz.GetPayments(string.Empty);
            if (this.AtypeList == null)
            {
                return;
            }

            CountTotal = this.AtypeList.Count();
            if (CountTotal > 0)
            {
                SelectItem = this.AtypeList[0];
            }

            // Items are numbered from 1; the tenth gets key Control+0 and label 0, and the loop
            // stops after it, so items past the tenth get no shortcut.
            int i = 1;
            foreach (PaymentShowEntity item in this.AtypeList)
            {
                string dicKey = "Control+" + i.ToString();
                string strKey = i.ToString();
                if (i == 10)
                {
                    dicKey = "Control+0";
                    strKey = "0";
                }
                item.StrKeyName = strKey;
                dic.Add(dicKey, item);

                i++;
                if (i > 10)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// 加入支付方式。
        /// </summary>
        /// <param name="key">按键键值，如：'D1','D2'或者Control+1,Control+2</param>
        public void AddPayment(string key)
        {
            // Key names are turned into dictionary keys by replacing NumPad and every capital D
            // with a plus sign, so ControlNumPad3 and ControlD3 both become Control+3; names that
            // match no bound shortcut are ignored.
            if (key.Contains("NumPad"))
            {
                key = key.Replace("NumPad", "+");
            }


            key = key.Replace("D", "+");
            if (!dic.ContainsKey(key))
            {
                return;
            }

            PaymentShowEntity entity = dic[key];
            if (entity == null)
            {
                return;
            }

            callback(entity);
            DoClose();
        }
        #endregion

        #region MVVM侦测到的属性

        public RelayCommand<object> EnterSelectAtypeCommand { get; set; }

        public RelayCommand<object> SearchAtypeCommand { get; set; }

        public string AtypeFilter
        {
            get
            {
                return atypeFilter;
            }
            set
            {
                atypeFilter = value;
                RaisePropertyChanged("AtypeFilter");
            }
        }

        public PaymentShowEntity SelectItem
        {
            get
            {
                return this.selectItem;
            }
            set
            {
                selectItem = value;
                RaisePropertyChanged("SelectItem");
            }
        }

        public IList<PaymentShowEntity> AtypeList
        {
            get
            {
                return atypeList;
            }
            set
            {
                atypeList = value;
                RaisePropertyChanged("AtypeList");
            }
        }

        public int CountTotal
        {
            get { return countTotal; }
            set
            {
                countTotal = value;
                RaisePropertyChanged("CountTotal");
            }
        }

        #endregion
        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void DoThisClose()
        {
            // Passing null tells the caller that nothing was chosen.
            callback(null);
            DoClose();
        }

        private void RegisterMVVMCommand()
        {
            CloseCommand = new RelayCommand<object>((args) =>
            {
                DoThisClose();
            });

            EnterSelectAtypeCommand = new RelayCommand<object>((args) =>
            {
                // Enter does nothing until an item is selected.
                if (SelectItem != null)
                {
                    callback(SelectItem);
                    DoClose();
                }
            });

            SearchAtypeCommand = new RelayCommand<object>((args) =>
            {
                PTypeBiz ptyBiz = new PTypeBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken, null);
                // A null filter is turned into an empty string before the search.
                if (this.AtypeFilter == null)
                    this.AtypeFilter = "";
                this.AtypeList = ptyBiz.GetPayments(AtypeFilter);
                // If the search returns no list, AtypeList becomes null but the old shortcuts stay
                // bound, since this return comes before the dictionary is cleared.
                if (this.AtypeList == null)
                {
                    return;
                }
                CountTotal = this.AtypeList.Count();
                if (CountTotal > 0)
                {
                    SelectItem = this.AtypeList[0];
                }

                // Cleared before rebinding because Add throws on a key left from the previous
                // list.
                dic.Clear();

                int i = 1;
                foreach (PaymentShowEntity item in this.AtypeList)
                {
                    string dicKey = "Control+" + i.ToString();
                    string strKey = i.ToString();
                    if (i == 10)
                    {
                        dicKey = "Control+0";
                        strKey = "0";
                    }
                    item.StrKeyName = strKey;
                    dic.Add(dicKey, item);

                    i++;
                    if (i > 10)
                    {
                        break;
                    }
                }
            });
        }
        #endregion

    }
}
