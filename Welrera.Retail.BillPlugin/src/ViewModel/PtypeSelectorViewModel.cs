/*
 * Backs a product-picker dialog. The constructor records the host control and a result callback,
 * wires up the commands, and starts a background thread. That thread loads products matching the
 * initial filter, numbers them through SortRow, and switches the dialog from its tip panel to the
 * grid on the UI dispatcher. Later, searches re-query with the name and property filters, and the
 * stock command asks the server for the selected product's stock. Confirming hands the selected
 * item to the callback and closes the dialog; closing passes null instead. txtSearch must be
 * assigned before the load finishes, because ShowGridData focuses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class PtypeSelectorViewModel : OrderQueryViewModel.PtypeSelectorShowModelBase
    {

        #region 属性

        public RelayCommand SoftKeyboardInputCommand { get; private set; }

        //动态搜索命令
        public RelayCommand<object> SearchPtypeCommand { get; private set; }

        public RelayCommand<object> EnterSelectPtypeCommand { get; private set; }

        public RelayCommand<object> SearchPtypeStockCommand { get; private set; }

        /// <summary>
        /// Receives the chosen product, or null when the dialog is dismissed through CloseCommand;
        /// it is invoked exactly once before each DoClose call.
        /// </summary>
        private Action<PtypeShowEntity> callback;
        /// <summary>
        /// Static, so it is shared by every instance; the constructor overwrites it only when a
        /// current user exists, otherwise the value left by an earlier instance is used.
        /// </summary>
        private static string companyId;

        private bool isSnEnable;

        /// <summary>
        /// 搜索框
        /// </summary>
        public TextBox txtSearch;
        /// <summary>
        /// Host control whose Dispatcher marshals the loaded result back to the UI thread.
        /// </summary>
        private Control selectedUI;

        private IList<PtypeShowEntity> ptypeList;
        /// <summary>
        /// 表格数据集
        /// </summary>
        public IList<PtypeShowEntity> PtypeList
        {
            get { return ptypeList; }
            set { ptypeList = value; RaisePropertyChanged("PtypeList"); }
        }

        private PtypeShowEntity selectItem;

        /// <summary>
        /// 选中的值
        /// </summary>
        public PtypeShowEntity SelectItem
        {
            get { return selectItem; }
            set { selectItem = value; RaisePropertyChanged("SelectItem"); }
        }

        private int ptypeCount;
        /// <summary>
        /// 表格条目总数
        /// </summary>
        public int PtypeCount
        {
            get { return ptypeCount; }
            set { ptypeCount = value; RaisePropertyChanged("PtypeCount"); }
        }

        private string stcokNum;
        /// <summary>
        /// 查询库存
        /// </summary>
        public string StcokNum
        {
            get { return stcokNum; }
            set { stcokNum = value; RaisePropertyChanged("StcokNum"); }
        }

        private string ptypeFilter;
        /// <summary>
        /// 拼音和名称过滤
        /// </summary>
        public string PtypeFilter
        {
            get { return ptypeFilter; }
            set { ptypeFilter = value; RaisePropertyChanged("PtypeFilter"); }
        }

        private string ptypePropertyFilter;
        /// <summary>
        /// 品牌规格过滤
        /// </summary>
        public string PtypePropertyFilter
        {
            get { return ptypePropertyFilter; }
            set { ptypePropertyFilter = value; RaisePropertyChanged("PtypePropertyFilter"); }
        }

        private Visibility dataGridVisiblity;
        /// <summary>
        /// 表格是否显示
        /// </summary>
        public Visibility DataGridVisiblity
        {
            get { return dataGridVisiblity; }
            set { dataGridVisiblity = value; RaisePropertyChanged("DataGridVisiblity"); }
        }

        private Visibility tipVisibility;
        /// <summary>
        /// 提示框是否显示
        /// </summary>
        public Visibility TipVisibility
        {
            get { return tipVisibility; }
            set { tipVisibility = value; RaisePropertyChanged("TipVisibility"); }
        }

        /// <summary>
        /// 获取查询属性的宽度
        /// </summary>
        public int GetQueryPropertyWidth
        {
            get
            {
                // Any exception, including a null ConfigValue, yields 0, so the property column
                // stays hidden rather than failing the binding.
                try
                {
                    var configEntity = SysConfigManager.GetSysConfigByName("ptype_proptype", CurrentAuthHelper.CurrentUser.CompanyID);
                    // Only the values "1" and "2" of ptype_proptype show the property filter
                    // column (width 200); a missing entry or any other value gives 0.
                    if ((configEntity != null) && (configEntity.ConfigValue.Equals("1") || configEntity.ConfigValue.Equals("2")))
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

        #endregion

        #region 构造方法

        /// <summary>
        /// Sort direction toggle shared by all columns: true means the next named sort is
        /// ascending. It flips after every named sort, so clicking a column twice alternates
        /// direction even if a different column was clicked in between.
        /// </summary>
        private bool flag = true;

        public PtypeSelectorViewModel(Control ui, string ptypestr, Action<PtypeShowEntity> callback)
        {
            // The tip panel stays visible and the grid collapsed until the background load
            // completes and ShowGridData swaps them.
            TipVisibility = Visibility.Visible;
            DataGridVisiblity = Visibility.Collapsed;
            this.selectedUI = ui;
            this.callback = callback;
            //注册命令
            RegisterMVVMCommand();

            // The incoming text becomes the initial name/pinyin filter, so the first load is
            // already narrowed to it.
            this.PtypeFilter = ptypestr;
            
            //当前筛选缩写自动搜索
            CurAuthUser user = CurrentAuthHelper.CurrentUser;
            if (user != null)
            {
                companyId = user.CompanyID;
            }

            PtypeBiz ptypeBiz = new PtypeBiz(companyId);
            var snvalue = ptypeBiz.GetSysConfigEntity("serialnoenabled");
            isSnEnable = snvalue != null && snvalue.ConfigValue == "1";


            ShowData show = new ShowData(ShowGridData);
            // LoadGridData() is evaluated on this background thread as the argument to Invoke.
            // Only ShowGridData, which receives its result (always true), runs on the UI thread.
            // Any failure in loading or invoking is logged, and the tip panel stays shown.
            Thread thread = new Thread(() =>
             {
                 try
                 {
                     selectedUI.Dispatcher.Invoke(show, LoadGridData());
                 }
                 catch (Exception ex)
                 {
                     Loger.WriteErrorLog("加载商品列表失败", ex);
                 }
             });
            thread.IsBackground = true;
            thread.Start();
        }


        /// <summary>
        /// Queries products with the current name filter and no property filter, then assigns
        /// default row numbers and price formatting through SortRow(null). It runs off the UI
        /// thread when called from the constructor.
        /// </summary>
        private bool LoadGridData()
        {
            PtypeBiz ptypeBiz = new PtypeBiz(companyId);
            this.PtypeList = ptypeBiz.GetPTypeModels(this.PtypeFilter, null);
            SortRow(null);
            return true;
        }



        private delegate void ShowData(bool isReady);

        /// <summary>
        /// isReady is ignored. The swap is unconditional, and focus is queued onto the UI thread so
        /// the user can keep typing in the search box.
        /// </summary>
        private void ShowGridData(bool isReady)
        {
            TipVisibility = Visibility.Collapsed;
            DataGridVisiblity = Visibility.Visible;
            DispatcherHelper.CheckBeginInvokeOnUI(() => { txtSearch.Focus(); });
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise it opens a 450×230 serial-number popup. On
        /// OK, the trimmed serial (blank becomes "") is stored on the selected item, handed to the
        /// callback, and the dialog closes. The popup's own close callback takes no action.
        /// </summary>
        public void AlterSnno()
        {
            if (SelectItem == null)
                return;

            EditSnno editSnnoPage = new EditSnno();
            editSnnoPage.AddOk(
                            (par) =>
                            {
                                var model = par as EditSnnoViewModel;
                                SelectItem.Snno = string.IsNullOrWhiteSpace(model.Snno) ? "" : model.Snno.Trim();
                                callback(SelectItem);
                                base.DoClose();
                            });

            PopWindowHelperNew.PopWindow(editSnnoPage, 450, 230, "请输入序列号", arg =>
             {
                 if (arg) { }
             }, false);
        }


        /// <summary>
        /// Copies the given entity's serial number onto the current selection; SelectItem must not
        /// be null here.
        /// </summary>
        private void ChangePtype(PtypeShowEntity pmodel)
        {
            SelectItem.Snno = pmodel.Snno;
        }


        #endregion

        #region 初始化相关命令

        private void RegisterMVVMCommand()
        {
            // Starts the on-screen keyboard only when the TouchMode setting is "1"; any lookup
            // failure, such as a missing current user, is logged instead of thrown.
            SoftKeyboardInputCommand = new RelayCommand(() =>
            {
                try
                {
                    var sysConfigEntity = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
                    if (sysConfigEntity != null && sysConfigEntity.ConfigValue.Equals("1"))
                    {
                        SoftKeyboard.Instance.Start();
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("调用软件盘失败", ex);
                }
            });

            SearchPtypeStockCommand = new RelayCommand<object>(arg =>
            {

                // Stock is queried live from the server, so the command first checks connectivity
                // and shows an offline message instead of requesting.
                if (ClientUtils.ImmediatelyServerConnected("", 5))
                {
                    if (SelectItem == null)
                    {
                        this.StcokNum = "请选择商品！";
                    }
                    else
                    {
                        PTypeStockBiz pTypeStockBiz = new PTypeStockBiz();
                        // Store, product and SKU ids are converted to UInt64 for the request; a
                        // non-numeric id makes Convert throw.
                        GoodStockhRequest request = new GoodStockhRequest()
                        {
                            StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID),
                            PtypeId = Convert.ToUInt64(SelectItem.Id),
                            Skuid = Convert.ToUInt64(SelectItem.SkuId)
                        };
                        var goodStockRes = pTypeStockBiz.GetGoodStock(request);
                        // A null Response means the request failed; the error text is appended to
                        // the shown message and StcokNum is left unchanged.
                        if ((goodStockRes.Response == null))
                        {
                            TipMessageManager.ShowMessage("数据请求失败" + goodStockRes.ErrorMessage);
                        }
                        else
                        {
                            var res = goodStockRes.Response;

                            decimal buIDTemp = decimal.Zero;
                            decimal num = decimal.Zero;

                            // Name of the base unit, looked up by product and SKU id, used as the
                            // suffix for any remainder expressed in base units.
                            string suName = new PTypeBiz(companyId, CurrentAuthHelper.CurrentUser.AuthToken, null).GetUnitSkuEntity(SelectItem.Id, SelectItem.SkuId).UName; //基本单位

                            // When the selected unit is not unit 1, stock (in base units) is split
                            // into whole sale units plus a base-unit remainder. Positive example:
                            // StockNum 25, UnitRate 12 gives 25/12≈2.083, floored to 2, with
                            // remainder 25%12=1, so the result is "库存：2<Unit1>1<base>".
                            if (SelectItem.Unit != 1)
                            {
                                decimal numTemp = res.StockNum / SelectItem.UnitRate;
                                // Truncation toward zero keeps negative stock symmetric. For -25
                                // with rate 12, Ceiling gives -2 rather than Floor's -3.
                                if (numTemp >= decimal.Zero) num = Math.Floor(numTemp);
                                else num = Math.Ceiling(numTemp); //当库存有小数时说明有散货单位,将小数替换为散货单位

                                // Less than one whole sale unit: show only the remainder in base
                                // units. For StockNum 5 and rate 12, num is 0 and the text is
                                // "库存：5<base>". The sign is kept here, so -5 shows as -5.
                                if (num == decimal.Zero)
                                {
                                    buIDTemp = res.StockNum % SelectItem.UnitRate;  //销售单位数 有小数替代为基本单位
                                    StcokNum = "库存：" + buIDTemp.ToString("0.####") + suName; //基本单位 
                                }
                                else
                                {
                                    // Abs is needed because decimal % keeps the dividend's sign.
                                    // For -25 % 12 = -1 the text becomes "-2<Unit1>1<base>" rather
                                    // than showing a second minus.
                                    buIDTemp = Math.Abs(res.StockNum % SelectItem.UnitRate);  //销售单位数
                                    StcokNum = "库存：" + num.ToString("0.####") + SelectItem.Unit1 + buIDTemp.ToString("0.####") + suName; //基本单位 
                                }
                            }
                            else
                            {
                                // For unit 1 the stock is divided by UnitRate and shown in Unit1
                                // alone. "0.####" shows up to four decimals and drops trailing
                                // zeros.
                                num = res.StockNum / SelectItem.UnitRate;
                                StcokNum = "库存：" + num.ToString("0.####") + SelectItem.Unit1;
                            }
                        }
                    }
                }
                else
                {
                    TipMessageManager.ShowMessage("离线状态不能查询库存");
                }


            });

            SearchPtypeCommand = new RelayCommand<object>(args =>
            {
                PtypeBiz ptypeBiz = new PtypeBiz(companyId);
                // Whitespace-only property filter is normalised to null so the query treats it as
                // absent; otherwise it is trimmed and written back to the bound box.
                this.PtypePropertyFilter = string.IsNullOrWhiteSpace(PtypePropertyFilter) ? null : PtypePropertyFilter.Trim();
                // Replacing PtypeList raises change notification; SortRow then numbers rows from 1
                // and formats prices in place.
                this.PtypeList = ptypeBiz.GetPTypeModels(PtypeFilter, PtypePropertyFilter);
                SortRow(null);
            });
            this.CloseCommand = new RelayCommand<object>(args =>
             {

                 // Null tells the caller nothing was chosen before the dialog closes.
                 callback(null);
                 base.DoClose();
             });

            EnterSelectPtypeCommand = new RelayCommand<object>(args =>
            {
                // Confirming without a selection is ignored and the dialog stays open.
                if (SelectItem != null)
                {
                    // Stock is requested for the chosen item before it is handed to the callback.
                    GetGoodsStcok stock = new GetGoodsStcok();
                    stock.RequestStockNum(SelectItem);
                    callback(SelectItem);
                    base.DoClose();
                }
            });
        }

        /// <summary>
        /// 列排序-为了和以前老的代码中列表排序方式对应上
        /// </summary>
        /// <param name="name">列名</param>
        public void SortRow(string name = null)
        {
            // Nothing to number or count until the first load has assigned a list.
            if (PtypeList == null) return;
            if (!string.IsNullOrEmpty(name))
            {
                //根据指定列的名字排序
                List<PtypeShowEntity> data = null;
                // Sorting works on copies, so the entity objects previously bound to the grid are
                // not renumbered or reformatted.
                var cloneList = DeepClonePtypeList();
                switch (name)
                {
                    case "P_BarCode":
                        if (flag)
                            data = cloneList.OrderBy(m => m.P_BarCode).ToList();
                        else
                            data = cloneList.OrderByDescending(m => m.P_BarCode).ToList();
                        break;
                    case "UserCode":
                        if (flag)
                            data = cloneList.OrderBy(m => m.UserCode).ToList();
                        else
                            data = cloneList.OrderByDescending(m => m.UserCode).ToList();
                        break;
                    case "Unit1":
                        if (flag)
                            data = cloneList.OrderBy(m => m.Unit1).ToList();
                        else
                            data = cloneList.OrderByDescending(m => m.Unit1).ToList();
                        break;
                    case "SalePrice":
                        if (flag)
                            data = cloneList.OrderBy(m => m.SalePrice).ToList();
                        else
                            data = cloneList.OrderByDescending(m => m.SalePrice).ToList();
                        break;
                    case "MinPrice":
                        if (flag)
                            data = cloneList.OrderBy(m => m.MinPrice).ToList();
                        else
                            data = cloneList.OrderByDescending(m => m.MinPrice).ToList();
                        break;
                    case "Area":
                        if (flag)
                            data = cloneList.OrderBy(m => m.Area).ToList();
                        else
                            data = cloneList.OrderByDescending(m => m.Area).ToList();
                        break;
                    // An unrecognised column name keeps the current order but still renumbers,
                    // reformats, and flips the direction toggle.
                    default:
                        data = cloneList;
                        break;
                }
                flag = !flag;//更改排序方式值
                cloneList = data;
                //排序后加上索引值
                for (var i = 0; i < PtypeList.Count; i++)
                {
                    cloneList[i].Index = i + 1;
                    cloneList[i].SalePrice = StringUtils.GetDecimalFormat(cloneList[i].SalePrice);
                    // MinPrice is formatted with an explicit argument of 4, while SalePrice uses
                    // GetDecimalFormat's default.
                    cloneList[i].MinPrice = StringUtils.GetDecimalFormat(cloneList[i].MinPrice, 4);
                }
                // Assigning the sorted copy raises PtypeList change notification so the grid
                // rebinds to the new order.
                PtypeList = cloneList;
            }
            else
            {
                //默认按照排序加上索引值
                for (var i = 0; i < PtypeList.Count; i++)
                {
                    PtypeList[i].Index = i + 1;
                    PtypeList[i].SalePrice = StringUtils.GetDecimalFormat(PtypeList[i].SalePrice);
                    PtypeList[i].MinPrice = StringUtils.GetDecimalFormat(PtypeList[i].MinPrice, 4);
                }
            }
            // Count is refreshed on both paths so the total label always matches the list.
            PtypeCount = PtypeList.Count;
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        private List<PtypeShowEntity> DeepClonePtypeList()
        {
            PtypeShowEntity model = null;
            List<PtypeShowEntity> result = new List<PtypeShowEntity>();
            // Builds a new entity per item, copying its properties one by one. Only properties
            // listed here carry over, so a property added to PtypeShowEntity must also be added
            // here, or it will be lost after a column sort.
            foreach (PtypeShowEntity item in PtypeList)
            {
                model = new PtypeShowEntity();
                model.Area = item.Area;
                model.BargainPrice = item.BargainPrice;
                model.BatchNo = item.BatchNo;
                model.Brand = item.Brand;
                model.ColorStr = item.ColorStr;
                model.Comment = item.Comment;
                model.CompanyID = item.CompanyID;
                model.Count = item.Count;
                model.Discount = item.Discount;
                model.ExpirationDate = item.ExpirationDate;
                model.FullName = item.FullName;
                model.Id = item.Id;
                model.IsBarcodeScale = item.IsBarcodeScale;
                model.IsCombos = item.IsCombos;
                model.IsDeleted = item.IsDeleted;
                model.IsGift = item.IsGift;
                model.IsGiveaway = item.IsGiveaway;
                model.IsInOperation = item.IsInOperation;
                model.IsNewAdd = item.IsNewAdd;
                model.Ispromonum = item.Ispromonum;
                model.IsSatisfyGiveaway = item.IsSatisfyGiveaway;
                model.IsStop = item.IsStop;
                model.JPrice = item.JPrice;
                model.LightTotal = item.LightTotal;
                model.Merged = item.Merged;
                model.MinPrice = item.MinPrice;
                model.ModifiedTime = item.ModifiedTime;
                model.NamePy = item.NamePy;
                model.OldCount = item.OldCount;
                model.OldDiscount = item.OldDiscount;
                model.OldPrice = item.OldPrice;
                model.OrderBillId = item.OrderBillId;
                model.PromoVchCode = item.PromoVchCode;
                model.P_BarCode = item.P_BarCode;
                model.ParID = item.ParID;
                model.Price = item.Price;
                model.ProduceDate = item.ProduceDate;
                model.PromoDlyOrder = item.PromoDlyOrder;
                model.PromoName = item.PromoName;
                // PromoVchCode is copied a second time here with the same value, which leaves the
                // result unchanged.
                model.PromoVchCode = item.PromoVchCode;
                model.Prop1Id = item.Prop1Id;
                model.Prop1Name = item.Prop1Name;
                model.Prop2Id = item.Prop2Id;
                model.Prop2Name = item.Prop2Name;
                model.Prop3Id = item.Prop3Id;
                model.Prop3Name = item.Prop3Name;
                model.ProtectDays = item.ProtectDays;
                model.PTypeSkuList = item.PTypeSkuList;
                model.PTypeUnitSkuList = item.PTypeUnitSkuList;
                model.RetailTotal = item.RetailTotal;
                model.SalePrice = item.SalePrice;
                model.ShortName = item.ShortName;
                model.SkuId = item.SkuId;
                model.SnEnabled = item.SnEnabled;
                model.Snno = item.Snno;
                model.SpenPriceNum = item.SpenPriceNum;
                model.Standard = item.Standard;
                model.Type = item.Type;
                model.TypeID = item.TypeID;
                model.Unit = item.Unit;
                model.Unit1 = item.Unit1;
                model.UnitRate = item.UnitRate;
                model.UserCode = item.UserCode;
                model.VisBtn = item.VisBtn;
                model.VisValue = item.VisValue;
                model.IsWeight = item.IsWeight;
                model.Pic_url = item.Pic_url;
                result.Add(model);
            }
            return result;
        }
        #endregion
    }

}
