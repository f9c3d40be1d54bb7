/*
 * Drives a stock lookup screen: the user picks a store from StoreList, enters an item name and an
 * optional attribute name, and the search command loads matching stock rows into GoodsStockList.
 * The constructor loads the store list while online, then wires the commands, then captures the
 * current company and user IDs. QueryStoreStock checks connectivity and input, reloads the store
 * list if it is missing, and queries with the selected store ID. When the all-stores entry is
 * chosen, it keeps only rows from stores in StoreList. Failures and empty results show a tip and,
 * when NameFocusCommand has been supplied, return focus to the name field.
 */
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Domain;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 库存查询
    /// </summary>
    public class StoreStockViewModel : ViewModelBase
    {
        public PtypeConfigModel pcmodel { get; set; }
        private List<StoreEntity> storeList;
        /// <summary>
        /// Null until an online load succeeds; QueryStoreStock treats null as not yet loaded and
        /// tries to load it again.
        /// </summary>
        public List<StoreEntity> StoreList
        {
            get
            {
                return this.storeList;
            }
            set
            {
                this.storeList = value;
                base.RaisePropertyChanged("StoreList");
            }
        }
        private string ptypeName;
        public string PtypeName
        {
            get { return this.ptypeName; }
            set
            {
                this.ptypeName = value;
                base.RaisePropertyChanged("PtypeName");
            }
        }
        private string propName;
        public string PropName
        {
            get { return this.propName; }
            set
            {
                this.propName = value;
                base.RaisePropertyChanged("PropName");
            }
        }
        private StoreEntity storeSelect;
        /// <summary>
        /// QueryStoreStock reads the backing field storeSelect directly, and a null selection falls
        /// back to store ID "0".
        /// </summary>
        public StoreEntity StoreSelect
        {
            get { return this.storeSelect; }
            set
            {
                storeSelect = value;
                base.RaisePropertyChanged("StoreSelect");
            }
        }
        public RelayCommand SoftKeyboardInputCommand
        {
            get;
            private set;
        }
        public RelayCommand<object> SearchStoreStockCommand
        {
            get;
            private set;
        }
        public RelayCommand<object> EnterSelectBillCommand
        {
            get;
            private set;
        }
        public RelayCommand<object> CloseCommand
        {
            get;
            private set;
        }
        public RelayCommand<KeyEventArgs> ShortcutKeyCommand { get; set; }

        private bool flag = true;
        /// <summary>
        /// Both IDs stay empty when there is no current user at the time InitUserInfo runs.
        /// </summary>
        private string companyId = string.Empty;
        private string creatorId = string.Empty;

        /// <summary>
        /// GetStoreList runs before InitUserInfo, so companyId and creatorId are still empty while
        /// the store list loads.
        /// </summary>
        public StoreStockViewModel()
        {
            pcmodel = new PtypeConfigModel();
            this.GetStoreList();
            RegisterMVVMCommand();
            InitUserInfo();
        }

        private void InitUserInfo()
        {
            // A missing current user leaves companyId and creatorId empty instead of failing
            // construction.
            CurAuthUser curUser = CurrentAuthHelper.CurrentUser;
            if (curUser != null)
            {
                this.companyId = curUser.CompanyID;
                this.creatorId = curUser.UserID;
            }
        }
        /// <summary>
        /// These focus commands are not assigned in this class, so every use checks for null before
        /// executing.
        /// </summary>
        public RelayCommand<object> NameFocusCommand { get; set; }
        public RelayCommand<object> PosFocusCommand { get; set; }
        public RelayCommand<object> PropFocusCommand { get; set; }
        private void GetStoreList()
        {
            // When offline, StoreList and StoreSelect stay null; the query loads them again
            // before it runs.
            bool isConnected = ClientUtils.ServerConnected();
            if (isConnected)
            {
                // Add is called on the result directly, so the lookup must return a list and not
                // null.
                List<StoreEntity> entities = new SelectStoreBiz().GetUsetStoreList();
                // The pseudo-store with ID "0" stands for all stores; the query treats "0" as no
                // single-store filter.
                StoreEntity store = new StoreEntity() { ID = "0", StoreName = "全部", StoreCode = "" };
                // The pseudo-store is appended after the real stores, so it sits last in StoreList
                // even though it is the default selection.
                entities.Add(store);
                this.StoreList = entities;
                // Defaults the selection to all stores.
                StoreSelect = store;
            }
            else
            {
                TipMessageManager.ShowMessage(("当前离线，无法查询库存"));
            }
        }

        private void RegisterMVVMCommand()
        {
            // The keyboard starts only when the current company's TouchMode setting equals "1";
            // any exception, including a missing current user or a null ConfigValue, is logged and
            // swallowed.
            this.SoftKeyboardInputCommand = new RelayCommand(() =>
            {
                try
                {
                    SysConfigEntity mode = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
                    if (mode != null && mode.ConfigValue.Equals("1"))
                    {
                        SoftKeyboard.Instance.Start();
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("调用软件盘失败", ex);
                }
            });

            // Leaves the screen by sending a BackOrderQueryMain message with no sender, then
            // closes the loading tip; the view model's fields keep their values.
            this.CloseCommand = new RelayCommand<object>((arg) =>
            {
                Welrera.Retail.Common.Message.MessagerManager.SendMessage(
                new Welrera.Retail.Common.Message.MainMessage
                {
                    Type = Welrera.Retail.Common.Message.MessageType.BackOrderQueryMain,
                    Sender = null
                });
                TipMessageManager.CloseLoading(false);
            });
            // The command argument is ignored, because the query reads only the bound properties.
            this.SearchStoreStockCommand = new RelayCommand<object>((args) =>
            {
                this.QueryStoreStock();
            });
            this.EnterSelectBillCommand = new RelayCommand<Object>((args) =>
            {
            });
        }

        /// <summary>
        /// Needs InitUserInfo to have run, because the permission check uses companyId and
        /// creatorId.
        /// </summary>
        private void SelectBill()
        {
            //校验是否有新增权限
            if (!PermissionHelper.IsHasPermission(creatorId, companyId, (int)PermissionsType.ClientGoodsTransBillAdd))
            {
                TipMessageManager.ShowMessage("您没有新增调拨单的权限！");
                return;
            }
            PluginWindowHelper.Show("AllotOrderPlanNew", "调拨计划单", MessageType.NewAllotOrderPlan);

        }
        private void QueryStoreStock()
        {
            //校验是否在线
            bool isConnected = ClientUtils.ServerConnected();
            // Connectivity is checked on each query, not only at construction, so a lost
            // connection stops the query before any service call.
            if (!isConnected)
            {
                TipMessageManager.ShowMessage(("当前离线，无法查询库存"));
                if (this.NameFocusCommand != null)
                {
                    this.NameFocusCommand.Execute(null);
                }
                return;
            }
            // An empty item name blocks the query, while the attribute name may be blank.
            if (this.PtypeName == null || (this.PtypeName.Equals("")))
            {
                TipMessageManager.ShowMessage(("请输入查询条件"));
                if (this.NameFocusCommand != null)
                {
                    this.NameFocusCommand.Execute(null);
                }
                return;
            }
            if (this.StoreList == null)
            {
                // Reached only after the connection check passed, so this normally fills StoreList
                // and selects the all-stores entry for a screen that opened offline.
                this.GetStoreList();
                if (this.StoreList == null)
                {
                    return;
                }
            }
            QueryGoodsStockOneGroup query = new QueryGoodsStockOneGroup();
            // The default "0" also covers a null selection, which then queries all stores.
            string storeId = "0";
            if (storeSelect != null)
            {
                storeId = storeSelect.ID;
            }
            // Both names are trimmed here, so a name of only spaces passes the empty check above
            // but reaches the query as an empty string.
            string ptypename = this.ptypeName != null ? this.ptypeName.Trim() : string.Empty;
            string pname = this.propName != null ? this.propName.Trim() : string.Empty;
            // UserID must parse as an unsigned 64-bit number, or Convert throws here.
            IList<GoodsStock> _sourceStockList = query.GetGoodsStock(ptypename, pname, Convert.ToUInt64(CurrentAuthHelper.CurrentUser.UserID), storeId);
            // A null result shows the no-match message, while an empty list is handled further
            // down.
            if (_sourceStockList == null)
            {
                TipMessageManager.ShowMessage(("没有查到符合条件的商品库存。"));
                if (this.NameFocusCommand != null)
                {
                    this.NameFocusCommand.Execute(null);
                }
                return;
            }
            // For all stores, results are narrowed to stores in StoreList, which excludes the "0"
            // pseudo-store, so stock from stores outside the user's list is dropped.
            if (storeId == "0")
            {
                // Example: StoreList holds stores 11, 12 and 0, so storeIds becomes [11, 12] and a
                // row with storeid 13 is dropped; storeid is compared by its ToString text, so IDs
                // must match as strings.
                List<string> storeIds = StoreList.Where(x => x.ID != "0").Select(x => x.ID).ToList();
                GoodsStockList = _sourceStockList.Where(x => storeIds.Contains(x.storeid.ToString())).ToList();
            }
            else
            {
                // A single-store query keeps the service result unfiltered.
                GoodsStockList = _sourceStockList;
            }
            // The empty-result check uses the unfiltered list, so a result emptied only by the
            // store filter shows no message.
            if (_sourceStockList != null && _sourceStockList.Count == 0)
            {
                // GoodsStockList has already been set to the empty list before this message, so
                // bound views show no rows.
                TipMessageManager.ShowMessage(("该商品没有库存"));
                if (this.NameFocusCommand != null)
                {
                    this.NameFocusCommand.Execute(null);
                }
                return;
            }
        }
        private IList<GoodsStock> goodsStockList;
        /// <summary>
        /// Null until the first query that returns a list; offline, empty-name and null-result
        /// queries return early and leave the previous rows in place.
        /// </summary>
        public IList<GoodsStock> GoodsStockList
        {
            get
            {
                return this.goodsStockList;
            }
            set
            {
                goodsStockList = value;
                this.RaisePropertyChanged("GoodsStockList");
            }
        }

    }
}
