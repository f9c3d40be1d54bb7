/*
 * A product picker view model that loads the product grid in the background, re-queries it on
 * search, and hands the chosen product (or null on close) to a caller-supplied callback. The
 * constructor reads the current user's company, sets up the three property-column headers and
 * reads the serial-number setting on the calling thread. It then fetches the list on a worker
 * thread and marshals back to the UI dispatcher to swap the loading tip for the grid. A stock
 * command queries the server for the selected row and formats it as whole large units plus a
 * remainder. SortRow rebuilds the list from field-by-field copies, optionally ordered by a column
 * with alternating direction, then renumbers the rows and formats the prices.
 */
using System;
using System.Collections.Generic;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity.Enum;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Services.Core.Impl.Query;
using System.Windows.Controls;
using System.Windows;
using System.Threading;
using CentralApiSdk.Request;

namespace Welrera.Retail.MembersPlugin.ViewModel
{
    public class PtypeSelectorViewModel : SelectorBaseViewModel
    {
        /// <summary>
        /// Called with the selected product on Enter or with null on close, in both cases before
        /// DoClose.
        /// </summary>
        private readonly Action<PtypeShowEntity> callback;
        /// <summary>
        /// Static, so it is shared by every instance; the constructor overwrites it only when a
        /// current user exists, otherwise the previous instance's value stays in use.
        /// </summary>
        static string companyId;
        /// <summary>
        /// True only when the "serialnoenabled" config exists and its value is exactly "1".
        /// </summary>
        private bool isSnEnable = false;
        /// <summary>
        /// ShowGridData focuses this box once loading finishes, so the view is expected to assign
        /// it before then.
        /// </summary>
        public TextBox txtSearch;
        private Control selectedUI;
        /// <summary>
        /// Sort direction for the next named SortRow call: true means ascending. It flips after
        /// every named sort whatever the column, so after one sort, sorting a different column
        /// starts descending.
        /// </summary>
        bool flag = true;
        /// <summary>
        /// Order matters: PtypeFilter is set before the worker thread starts because LoadGridData
        /// reads it, and SetProp and the config lookup block the calling thread while only the
        /// product list load runs in the background.
        /// </summary>
        public PtypeSelectorViewModel(Control ui, String ptypestr, Action<PtypeShowEntity> callback)
        {
            TipVisibility = Visibility.Visible;
            DataGridVisiblity = Visibility.Collapsed;
            this.selectedUI = ui;
            this.callback = callback;
            this.RegisterMVVMCommand();
            this.PtypeFilter = ptypestr;

            CurAuthUser CurUser = CurrentAuthHelper.CurrentUser;
            if (CurUser != null)
            {
                companyId = CurUser.CompanyID;
            }
            this.SetProp();
            PTypeBiz biz = new PTypeBiz(companyId, CurrentAuthHelper.CurrentUser.AuthToken, null);
            SysConfigEntity isSnEn = biz.GetSysConfigEntity("serialnoenabled");
            this.isSnEnable = isSnEn != null && isSnEn.ConfigValue == "1";

            ShowData showData = new ShowData(ShowGridData);
            // Dispatcher.Invoke's argument is evaluated on the worker thread, so LoadGridData
            // (including the PtypeList assignment and SortRow) runs off the UI thread and only
            // ShowGridData runs on the dispatcher.
            Thread threadData = new Thread(() =>
            {
                ui.Dispatcher.Invoke(showData, LoadGridData());
            });
            // A background thread does not keep the process alive if the application exits while
            // the load is still running.
            threadData.IsBackground = true;
            threadData.Start();
        }

        #region Properties
        /// <summary>
        /// Bound to the view; the three commands are created in RegisterMVVMCommand from the
        /// constructor.
        /// </summary>
        public RelayCommand<object> SearchPtypeCommand { get; private set; }
        public RelayCommand<object> EnterSelectPtypeCommand { get; private set; }
        public RelayCommand<object> SearchPtypeStockCommand { get; private set; }

        private IList<PtypeShowEntity> ptypeList;
        /// <summary>
        /// 商品列表
        /// </summary>
        public IList<PtypeShowEntity> PtypeList
        {
            get { return ptypeList; }
            set { ptypeList = value; RaisePropertyChanged("PtypeList"); }
        }

        private PtypeShowEntity selectItem;
        /// <summary>
        /// 当前选中商品
        /// </summary>
        public PtypeShowEntity SelectItem
        {
            get { return selectItem; }
            set { selectItem = value; RaisePropertyChanged("SelectItem"); }
        }

        private int ptypeCount;
        /// <summary>
        /// 商品数量
        /// </summary>
        public int PtypeCount
        {
            get { return ptypeCount; }
            set { ptypeCount = value; RaisePropertyChanged("PtypeCount"); }
        }

        /// <summary>
        /// Holds either the formatted stock text from SearchPtypeStockCommand or the prompt to pick
        /// a product first.
        /// </summary>
        private string stcokNum;

        /// <summary>
        /// 库存数量
        /// </summary>
        public string StcokNum
        {
            get { return stcokNum; }
            set { stcokNum = value; RaisePropertyChanged("StcokNum"); }
        }

        private string ptypeFilter;

        /// <summary>
        /// 顶部商品查询条件  商品属性查询内容
        /// </summary>
        public string PtypeFilter
        {
            get { return ptypeFilter; }
            set { ptypeFilter = value; RaisePropertyChanged("PtypeFilter"); }
        }

        /// <summary>
        /// Read only by SearchPtypeCommand; the initial background load ignores it.
        /// </summary>
        private string ptypePropertyFilter;

        /// <summary>
        /// 顶部商品属性查询条件
        /// </summary>
        public string PtypePropertyFilter
        {
            get { return ptypePropertyFilter; }
            set { ptypePropertyFilter = value; RaisePropertyChanged("PtypePropertyFilter"); }
        }

        private string prop1Title;
        public string Prop1Title
        {
            get { return prop1Title; }
            set { prop1Title = value; RaisePropertyChanged("Prop1Title"); }
        }

        private string prop2Title;
        public string Prop2Title
        {
            get { return prop2Title; }
            set { prop2Title = value; RaisePropertyChanged("Prop2Title"); }
        }

        private string prop3Title;
        public string Prop3Title
        {
            get { return prop3Title; }
            set { prop3Title = value; RaisePropertyChanged("Prop3Title"); }
        }

        /// <summary>
        /// Each column is collapsed unless SetProp finds an enabled property definition at the
        /// matching position.
        /// </summary>
        private Visibility prop1Enabled;
        public Visibility Prop1Enabled
        {
            get { return prop1Enabled; }
            set { prop1Enabled = value; RaisePropertyChanged("Prop1Enabled"); }
        }

        private Visibility prop2Enabled;
        public Visibility Prop2Enabled
        {
            get { return prop2Enabled; }
            set { prop2Enabled = value; RaisePropertyChanged("Prop2Enabled"); }
        }

        private Visibility prop3Enabled;
        public Visibility Prop3Enabled
        {
            get { return prop3Enabled; }
            set { prop3Enabled = value; RaisePropertyChanged("Prop3Enabled"); }
        }


        /// <summary>
        /// Starts collapsed while TipVisibility is visible; ShowGridData swaps the two once the
        /// first load completes.
        /// </summary>
        private Visibility dataGridVisiblity;
        public Visibility DataGridVisiblity
        {
            get { return dataGridVisiblity; }
            set { dataGridVisiblity = value; RaisePropertyChanged("DataGridVisiblity"); }
        }

        private Visibility tipVisibility;

        public Visibility TipVisibility
        {
            get { return tipVisibility; }
            set { tipVisibility = value; RaisePropertyChanged("TipVisibility"); }
        }
        #endregion

        /// <summary>
        /// Lets ShowGridData be passed to Dispatcher.Invoke with the load result; the bool is not
        /// read by ShowGridData.
        /// </summary>
        private delegate void ShowData(bool isReady);

        /// <summary>
        /// Fetches by PtypeFilter alone, then SortRow with no column only renumbers and formats the
        /// rows; the result is always true.
        /// </summary>
        private bool LoadGridData()
        {
            PTypeBiz biz = new PTypeBiz(companyId, CurrentAuthHelper.CurrentUser.AuthToken, null);
            PtypeList = biz.GetPTypeModels(this.PtypeFilter);
            SortRow();
            return true;
        }

        /// <summary>
        /// The focus call is queued through DispatcherHelper so it runs on the UI thread after the
        /// visibility change.
        /// </summary>
        private void ShowGridData(bool isReady)
        {
            TipVisibility = Visibility.Collapsed;
            DataGridVisiblity = Visibility.Visible;
            DispatcherHelper.CheckBeginInvokeOnUI(delegate
            {
                txtSearch.Focus();
            });
        }

        /// <summary>
        /// 设置当前查询条件的组合属性内容
        /// </summary>
        private void SetProp()
        {
            // The local PtypeList hides the property of the same name. The first three property
            // definitions map in order to columns 1 to 3 and any extras are ignored. All three
            // start collapsed, so with one definition only column 1 can show; with none, every
            // column stays hidden and the titles are left unchanged.
            PTypeBiz biz = new PTypeBiz(companyId, CurrentAuthHelper.CurrentUser.AuthToken, null);
            IList<PTypePropEntity> PtypeList = biz.GetPTypePropEntities();
            Prop1Enabled = Visibility.Collapsed;
            Prop2Enabled = Visibility.Collapsed;
            Prop3Enabled = Visibility.Collapsed;
            if (PtypeList == null || PtypeList.Count == 0)
            {
                return;
            }
            int i = 0;
            foreach (var item in PtypeList)
            {
                if (i == 0)
                {
                    Prop1Enabled = item.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop1Title = item.Title;
                }

                if (i == 1)
                {
                    Prop2Enabled = item.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop2Title = item.Title;
                }

                if (i == 2)
                {
                    Prop3Enabled = item.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop3Title = item.Title;
                }

                i++;
            }
        }

        /// <summary>
        /// Copies only the serial number onto the current selection, so SelectItem must not be
        /// null.
        /// </summary>
        private void ChangePtype(PtypeShowEntity pmodel)
        {
            this.SelectItem.Snno = pmodel.Snno;
        }

        /// <summary>
        /// Returns 200 when the "ptype_proptype" config value is "1" or "2", otherwise 0. Any
        /// exception, such as a null ConfigValue, also yields 0. The config is re-read on every
        /// get.
        /// </summary>
        public int GetQueryPropertyWidth
        {
            get
            {
                try
                {
                    SysConfigEntity sysConfig = SysConfigManager.GetSysConfigByName("ptype_proptype", CurrentAuthHelper.CurrentUser.CompanyID);
                    if ((sysConfig != null) && (sysConfig.ConfigValue.Equals("1") || sysConfig.ConfigValue.Equals("2")))
                    {
                        return 200;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }
        private void RegisterMVVMCommand()
        {
            //查询库存
            this.SearchPtypeStockCommand = new RelayCommand<object>(arg =>
            {
                // Stock is queried only while the server is reachable; offline, a tip message is
                // shown and StcokNum is left as it was.
                if (ClientUtils.ImmediatelyServerConnected())
                {
                    if (this.SelectItem == null)
                    {
                        this.StcokNum = "请选择商品！";
                        return;
                    }

                    PTypeStockBiz biz = new PTypeStockBiz();
                    GoodStockhRequest req = new GoodStockhRequest
                    {
                        StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID),
                        PtypeId = Convert.ToUInt64(SelectItem.Id),
                        Skuid = Convert.ToUInt64(SelectItem.SkuId)
                    };

                    var response = biz.GetGoodStock(req);

                    decimal num = default(decimal);
                    decimal subNum = default(decimal);

                    var pt = new PTypeBiz(companyId, CurrentAuthHelper.CurrentUser.AuthToken, null);
                    // Name of the unit tied to the selected SKU, used as the suffix for the
                    // remainder or for the sub-unit quantity.
                    string unitname = pt.GetUnitSkuEntity(SelectItem.Id, SelectItem.SkuId).UName;

                    // For a non-base unit, stock is split into whole large units, truncated toward
                    // zero, plus a remainder. Example: StockNum 25, UnitRate 12 gives tmp 2.083,
                    // so num 2 and subNum 1, shown as 2, Unit1, 1, unitname. For -25: Ceiling
                    // gives -2, -25 % 12 is -1, and Abs gives 1.
                    if (SelectItem.Unit != 1)
                    {
                        decimal tmp = response.Response.StockNum / SelectItem.UnitRate;
                        if (tmp >= 0)
                        {
                            num = Math.Floor(tmp);
                        }
                        else
                        {
                            num = Math.Ceiling(tmp);
                        }

                        // With less than one large unit, only the remainder is shown, and its sign
                        // is kept because there is no Abs. For example, StockNum 5 and rate 12
                        // show 5 plus unitname, while -5 shows -5.
                        if (num == 0)
                        {
                            subNum = response.Response.StockNum % SelectItem.UnitRate;
                            StcokNum = "库存：" + subNum.ToString("0.####") + unitname;   //此处C#重载四舍五入REMARK
                        }
                        else
                        {
                            subNum = Math.Abs(response.Response.StockNum % SelectItem.UnitRate);
                            StcokNum = "库存：" + num.ToString("0.####") + SelectItem.Unit1 + subNum.ToString("0.####") + unitname; //此处C#重载四舍五入REMARK
                        }
                    }
                    else
                    {
                        // Base unit: stock is divided by the rate and shown with Unit1, using
                        // "0.####" (at most four decimals, no trailing zeros).
                        num = response.Response.StockNum / SelectItem.UnitRate;
                        StcokNum = "库存：" + num.ToString("0.####") + SelectItem.Unit1; //此处C#重载四舍五入REMARK
                    }
                }
                else
                {
                    TipMessageManager.ShowMessage("离线状态不能查询库存");
                }
            });

            //查询商品           
            this.SearchPtypeCommand = new RelayCommand<object>((args) =>
            {
                PTypeBiz biz = new PTypeBiz(companyId, CurrentAuthHelper.CurrentUser.AuthToken, null);
                // Blank or whitespace input becomes null, otherwise it is trimmed; the value is
                // written back so the bound box shows the trimmed text.
                PtypePropertyFilter = string.IsNullOrWhiteSpace(PtypePropertyFilter) ? null : PtypePropertyFilter.Trim();
                // Unlike the constructor's load, this query runs synchronously on the UI thread.
                PtypeList = biz.GetPTypeModels(this.PtypeFilter, this.PtypePropertyFilter);
                SortRow();
            });

            //直接关闭，选为空
            this.CloseCommand = new RelayCommand<object>(args =>
            {
                // A null callback argument tells the caller that nothing was chosen.
                callback(null);
                this.DoClose();
            });

            //键盘Enter直接选中商品
            this.EnterSelectPtypeCommand = new RelayCommand<object>(args =>
            {
                // Enter with no selection does nothing and leaves the window open. Otherwise a
                // stock request is made for the selection before it is passed to the callback.
                if (this.SelectItem != null)
                {
                    GetGoodsStcok getStock = new GetGoodsStcok();
                    getStock.RequestStockNum(SelectItem);
                    callback(SelectItem);
                    this.DoClose();
                }

            });
        }

        /// <summary>
        /// With no name, only numbering and price formatting are applied in the current order.
        /// Recognized names are P_BarCode, UserCode, Unit1, SalePrice, MinPrice and Area, and the
        /// direction follows flag.
        /// </summary>
        public void SortRow(string name = null)
        {
            // With no list loaded, PtypeCount is also left untouched.
            if (PtypeList == null) return;
            List<PtypeShowEntity> newTypeList = null;
            // Sorting works on copies, so PtypeList ends up holding new objects; SelectItem is not
            // re-pointed here.
            List<PtypeShowEntity> tmp = DeepClonePtypeList();

            if (name != null)
            {
                switch (name)
                {
                    case "P_BarCode":
                        if (flag)
                        {
                            newTypeList = tmp.OrderBy(m => m.P_BarCode).ToList();
                        }
                        else
                        {
                            newTypeList = tmp.OrderByDescending(m => m.P_BarCode).ToList();
                        }
                        break;

                    case "UserCode":
                        if (flag)
                        {
                            newTypeList = tmp.OrderBy(m => m.UserCode).ToList();
                        }
                        else
                        {
                            newTypeList = tmp.OrderByDescending(m => m.UserCode).ToList();
                        }
                        break;

                    case "Unit1":
                        if (flag)
                        {
                            newTypeList = tmp.OrderBy(m => m.Unit1).ToList();
                        }
                        else
                        {
                            newTypeList = tmp.OrderByDescending(m => m.Unit1).ToList();
                        }
                        break;

                    case "SalePrice":
                        if (flag)
                        {
                            newTypeList = tmp.OrderBy(m => m.SalePrice).ToList();
                        }
                        else
                        {
                            newTypeList = tmp.OrderByDescending(m => m.SalePrice).ToList();
                        }
                        break;

                    case "MinPrice":
                        if (flag)
                        {
                            newTypeList = tmp.OrderBy(m => m.MinPrice).ToList();
                        }
                        else
                        {
                            newTypeList = tmp.OrderByDescending(m => m.MinPrice).ToList();
                        }
                        break;

                    case "Area":
                        if (flag)
                        {
                            newTypeList = tmp.OrderBy(m => m.Area).ToList();
                        }
                        else
                        {
                            newTypeList = tmp.OrderByDescending(m => m.Area).ToList();
                        }
                        break;
                }
                // Toggled after every named call, so clicking the same column again reverses the
                // order.
                this.flag = !this.flag;
                tmp = newTypeList;
            }
            // Index is 1-based in the final order. SalePrice and MinPrice are passed through
            // StringUtils.GetDecimalFormat with 2 and 4 respectively on every call, including
            // unsorted reloads.
            for (int i = 0; i < PtypeList.Count; i++)
            {
                tmp[i].Index = i + 1;
                tmp[i].SalePrice = StringUtils.GetDecimalFormat(tmp[i].SalePrice, 2);
                tmp[i].MinPrice = StringUtils.GetDecimalFormat(tmp[i].MinPrice, 4);
            }
            // Assigning through the property raises PropertyChanged, so the grid rebinds to the
            // new list and count.
            this.PtypeList = tmp;
            this.PtypeCount = tmp.Count;
        }

        /// <summary>
        /// Copies each row property by property into a new PtypeShowEntity. PTypeSkuList and
        /// PTypeUnitSkuList are assigned directly, with no new list created here. A property absent
        /// from this list is not carried into the sorted rows.
        /// </summary>
        private List<PtypeShowEntity> DeepClonePtypeList()
        {
            PtypeShowEntity newType = null;
            List<PtypeShowEntity> result = new List<PtypeShowEntity>();
            foreach (PtypeShowEntity item in PtypeList)
            {
                newType = new PtypeShowEntity();
                newType.Area = item.Area;
                newType.BargainPrice = item.BargainPrice;
                newType.BatchNo = item.BatchNo;
                newType.Brand = item.Brand;
                newType.ColorStr = item.ColorStr;
                newType.Comment = item.Comment;
                newType.CompanyID = item.CompanyID;
                newType.Count = item.Count;
                newType.Discount = item.Discount;
                newType.ExpirationDate = item.ExpirationDate;
                newType.FullName = item.FullName;
                newType.Id = item.Id;
                newType.IsBarcodeScale = item.IsBarcodeScale;
                newType.IsCombos = item.IsCombos;
                newType.IsDeleted = item.IsDeleted;
                newType.IsGift = item.IsGift;
                newType.IsGiveaway = item.IsGiveaway;
                newType.IsInOperation = item.IsInOperation;
                newType.IsNewAdd = item.IsNewAdd;
                newType.Ispromonum = item.Ispromonum;
                newType.IsSatisfyGiveaway = item.IsSatisfyGiveaway;
                newType.IsStop = item.IsStop;
                newType.JPrice = item.JPrice;
                newType.LightTotal = item.LightTotal;
                newType.Merged = item.Merged;
                newType.MinPrice = item.MinPrice;
                newType.ModifiedTime = item.ModifiedTime;
                newType.NamePy = item.NamePy;
                newType.OldCount = item.OldCount;
                newType.OldDiscount = item.OldDiscount;
                newType.OldPrice = item.OldPrice;
                newType.OrderBillId = item.OrderBillId;
                newType.PromoVchCode = item.PromoVchCode;
                newType.P_BarCode = item.P_BarCode;
                newType.ParID = item.ParID;
                newType.Price = item.Price;
                newType.ProduceDate = item.ProduceDate;
                newType.PromoDlyOrder = item.PromoDlyOrder;
                newType.PromoName = item.PromoName;
                newType.PromoVchCode = item.PromoVchCode;
                newType.Prop1Id = item.Prop1Id;
                newType.Prop1Name = item.Prop1Name;
                newType.Prop2Id = item.Prop2Id;
                newType.Prop2Name = item.Prop2Name;
                newType.Prop3Id = item.Prop3Id;
                newType.Prop3Name = item.Prop3Name;
                newType.ProtectDays = item.ProtectDays;
                newType.PTypeSkuList = item.PTypeSkuList;
                newType.PTypeUnitSkuList = item.PTypeUnitSkuList;
                newType.RetailTotal = item.RetailTotal;
                newType.SalePrice = item.SalePrice;
                newType.ShortName = item.ShortName;
                newType.SkuId = item.SkuId;
                newType.SnEnabled = item.SnEnabled;
                newType.Snno = item.Snno;
                newType.SpenPriceNum = item.SpenPriceNum;
                newType.Standard = item.Standard;
                newType.Type = item.Type;
                newType.TypeID = item.TypeID;
                newType.Unit = item.Unit;
                newType.Unit1 = item.Unit1;
                newType.UnitRate = item.UnitRate;
                newType.UserCode = item.UserCode;
                newType.VisBtn = item.VisBtn;
                newType.VisValue = item.VisValue;
                newType.IsWeight = item.IsWeight;
                newType.Pic_url = item.Pic_url;
                result.Add(newType);
            }
            return result;
        }
    }
}
