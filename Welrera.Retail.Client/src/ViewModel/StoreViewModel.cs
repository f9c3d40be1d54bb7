/*
 * View model for choosing the store and POS terminal this client is set up for. On construction it
 * loads the stores, narrowing them to the one StoreIDBiz reports when that ID is non-zero, then
 * loads the selected store's terminals. A list with exactly one entry selects that entry
 * automatically. Saving checks both choices with QueryPosStatus, updates the SysInit row, copies
 * store and POS fields onto the current user, and replaces the main window with the data
 * initialisation window. Cancel closes this window and shows App.log again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Client.Model;

using Welrera.Retail.Common.Business;
using System.Windows;
using Welrera.Retail.Common;
using Welrera.Retail.Services.Core.Impl.Query;

namespace Welrera.Retail.Client.ViewModel
{
    public class StoreViewModel : ViewModelBase
    {
        public RelayCommand<object> SaveCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> SelectCommand
        {
            get;
            private set;
        }

        #region 初始化数据完成的回调

        public Action<bool> callback
        {
            get;
            set;
        }
        #endregion

        public RelayCommand CancleCommand { get; private set; }

        private StoreEntity storeSelect;
        public StoreEntity StoreSelect
        {
            get { return storeSelect; }
            set
            {
                storeSelect = value;
                RaisePropertyChanged("StoreSelect");
            }
        }

        private List<StoreEntity> storeList;

        public List<StoreEntity> StoreList
        {
            get { return storeList; }
            set
            {
                storeList = value;
                // StoreSelect is set before StoreList's change is raised, and the constructor's
                // next step, GetPOSList, relies on that selection being present.
                if (StoreList.Count == 1)
                {
                    this.StoreSelect = StoreList.ElementAt(0);
                }

                RaisePropertyChanged("StoreList");
            }
        }

        private POSEntity posSelect;
        public POSEntity POSSelect
        {
            get { return posSelect; }
            set
            {
                posSelect = value;
                RaisePropertyChanged("POSSelect");
            }
        }
        private List<POSEntity> posList;
        public List<POSEntity> POSList
        {
            get { return posList; }
            set
            {
                posList = value;
                // Same single-entry shortcut for terminals, so a store with one POS is ready to
                // save at once.
                if (POSList.Count == 1)
                {
                    this.POSSelect = POSList.ElementAt(0);
                }
                RaisePropertyChanged("POSList");
            }
        }

        private string errorInfo;
        public string ErrorInfo
        {
            get { return errorInfo; }
            set
            {
                errorInfo = value;
                RaisePropertyChanged("ErrorInfo");
            }
        }

        public StoreViewModel()
        {
            // Stores must load first, because GetPOSList does nothing while StoreSelect is null,
            // e.g. when several stores leave the selection empty.
            GetStoreList();
            GetPOSList();
            RegisterCommand();
        }

        private void RegisterCommand()
        {
            SaveCommand = new RelayCommand<object>((agrs) =>
            {
                DoSave();
            });
            // Reloads terminals for the store now selected; POSList is replaced, but an earlier
            // POSSelect stays unless the new list has exactly one entry.
            SelectCommand = new RelayCommand<object>((agrs) =>
            {
                GetPOSList();
            });

            // App.log becomes the main window before the current one closes, and it is then shown
            // again.
            CancleCommand = new RelayCommand(() =>
            {
              Window cw= Application.Current.MainWindow;
              Application.Current.MainWindow = App.log;
              cw.Close();
              App.log.Show();
            });
        }

        /// <summary>
        /// 保存初始化数据
        /// </summary>
        private void DoSave()
        {
            // Both selections are required; the message is shown through the bound ErrorInfo
            // instead of a dialog.
            if (this.StoreSelect == null ||
              POSSelect == null)
            {
                ErrorInfo = "请选择门店和收银机";
                return;
            }


            //验证门店和机器者是否还需要使用有"后台无效"和"删除状态"
            var storeid =  Convert.ToUInt64( this.StoreSelect.ID);
            // The store ID string is parsed to an unsigned number for the server status check, and
            // a non-numeric ID makes Convert.ToUInt64 throw before any check runs.
            var storeValidInfo = new QueryPosStatus().IsValidStore(storeid, true);
            if (!storeValidInfo.isValid)
            {
                ErrorInfo = storeValidInfo.Msg;
                return;
            }

            var posID =storeid;
            var posCode =this.POSSelect.POSCode;
            var posValidInfo=new QueryPosStatus().IsValidPos(posID, posCode, true);
            var isValid=posValidInfo.isValid;

            if (!isValid)
            {
                ErrorInfo = posValidInfo.Msg;
                return;
            }
         
            // The server's self-sale setting for the terminal is kept and later stored in
            // PosSelfSale on the current user.
            var  server_SelfSale=posValidInfo.IsSelfSale;

            // ID reuses ClientCompanyID, which UserLoginBussiness sets when it adds a SysInit row,
            // so this update targets that row and writes InitStatus 1 with the chosen store and
            // terminal.
            var entity = new SysInitEnity()
            {
                ID = CurrentAuthHelper.CurrentUser.ClientCompanyID,
                StoreId = this.StoreSelect.ID,
                POSId = this.POSSelect.ID,
                PosName = this.POSSelect.POSName,
                ModifiedTime = DateTime.Now,
                CompanyName = CurrentAuthHelper.CurrentUser.CompanyName,
                CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                ProfileId = CurrentAuthHelper.CurrentUser.ProfileID,
                InitStatus = 1,
            };
            new LoginBiz().UpdateSysInit(entity);
            CurrentAuthHelper.CurrentUser.StoreID = this.StoreSelect.ID;
            CurrentAuthHelper.CurrentUser.PosID = this.POSSelect.ID;
            CurrentAuthHelper.CurrentUser.PosCode = this.POSSelect.POSCode;
            CurrentAuthHelper.CurrentUser.StoreCode = this.StoreSelect.StoreCode;
            CurrentAuthHelper.CurrentUser.PosName = this.POSSelect.POSName;

            CurrentAuthHelper.CurrentUser.PosSelfSale =server_SelfSale;

            // The current main window is hidden, the init window is shown, and the old window is
            // then closed; any exception in this sequence is logged and reported through
            // ErrorInfo.
            try
            {
                 Application  application = Application.Current;
                 var log = application.MainWindow;
                log.Hide();
                ShowInitDataWindow();
                log.Close();
            }
            catch (Exception e)
            {
				ErrorInfo = "服务端异常,请重试";
            	Loger.WriteErrorLog("服务端异常,请重试,开班异常",e);
            }

           
        }

        private void ShowInitDataWindow()
        {
            App.initDataWindow = new InitDataWindow(
                                                (args) =>
                                                {
                                                });

            // The init window becomes the main window before DoSave closes the previous one.
            Application.Current.MainWindow = App.initDataWindow;

            App.initDataWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            App.initDataWindow.Show();
            // App.log is hidden as well, so only the init window stays visible.
            App.log.Hide();
        }


        private void GetStoreList()
        {
            var list = new StoreBiz().GetStoreList();

            // StoreIDBiz is synced to learn the store assigned by the server. A non-zero StoreID
            // keeps only the local store with that ID, e.g. 42 keeps the store whose ID is "42",
            // while zero keeps the whole list.
            var storebiz = new Welrera.Retail.Services.Core.Biz.StoreIDBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);
            var syncfac = new Welrera.Retail.Services.Core.Biz.SyncFactory();
            syncfac.SyncData(storebiz, false);
            if (storebiz.StoreID != 0)
            {
                StoreList = list.Where(m => m.ID == storebiz.StoreID.ToString()).ToList();
            }
            else
            {
                StoreList = list;
            }
        }


        private void GetPOSList()
        {
            // Without a selected store there is nothing to filter by, so POSList keeps its
            // previous value.
            if (this.StoreSelect == null) return;

            POSList = new POSBiz().GetPostListByStoreID(this.StoreSelect.ID);
        }


    }
}
