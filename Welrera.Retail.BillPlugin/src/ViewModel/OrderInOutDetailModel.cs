/*
 * Shows one in/out stock bill's detail lines so the user can enter this time's quantities, then
 * uploads the bill when the user confirms. The constructor stamps the bill with the current user,
 * copies its header fields into bindable properties, builds the commands and sets up as many as
 * three product property columns. InitOrderDetailData fetches the full bill on a background task.
 * LoadOrderDetailData replaces the held bill with the server's copy, and BindOrderData turns its
 * lines into the DlyorderList rows the grid shows. A double-click on a count cell edits CurrAssQty
 * on a row; DoCheckCommand checks those quantities, writes them back onto the bill through
 * SaveTransBill and reports the outcome through the callback.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Services.Core.Utils;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class OrderInOutDetailModel : SelectorBaseViewModel
    {
        /// <summary>
        /// callBack runs only after a successful save. The detail rows are not loaded here:
        /// InitOrderDetailData must run before DoCheckCommand, whose loop reads DlyorderList, and
        /// DlyorderList stays null until BindOrderData sets it.
        /// </summary>
        public OrderInOutDetailModel(TransBillEntity bill, Action<UInt64> callBack)
        {
            this.orderInout = bill;
            // The bill gets the signed-in user's ID as its input number before anything else reads
            // it, so SaveTransBill uploads the current user rather than any value the bill arrived
            // with.
            orderInout.inputNo = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.UserID);
            this.callback = callBack;
            InitMainPage();
            RegisterMVVMCommand();
            SetProp();
        }
        void InitMainPage()
        {
            // Header fields are copied once, from the bill passed in. LoadOrderDetailData later
            // replaces the bill, but BindOrderData does not refresh these, so the page keeps the
            // values from construction.
            this.Date = orderInout.date;
            Number = orderInout.number;
            Summary = orderInout.summary;
            Comment = orderInout.comment;
            StoreName = CurrentAuthHelper.CurrentUser.StoreName;
            // For this vchtype the two quantity column headings switch from the default arrival
            // wording (due to arrive, already arrived) to the outgoing wording (due out, already
            // out). Every other type keeps the defaults set on the fields.
            if (orderInout.vchtype == 198)
            {
                HadText = "已出数量";
                ShouldText = "应出数量";
            }
        }
        /// <summary>
        /// 商品属性设置
        /// </summary>
        public void SetProp()
        {
            // The property definitions are fetched per company. All three columns are first reset
            // to collapsed with empty titles, so a null or empty result leaves them hidden.
            PtypeBiz bizptypeProp = new PtypeBiz(CurrentAuthHelper.CurrentUser.CompanyID);
            var prop = bizptypeProp.GetPTypePropEntities();
            Prop1Enabled = Visibility.Collapsed;
            Prop2Enabled = Visibility.Collapsed;
            Prop3Enabled = Visibility.Collapsed;
            Prop1Title = string.Empty;
            Prop2Title = string.Empty;
            Prop3Title = string.Empty;
            if (prop == null || prop.Count == 0)
            {

            }
            else
            {
                int i = 0;
                // Entries map by position onto the three slots, and anything past the third is
                // ignored. For example, take two entries where only the first is enabled: column 1
                // shows with the first title, column 2 gets its title but stays collapsed, and
                // column 3 stays collapsed and blank.
                foreach (var item in prop)
                {
                    if (i == 0)
                    {
                        Prop1Enabled = item.Enabled ? Visibility.Visible : Visibility.Collapsed;
                        Prop1Title = item.Title;
                    }
                    else if (i == 1)
                    {
                        Prop2Enabled = item.Enabled ? Visibility.Visible : Visibility.Collapsed;
                        Prop2Title = item.Title;
                    }
                    else if (i == 2)
                    {
                        Prop3Enabled = item.Enabled ? Visibility.Visible : Visibility.Collapsed;
                        Prop3Title = item.Title;
                    }
                    i++;
                }
            }
        }


        #region 数据

        /// <summary>
        /// 兼容原来的DataGrid来实现单元格双击事件
        /// </summary>
        public DataGrid dataGrid = null;

        /// <summary>
        /// Set by the constructor and called after a successful save with either the bill's vchcode
        /// or 0.
        /// </summary>
        Action<UInt64> callback = null;
        #endregion

        #region 属性

        /// <summary>
        /// 出入库单据
        /// </summary>
        private TransBillEntity orderInout;

        /// <summary>
        /// 当前门店名称
        /// </summary>
        private string stroeName;

        /// <summary>
        /// 日期
        /// </summary>
        private DateTime date;

        /// <summary>
        /// 单号
        /// </summary>
        private string number = string.Empty;

        /// <summary>
        /// 应选数量
        /// </summary>
        private string shouldText = "应到数量";

        /// <summary>
        /// Heading for the quantity-due column; InitMainPage replaces it with the outgoing wording
        /// for one vchtype.
        /// </summary>
        public string ShouldText
        {
            get { return shouldText; }
            set
            {
                shouldText = value;
                RaisePropertyChanged("ShouldText");
            }
        }
        /// <summary>
        /// 已选数量
        /// </summary>
        private string hadText = "已到数量";

        public string HadText
        {
            get { return hadText; }
            set
            {
                hadText = value;
                RaisePropertyChanged("HadText");
            }
        }
        /// <summary>
        /// 经办人名称
        /// </summary>
        private string etype = string.Empty;

        /// <summary>
        /// 摘要
        /// </summary>
        private string summary = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        private string comment = string.Empty;
        /// <summary>
        /// 总金额
        /// </summary>
        private decimal total;
        /// <summary>
        /// 总数量
        /// </summary>
        private decimal totalNumber;
        /// <summary>
        /// Row currently selected in the grid. AlterCount edits this row, and BindOrderData moves
        /// the selection to the first row after each load that returns lines.
        /// </summary>
        private DlyOtherObShowEntity dlySelectedItem;
        /// <summary>
        /// Display copies of the bill's detail lines, kept as objects separate from
        /// orderInout.DlyOthers. Quantity edits stay here until SaveTransBill copies CurrAssQty
        /// back by matching Dlyorder.
        /// </summary>
        private ObservableCollection<DlyOtherObShowEntity> dlyorderList;
        private List<TransBillEntity> orderList;

        /// <summary>
        /// 属性1
        /// </summary>
        private string prop1Title;

        /// <summary>
        /// 属性2
        /// </summary>
        private string prop2Title;

        /// <summary>
        /// 属性3
        /// </summary>
        private string prop3Title;

        /// <summary>
        /// 属性1可见性
        /// </summary>
        private Visibility prop1Enabled = Visibility.Visible;

        /// <summary>
        /// 属性2可见性
        /// </summary>
        private Visibility prop2Enabled = Visibility.Visible;

        /// <summary>
        /// 属性3可见性
        /// </summary>
        private Visibility prop3Enabled = Visibility.Visible;

        public string StoreName
        {
            get { return stroeName; }
            set
            {
                stroeName = value;
                RaisePropertyChanged("StoreName");
            }
        }

        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                RaisePropertyChanged("Number");
            }
        }

        /// <summary>
        /// Display name of the chosen employee, set only by OpenEtype. The bill itself carries the
        /// employee's ID in etypeid.
        /// </summary>
        public string Etype
        {
            get { return etype; }
            set
            {
                etype = value;
                RaisePropertyChanged("Etype");
            }
        }

        public string Summary
        {
            get { return summary; }
            set
            {
                summary = value;
                RaisePropertyChanged("Summary");
            }
        }

        public string Comment
        {
            get { return comment; }
            set
            {
                comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        public DateTime Date
        {
            get { return date; }
            set
            {
                date = value;
                RaisePropertyChanged("Date");
            }
        }
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal Total
        {
            get { return total; }
            set
            {
                total = value;
                RaisePropertyChanged("Total");
            }
        }

        /// <summary>
        /// Sum of Qty over all detail lines, set by BindOrderData. It reflects the server
        /// quantities, not the CurrAssQty values edited in the grid.
        /// </summary>
        public decimal TotalNumber
        {
            get { return totalNumber; }
            set
            {
                totalNumber = value;
                RaisePropertyChanged("TotalNumber");
            }
        }

        public DlyOtherObShowEntity DlySelectedItem
        {
            get { return dlySelectedItem; }
            set
            {
                dlySelectedItem = value;
                RaisePropertyChanged("DlySelectedItem");
            }
        }
        public ObservableCollection<DlyOtherObShowEntity> DlyorderList
        {
            get { return dlyorderList; }
            set
            {
                dlyorderList = value;
                RaisePropertyChanged("DlyorderList");
            }
        }
        public List<TransBillEntity> OrderList
        {
            get { return orderList; }
            set
            {
                orderList = value;
                RaisePropertyChanged("OrderList");
            }
        }
        public string Prop1Title
        {
            get
            {
                return prop1Title;
            }
            set
            {
                prop1Title = value;
                RaisePropertyChanged("Prop1Title");
            }
        }
        public string Prop2Title
        {
            get
            {
                return prop2Title;
            }
            set
            {
                prop2Title = value;
                RaisePropertyChanged("Prop2Title");
            }
        }
        public string Prop3Title
        {
            get
            {
                return prop3Title;
            }
            set
            {
                prop3Title = value;
                RaisePropertyChanged("Prop3Title");
            }
        }

        public Visibility Prop1Enabled
        {
            get
            {
                return prop1Enabled;
            }
            set
            {
                prop1Enabled = value;
                RaisePropertyChanged("Prop1Enabled");
            }
        }

        public Visibility Prop2Enabled
        {
            get
            {
                return prop2Enabled;
            }
            set
            {
                prop2Enabled = value;
                RaisePropertyChanged("Prop2Enabled");
            }
        }

        public Visibility Prop3Enabled
        {
            get
            {
                return prop3Enabled;
            }
            set
            {
                prop3Enabled = value;
                RaisePropertyChanged("Prop3Enabled");
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// Bound to double-clicks on grid cells. The parameter's string form names the column, and
        /// only "Count" opens an editor.
        /// </summary>
        public RelayCommand<object> DoubleClickCellCommand { get; set; }
        public RelayCommand<object> EnterEtypCodeCommand { get; private set; }
        public RelayCommand<object> DoCheckCommand { get; private set; }
        public RelayCommand<object> CancelCommand { get; set; }

        #endregion

        #region 异步

        private delegate void DeliverOrderData(bool isCompleted);
        private delegate void ShowOrderData(bool isCompleted);

        #endregion

        /// <summary>
        /// 调用核心网查询订单详细
        /// </summary>
        /// <param name="para"></param>
        public void InitOrderDetailData(GetTransBillDetailRequest para = null)
        {
            // The loading tip opens on the calling thread. It is closed in the continuation, which
            // runs after the background load whether the load succeeded or threw.
            TipMessageManager.ShowLoading("正在加载订单", true);
            try
            {
                // With no request given, one is built from the held bill's vchcode and the current
                // store ID. A caller can pass its own request instead.
                if (para == null)
                {
                    para = new GetTransBillDetailRequest();
                    para.Vchcode = orderInout.vchcode.ToString();
                    para.Storeid = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID);
                }
                // The surrounding try/catch covers only building the request and starting the
                // task. Exceptions thrown inside LoadOrderDetailData stay in the task and never
                // reach this catch.
                Task.Factory
                    .StartNew(() =>
                    {
                        LoadOrderDetailData(para);
                    })
                    .ContinueWith(t =>
                    {
                        // CheckBeginInvokeOnUI moves the close onto the UI thread when the
                        // continuation is not already running there.
                        DispatcherHelper.CheckBeginInvokeOnUI(new Action(delegate { TipMessageManager.CloseLoading(true); }));
                        // Reading t.Exception marks a fault from the load as observed; the value
                        // is not used further.
                        var x = t.Exception;
                    });
            }
            catch (Exception e)
            {
                TipMessageManager.ShowMessage("获取订单明细出错!" + e.Message);
                Loger.WriteErrorLog("获取订单明细出错，原因：", e);
            }
        }

        /// <summary>
        /// 加载订单明细
        /// </summary>
        /// <param name="para"></param>
        private bool LoadOrderDetailData(GetTransBillDetailRequest para)
        {
            // When the server cannot be reached, nothing is fetched and the held bill and rows
            // stay as they were. InitOrderDetailData does not use the returned flag.
            if (ClientUtils.ServerConnected())
            {
                GetTransBillDetailQuery query = new GetTransBillDetailQuery();
                // The held bill is replaced by the server's copy, so later edits and SaveTransBill
                // work on the fetched object and its DlyOthers lines.
                orderInout = query.OnlineExcute(para);
                BindOrderData();
            }
            else
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// 绑定订单信息到页面
        /// </summary>
        public void BindOrderData()
        {
            // A null bill or a null line list leaves the previous totals and rows untouched.
            if (orderInout != null && orderInout.DlyOthers != null)
            {
                // Both totals come from the server quantities. With one line of Qty 2 at
                // RetailPrice 10 and one of Qty 3.5 at RetailPrice 4, TotalNumber is 5.5 and Total
                // is 2*10 + 3.5*4 = 34; each sum is passed through GetDecimalFormat(4).
                TotalNumber = orderInout.DlyOthers.Sum(x => x.Qty).GetDecimalFormat(4);
                Total = orderInout.DlyOthers.Sum(x => x.Qty * x.RetailPrice).GetDecimalFormat(4);
                var dlyList = DlyListToObList();
                // A new collection replaces the old one, so the grid rebinds through the
                // DlyorderList change notification rather than item by item.
                DlyorderList = new ObservableCollection<DlyOtherObShowEntity>(dlyList);
                InitIndex(DlyorderList);
                // Selecting the first row gives AlterCount a target right after loading. A bill
                // with no lines leaves the previous selection in place.
                if (DlyorderList != null && DlyorderList.Any())
                {
                    DlySelectedItem = DlyorderList.First();
                }
            }
        }

        /// <summary>
        /// Builds one display row per detail line, in bill order, copying fields one by one. Index
        /// counts from 1, and Total is recomputed as RetailPrice times Qty instead of copying
        /// RetailTotal. A field added to the line entity must also be added here, or it will be
        /// missing from the rows.
        /// </summary>
        private List<DlyOtherObShowEntity> DlyListToObList()
        {
            List<DlyOtherObShowEntity> dlyList = new List<DlyOtherObShowEntity>();
            int index = 1;
            foreach (var item in orderInout.DlyOthers)
            {
                DlyOtherObShowEntity dly = new DlyOtherObShowEntity()
                {
                    AssPrice = item.AssPrice,
                    AssQty = item.AssQty,
                    Brand = item.Brand,
                    BrandName = item.BrandName,
                    CurrAssQty = item.CurrAssQty,
                    Comment = item.Comment,
                    CurrQty = item.CurrQty,
                    Date = item.Date,
                    Dlyorder = item.Dlyorder,
                    FullBarcode = item.FullBarcode,
                    Index = index,
                    ModifiedTime = item.ModifiedTime,
                    PFullname = item.PFullname,
                    Pic_Url = item.Pic_Url,
                    PName = item.PName,
                    Price = item.Price,
                    Prop1 = item.Prop1,
                    Prop1Name = item.Prop1Name,
                    Prop2 = item.Prop2,
                    Prop2Name = item.Prop2Name,
                    Prop3 = item.Prop3,
                    Prop3Name = item.Prop3Name,
                    ProtectDays = item.ProtectDays,
                    PropEnabled = item.PropEnabled,
                    PTypeArea = item.PTypeArea,
                    PTypeCode = item.PTypeCode,
                    PTypeId = item.PTypeId,
                    PTypeStandard = item.PTypeStandard,
                    PTypeType = item.PTypeType,
                    PTypeUnit = item.PTypeUnit,
                    PTypeWeight = item.PTypeWeight,
                    Qty = item.Qty,
                    Redword = item.Redword,
                    RetailPrice = item.RetailPrice,
                    RetailTotal = item.RetailTotal,
                    SkuId = item.SkuId,
                    SNEnabled = item.SNEnabled,
                    SourceDlyorder = item.SourceDlyorder,
                    SourceVchcode = item.SourceVchcode,
                    StoreId = item.StoreId,
                    ToAssQty = item.ToAssQty,
                    ToQty = item.ToQty,
                    Total = item.RetailPrice * item.Qty,
                    Unit = item.Unit,
                    UnitRate = item.UnitRate,
                    Urate0 = item.Urate0,
                    Urate1 = item.Urate1,
                    Urate2 = item.Urate2,
                    Vchcode = item.Vchcode
                };
                index++;
                dlyList.Add(dly);
            }
            return dlyList;
        }

        /// <summary>
        /// Numbers the rows 1, 2, 3 in list order. On a freshly built list this gives the same
        /// numbers DlyListToObList already set.
        /// </summary>
        private void InitIndex(IList<DlyOtherObShowEntity> dlyList)
        {
            int index = 1;
            foreach (DlyOtherObShowEntity dly in dlyList)
            {
                dly.Index = index++;
            }
        }


        #region 保存
        /// <summary>
        /// Pushes the page's edits onto the held bill and uploads it as a single batch entry tagged
        /// with the current user's ID; the response tells DoCheckCommand whether everything was
        /// accepted. Any exception is rethrown as a new Exception carrying only the original
        /// message, which DoCheckCommand then shows and logs.
        /// </summary>
        private CentralApiSdk.Response.TransBillsConfirmResponse SaveTransBill()
        {
            var response = new CentralApiSdk.Response.TransBillsConfirmResponse();
            try
            {
                TransOrderConfirmBiz biz = new TransOrderConfirmBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID);
                List<SyncUploadDataEntity<TransBillEntity>> syncUploadDataList = new List<SyncUploadDataEntity<TransBillEntity>>();
                List<ulong> ids = new List<ulong>();
                // The header values edited on the page, plus the store and user names of the
                // signed-in user, overwrite the bill's own values before upload.
                orderInout.comment = Comment;
                orderInout.summary = Summary;
                orderInout.date = Date;
                orderInout.StoreName = CurrentAuthHelper.CurrentUser.StoreName;
                orderInout.InputFullName = CurrentAuthHelper.CurrentUser.UserName;
                //设置其他相关信息
                foreach (var item in orderInout.DlyOthers)
                {
                    // Rows are matched to lines by Dlyorder, and the first matching row wins. Only
                    // CurrAssQty is copied; a line with no matching row keeps the value it already
                    // had.
                    var dlyOther = DlyorderList.Where(x => x.Dlyorder == item.Dlyorder).FirstOrDefault();
                    if (dlyOther != null)
                    {
                        item.CurrAssQty = dlyOther.CurrAssQty;
                    }
                }
                syncUploadDataList.Add(new SyncUploadDataEntity<TransBillEntity>()
                {
                    ETypeID = CurrentAuthHelper.CurrentUser.UserID,
                    Data = new List<TransBillEntity>() { orderInout }
                });
                response = biz.SaveData(syncUploadDataList);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return response;
        }
        #endregion

        #region 表格双击事件

        /// <summary>
        /// 修改数量
        /// </summary>
        private void AlterCount(string type)
        {
            // The dialog title is a fixed prefix plus type, so the "Count" cell gives the heading
            // for editing this time's quantity.
            string title = "修改本次" + type;
            // With no row selected, nothing opens.
            if (DlySelectedItem == null)
                return;
            // The dialog starts from the selected row's CurrAssQty, passed through
            // GetDecimalFormat(2).
            PtypeShowEntity ptype = new PtypeShowEntity()
            {
                Count = DlySelectedItem.CurrAssQty.GetDecimalFormat(2)
            };
            ModifyQuantityNew win = new ModifyQuantityNew(ptype, type, (arg) =>
            {
                // A null result leaves the row unchanged, but focus still returns to the grid.
                if (arg != null)
                {
                    DlySelectedItem.CurrAssQty = arg.Count;
                    // The row with the same Dlyorder in DlyorderList is updated as well; that
                    // collection is what SaveTransBill reads when copying quantities back.
                    var dly = DlyorderList.Where(x => x.Dlyorder == DlySelectedItem.Dlyorder).First();
                    if (dly!=null)
                    {
                        dly.CurrAssQty = arg.Count;
                    }
                }
                // The view must assign dataGrid before a dialog closes, because both callbacks
                // refocus it.
                dataGrid.Focus();
            }, VchTypes.AllBill, true);
            PopWindowHelperNew.PopWindow(win, 418d, 348d, title, (arg) =>
            {
                dataGrid.Focus();
            }, false, null);
        }

        #endregion


        #region 命令

        /// <summary>
        /// Creates the four commands. The constructor calls this before any detail load, so the
        /// commands exist for binding even while DlyorderList is still null.
        /// </summary>
        private void RegisterMVVMCommand()
        {
            DoubleClickCellCommand = new RelayCommand<object>(ars =>
            {
                switch (ars.ToString())
                {
                    case "Count":
                        AlterCount("数量");
                        break;
                }
            });

            CancelCommand = new RelayCommand<object>((arv) =>
            {
                DoClose();
            });

            // Opens the employee selector with no filter text.
            EnterEtypCodeCommand = new RelayCommand<object>((arg) =>
            {
                OpenEtype("");
            });

            DoCheckCommand = new RelayCommand<object>((arg) =>
            {
                try
                {
                    //出入库计划单保存权限
                    bool hasPerssion = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2204);
                    if (!hasPerssion)
                    {
                        TipMessageManager.ShowMessage("您没有保存出入库计划单的权限！");
                        return;
                    }
                    // Two checks run over every row. IsHaveCurrQty becomes true if any row has a
                    // nonzero CurrAssQty, and IsSure stays true only if every row's CurrAssQty
                    // equals AssQty - ToAssQty. For example, AssQty 10 and ToAssQty 4 call for
                    // CurrAssQty 6; a row entered as 5 makes IsSure false but still allows the
                    // save.
                    bool IsHaveCurrQty = false;
                    bool IsSure = true;
                    foreach (var item in DlyorderList)
                    {
                        if (item.CurrAssQty != 0)
                        {
                            IsHaveCurrQty = true;
                        }
                        if (item.AssQty - item.ToAssQty != item.CurrAssQty)
                        {
                            IsSure = false;
                        }
                    }
                    // If no row has a nonzero quantity, which includes an empty list, nothing is
                    // saved.
                    if (!IsHaveCurrQty)
                    {
                        TipMessageManager.ShowMessage("单据保存需要填写本次数量！");
                        return;
                    }
                    var response = SaveTransBill();
                    // Any result other than AllSuccessed shows the first failure's message, and
                    // the callback is not called.
                    if (response.ResultType != CentralApiSdk.Domain.SyncResultType.AllSuccessed)
                    {
                        TipMessageManager.ShowStockMessage(response.FailedList.First().SyncMessage);
                    }
                    else
                    {
                        TipMessageManager.ShowMessage("保存成功");
                        // The callback gets the bill's vchcode when every row was filled to its
                        // remaining amount, and 0 for a partial save.
                        if (IsSure)
                        {
                            callback(orderInout.vchcode);
                        }
                        else
                        {
                            callback(0);
                        }
                        MessagerManager.SendMessage(new Common.Message.MainMessage() { Type = Common.Message.MessageType.CloseLeftLoaing, Sender = false });
                    }
                }
                catch (Exception e)
                {
                    TipMessageManager.ShowMessage("保存失败：" + e.Message);
                    Loger.WriteErrorLog("保存出入库计划单出错：" + e.Message);
                }

            });
        }
        #endregion

        #region 功能函数

        /// <summary>
        /// 打开营业员选择
        /// </summary>
        public void OpenEtype(string filter, Type typeUI = null)
        {
            // Only an EmployeeEntity result is applied: its FullName goes to Etype and its ID,
            // converted, goes to the bill's etypeid. Any other result changes nothing, but focus
            // still returns to the grid.
            EmployeeSelectorNew win = new EmployeeSelectorNew(filter, (arg) =>
            {
                if (arg is EmployeeEntity)
                {
                    EmployeeEntity emp = arg as EmployeeEntity;
                    Etype = emp.FullName;
                    orderInout.etypeid = Convert.ToUInt64(emp.ID);
                }
                dataGrid.Focus();
            });
            // typeUI is passed straight through to the popup helper, and the close callback does
            // nothing.
            PopWindowHelperNew.PopWindow(win, 700d, 400d, "营业员选择", (arg) =>
            {

            }, false, typeUI);
        }


        #endregion

    }
}
