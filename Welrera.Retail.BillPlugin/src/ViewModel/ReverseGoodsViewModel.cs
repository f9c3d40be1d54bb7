/*
 * Backs a pop-up dialog that reroutes one e-shop delivery record in one of two ways: it asks the
 * server to change the record's send type, or it reassigns the record to another store picked from
 * a list. The constructor keeps the delivery and a completion callback. It then loads the store
 * list (every company store for an admin, a limited list otherwise), which preselects the first
 * store, and starts in send-type mode. DoSave, bound through SaveCommand, checks connectivity and
 * sends one request through the shared FreightBiz. Failures are written to ErrorInfo; only on
 * success does it call back with true and close the top window.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class ReverseGoodsViewModel:ViewModelBase
    {
        public RelayCommand<object> SaveCommand { get; private set; }
        public RelayCommand<object> SelectCommand { get; private set; }
       
        /// <summary>
        /// Called with true only after a successful save; CancleCommand closes the window without
        /// calling it.
        /// </summary>
        public Action<bool> callback { get; set; }
        public RelayCommand CancleCommand { get; private set; }

        /// <summary>
        /// One FreightBiz instance serves both request kinds in DoSave.
        /// </summary>
        private FreightBiz fBiz = new FreightBiz();

        public EshopDeliverEntity SelectedItem { get; set; }

        /// <summary>
        /// Picks the DoSave branch: true sends the send-type change for the delivery, false moves
        /// it to StoreSelect. The constructor sets it to true.
        /// </summary>
        private bool isReverse;
        public bool IsReverse
        {
            get
            {
                return isReverse;
            }
            set
            {
                isReverse = value;
                RaisePropertyChanged("IsReverse");
            }
        }
        /// <summary>
        /// Target store for the transfer branch; it is ignored while IsReverse is true.
        /// </summary>
        StoreEntity storeSelect;
        public StoreEntity StoreSelect
        {
            get
            {
                return storeSelect;
            }
            set
            {
                storeSelect = value;
                RaisePropertyChanged("StoreSelect");
            }
        }
        private List<StoreEntity> storeList;
        public List<StoreEntity> StoreList
        {
            get
            {
                return storeList;
            }
            set
            {
                storeList = value;
                // Preselects the first store so the picker starts with a value; an empty list
                // leaves StoreSelect as it was.
                if (this.StoreList.Count >= 1)
                    this.StoreSelect = this.StoreList.ElementAt(0);
                RaisePropertyChanged("StoreList");
            }
        }

        private string errorInfo;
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

        /// <summary>
        /// 初始化门店数据列表
        /// </summary>
        private void initStoreList()
        {
            //当前用户是总部管理员，则可以搜索所有门店
            if (PermissionHelper.IsAdmin(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID))
                StoreList = new StoreDal().GetStores(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID);
            else
                StoreList = new StoreDal().GetStoresLimit(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID);

        }

        /// <summary>
        /// The store query runs synchronously here, so building the view model already calls
        /// StoreDal.
        /// </summary>
        public ReverseGoodsViewModel(Action<bool> action,EshopDeliverEntity item)
        {
            this.callback = action;
            this.SelectedItem = item;
            this.initStoreList();
            this.IsReverse = true;
            RegisterCommand();
        }

        #region RegisterCommand
        private void RegisterCommand()
        {
            this.SaveCommand = new RelayCommand<object>(e =>
            {
                DoSave();
            });

            this.CancleCommand = new RelayCommand(() =>
            {
                // Closes the most recent pop-up and skips callback.
                PopWindowHelperNew.CloseLastWindow();
            });
        }

        private void DoSave()
        {
            // Clears the previous failure text so a retry starts blank.
            this.ErrorInfo = "";
            // Both branches need the server, so nothing is attempted offline; the user gets a tip
            // message, not ErrorInfo.
            if (!ClientUtils.ServerConnected())
            {
                TipMessageManager.ShowMessage("当前网络离线，无法进行此操作！");
                return;
            }
            if (this.isReverse)
            {
                EShopDeliverModifySendTypeRequest req = new EShopDeliverModifySendTypeRequest();
                // The voucher code is converted to an unsigned 64-bit number; Convert.ToUInt64
                // throws if the value is not a valid non-negative number in range.
                req.Vchcode = Convert.ToUInt64(this.SelectedItem.Vchcode);
                var respon = fBiz.EshopDeliverModifySendType(req);
                // Failure comes in two layers: IsError means the call itself failed
                // (ErrorMessage), while Response.IsSuccess false means the server answered but
                // rejected it (ErrMsg). Either case keeps the dialog open with a prefixed reason
                // in ErrorInfo.
                if (respon.IsError)
                {
                    ErrorInfo = "转回总部失败：" + respon.ErrorMessage;
                    return;
                }
                else
                {
                    if (!respon.Response.IsSuccess)
                    {
                        ErrorInfo = "转回总部失败：" + respon.Response.ErrMsg;
                        return;
                    }
                }
            }
            else
            {
                // Validation problems go to tip messages, not ErrorInfo, and stop before any
                // request is sent.
                if (this.StoreSelect == null)
                {
                    TipMessageManager.ShowMessage("请选择门店");
                    return;
                }
                // The ID is turned into text to match CurrentUser.StoreID, so picking store 12
                // while logged into store "12" is refused.
                if (this.StoreSelect.ID.ToString() == CurrentAuthHelper.CurrentUser.StoreID)
                {
                    TipMessageManager.ShowMessage("不能转到本门店，请选择其他门店!");
                    return;
                }
                EShopDeliverModifyStoreRequest req = new EShopDeliverModifyStoreRequest();
                req.Vchcode = Convert.ToUInt64(this.SelectedItem.Vchcode);
                // StoreCode is filled from the store's ID field.
                req.StoreCode = StoreSelect.ID;
                var respon = fBiz.EshopDeliverModifyStore(req);
                if (respon.IsError)
                {
                    ErrorInfo = "转到其他门店失败：" + respon.ErrorMessage;
                    return;
                }
                else
                {
                    if (!respon.Response.IsSuccess)
                    {
                        ErrorInfo = "转到其他门店失败：" + respon.Response.ErrMsg;
                        return;
                    }
                }
            }
            // Reached only when the chosen request succeeded; the callback fires before the window
            // closes.
            if (this.callback != null)
            {
                callback(true);
            }
            PopWindowHelperNew.CloseLastWindow();
        }
        #endregion
    }
}
