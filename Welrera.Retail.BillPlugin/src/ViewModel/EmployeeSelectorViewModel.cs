/*
 * Lets the user pick an employee from the current store's list and returns the choice through the
 * callback given at construction. The constructor and the search command load the list for
 * EtypeFilter, select the first row, and number up to ten rows for Control+digit shortcuts.
 * AddEmployee maps a key name onto that shortcut table. A shortcut, Enter or close each call the
 * callback, with the employee or with null on close, and then close the dialog. companyId is
 * static, so all instances share one value.
 */
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class EmployeeSelectorViewModel : SelectorBaseViewModel
    {
        /// <summary>
        /// Set by the constructor from the current user and reused by the search command. With no
        /// current user, it keeps the value an earlier instance stored.
        /// </summary>
        private static string companyId;
        /// <summary>
        /// Receives the chosen employee, or null when the dialog is closed.
        /// </summary>
        private Action<EmployeeEntity> callback;
        public Action BackAction;
        /// <summary>
        /// 软键盘输入
        /// </summary>
        public RelayCommand SoftKeyboardInputCommand { get; private set; }

        /// <summary>
        /// 改变选中行
        /// </summary>
        public RelayCommand<object> ClickCommand { get; private set; }
        /// <summary>
        /// 搜索
        /// </summary>
        public RelayCommand<object> SeearchEtypeCommand { get; private set; }
        /// <summary>
        /// 回车确认
        /// </summary>
        public RelayCommand<object> EnterSelectEtypeCommand { get; private set; }

        private IList<EmployeeEntity> etypeList;
        /// <summary>
        /// 促销员列表
        /// </summary>
        public IList<EmployeeEntity> EtypeList
        {
            get
            {
                return etypeList;
            }
            set
            {
                etypeList = value;
                RaisePropertyChanged("EtypeList");
            }
        }

        private EmployeeEntity selectItem;
        /// <summary>
        /// 选择的促销员
        /// </summary>
        public EmployeeEntity SelectItem
        {
            get
            {
                return selectItem;
            }
            set
            {
                selectItem = value;
                RaisePropertyChanged("SelectItem");
            }
        }

        private int etypeCount;
        /// <summary>
        /// 促销员数量
        /// </summary>
        public int EtypeCount
        {
            get
            {
                return etypeCount;
            }
            set
            {
                etypeCount = value;
                RaisePropertyChanged("EtypeCount");
            }
        }
        /// <summary>
        /// Maps "Control+1" through "Control+9" and "Control+0" to the first ten rows.
        /// </summary>
        private Dictionary<string, EmployeeEntity> dicShortcut = new Dictionary<string, EmployeeEntity>();

        private string etypeFilter;
        /// <summary>
        /// 过滤条件
        /// </summary>
        public string EtypeFilter
        {
            get
            {
                return etypeFilter;
            }

            set
            {
                etypeFilter = value;
                RaisePropertyChanged("EtypeFilter");
            }
        }

        public EmployeeSelectorViewModel(string etypestr, Action<EmployeeEntity> callback)
        {
            this.callback = callback;
            RegisterMVVMCommand();

            EtypeFilter = etypestr;
            //获取用户公司标识
            CurAuthUser authManager = CurrentAuthHelper.CurrentUser;
            if (authManager != null)
            {
                companyId = authManager.CompanyID;
            }
            PtypeBiz ptypeBiz = new PtypeBiz(companyId);
            string storeId = CurrentAuthHelper.CurrentUser.StoreID;
            // Same load as SeearchEtypeCommand, run once at construction.
            EtypeList = ptypeBiz.GetETypeModels(EtypeFilter, storeId);
            // When the lookup returns null the shortcut table stays empty, and AddEmployee then
            // ignores every key.
            if (EtypeList == null)
            {
                return;
            }
            EtypeCount = EtypeList.Count;
            if (EtypeCount > 0)
            {
                SelectItem = EtypeList[0];
            }
            InitShortcut();

        }

        /// <summary>
        /// 初始化快捷键
        /// </summary>
        public void InitShortcut()
        {
            // Example with 12 employees: rows 1–9 get "1"–"9", row 10 gets "0" under Control+0,
            // and the loop stops. Rows 11 and 12 keep whatever ShortcutName they had.
            int index = 1;
            // Rebuilt on every load, so keys from a previous list are dropped.
            dicShortcut = new Dictionary<string, EmployeeEntity>();
            foreach (var item in EtypeList)
            {
                string key = "Control+" + index.ToString();
                string value = index.ToString();

                if (index == 10)
                {
                    key = "Control+0";
                    value = "0";
                }
                item.ShortcutName = value;
                dicShortcut.Add(key, item);
                index++;
                if (index > 10)
                {
                    break;
                }
            }

        }

        /// <summary>
        /// 添加勾选的员工
        /// </summary>
        /// <param name="key"></param>
        public void AddEmployee(string key)
        {
            // Key names are rewritten to match the table. Both ControlD3 and ControlNumPad3 become
            // Control+3, and any other form finds no entry and is ignored. The replace changes
            // every capital D in the name.
            if (key.Contains("NumPad"))
            {
                key = key.Replace("NumPad", "+");
            }
            key = key.Replace("D", "+");
            if (!dicShortcut.ContainsKey(key))
            {
                return;
            }
            // A hit selects the row, reports it and closes at once.
            this.SelectItem = dicShortcut[key];

            callback(this.SelectItem);
            DoClose();
        }

        /// <summary>
        /// 
        /// <remarks>
        /// 注册命令
        /// </remarks>
        /// </summary>
        private void RegisterMVVMCommand()
        {
            //软键盘输入
            SoftKeyboardInputCommand = new RelayCommand(() =>
            {
                try
                {
                    // The soft keyboard starts only when the company's TouchMode value is "1". Any
                    // failure, including a missing user, is logged and otherwise ignored.
                    SysConfigEntity config = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
                    if (config != null && config.ConfigValue.Equals("1"))
                    {
                        SoftKeyboard.Instance.Start();
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("调用软件盘失败", ex);
                }
            });

            //关闭窗口
            this.CloseCommand = new RelayCommand<object>(args =>
            {
                // Closing reports null, so the caller can tell a cancel from a choice.
                callback(null);
                DoClose();
            });
            //查询
            SeearchEtypeCommand = new RelayCommand<object>(arg =>
            {
                PtypeBiz ptypeBiz = new PtypeBiz(companyId);
                string storeId = CurrentAuthHelper.CurrentUser.StoreID;
                EtypeList = ptypeBiz.GetETypeModels(EtypeFilter, storeId);
                if (EtypeList == null)
                {
                    return;
                }
                EtypeCount = EtypeList.Count;
                if (EtypeCount > 0)
                {
                    SelectItem = EtypeList[0];
                }
                InitShortcut();
            });
            //回车
            EnterSelectEtypeCommand = new RelayCommand<object>(arg =>
            {
                // Enter does nothing while no row is selected.
                if (selectItem == null)
                {
                    return;
                }
                callback(SelectItem);
                DoClose();

            });
        }
    }
}
