/*
 * Runs a dialog in which a member spends the remaining uses stored on a prepaid count card. The
 * constructor fills the header from the member and from the current salesperson, sets up the
 * product spec columns and registers the commands. The caller then calls InitCardDetailInfo, which
 * fetches the card items and builds two lists side by side: the grid rows in CardDetails and a
 * cache of local product records. The user enters a use count for each row through AlterCount.
 * DoCheckCommand checks the counts, asks for the member password if the card has one, and calls
 * SaveCardSettle, which builds a settle request and a retail order and submits them. The view must
 * assign dataGrid before the salesperson picker or the count editor is used, because both call
 * Focus on it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.Action;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 会员次卡消费视图模型
    /// </summary>
    public class VipCardNumberConsumeViewModel : SelectorBaseViewModel
    {

        #region 构造

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="vip"></param>
        public VipCardNumberConsumeViewModel(CustomerEntity vip, Action<bool> callBack)
        {
            // The customer is assigned first because InitMainPage reads it. The commands are
            // registered last, after the header and spec columns are set.
            customer = vip.Clone() as CustomerEntity;
            this.callback = callBack;
            InitMainPage();
            SetProp();
            RegisterMVVMCommand();
        }
        /// <summary>
        /// 初始化主界面
        /// </summary>
        private void InitMainPage()
        {
            // This writes the field directly, so no VipName change notification is raised here,
            // unlike the other header values, which go through their setters.
            vipname = customer.CustomerName;
            Phone = customer.PhoneNumber;
            CardId = customer.CardNumber;
            CardTypeName = customer.CardName;
            CardDetails = new ObservableCollection<CardNumberInfoShowEntity>();
            // The salesperson defaults to the employee currently selected in the main retail view.
            // If there is none, Etype stays empty and etypeid stays null, and
            // CreateCardSettleOrderModel turns null into an empty ETypeId.
            if (RetailBaseViewModel.SelectedEmployeeEntity != null)
            {
                Etype = RetailBaseViewModel.SelectedEmployeeEntity.FullName;
                etypeid = RetailBaseViewModel.SelectedEmployeeEntity.ID;
            }
        }

        /// <summary>
        /// 加载卡详情
        /// </summary>
        /// <param name="para"></param>
        public void InitCardDetailInfo(GetVipMemberNumbersRequest para = null)
        {
            // A null para makes LoadCardDetailInfo build a request from the member's ID. Its bool
            // result is discarded, so a failed load leaves CardDetails as whatever collection it
            // held before.
            LoadCardDetailInfo(para);

        }

        #endregion



        #region 属性
        /// <summary>
        /// Holds the member used for this dialog. Its CustomerID, VipMemberId, ID and CustomerName
        /// feed the request, the order header, the detail comments and the customer display.
        /// </summary>
        private CustomerEntity customer = default(CustomerEntity);
        private string vipname = default(string);
        /// <summary>
        /// The salesperson ID, written by InitMainPage and OpenEtype and read only when the order
        /// header is built.
        /// </summary>
        private string etypeid = default(string);
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string VipName
        {
            get
            {
                return vipname;
            }
            set
            {
                vipname = value;
                RaisePropertyChanged("VipName");
            }
        }
        private string phone = default(string);
        /// <summary>
        /// 会员电话
        /// </summary>
        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
                RaisePropertyChanged("Phone");
            }
        }

        private string cardId = default(string);
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string CardId
        {
            get
            {
                return cardId;
            }
            set
            {
                cardId = value;
                RaisePropertyChanged("CardId");
            }
        }
        /// <summary>
        /// 营业员
        /// </summary>
        public string Etype
        {
            get
            {
                return etype;
            }
            set
            {
                etype = value;
                RaisePropertyChanged("Etype");
            }
        }

        string cardTypeName = string.Empty;
        /// <summary>
        /// 次卡类型
        /// </summary>
        public string CardTypeName
        {
            get
            {
                return cardTypeName;
            }
            set
            {
                cardTypeName = value;
                RaisePropertyChanged("CardTypeName");
            }
        }

        /// <summary>
        /// Must be set by the view before the count editor or the salesperson picker opens, because
        /// their callbacks call Focus on it with no null check.
        /// </summary>
        public DataGrid dataGrid = null;

        private decimal totalNumber = decimal.Zero;
        /// <summary>
        /// 使用次数合计
        /// </summary>
        public decimal TotalNumber
        {
            get
            {
                return totalNumber;
            }
            set
            {
                totalNumber = value;
                RaisePropertyChanged("TotalNumber");
            }
        }

        /// <summary>
        /// Holds one product record for each row added to CardDetails, in the same step. Each
        /// record carries its card item's NumberItemId, so CreateCardSettleModelDetail can map a
        /// row back to its product.
        /// </summary>
        private IList<PtypeShowEntity> localPtypeList;
        /// <summary>
        /// 缓存本地商品列表
        /// </summary>
        private IList<PtypeShowEntity> LocalPtypeList
        {
            get { return localPtypeList; }
            set { localPtypeList = value; }
        }


        /// <summary>
        /// The row the count editor changes. BindOrderData preselects the first row, so the editor
        /// has a target before the user clicks anything.
        /// </summary>
        private CardNumberInfoShowEntity cardInfoSelectedItem = default(CardNumberInfoShowEntity);
        /// <summary>
        /// 卡详情选中项
        /// </summary>
        public CardNumberInfoShowEntity CardInfoSelectedItem
        {
            get
            {
                return cardInfoSelectedItem;
            }
            set
            {
                cardInfoSelectedItem = value;
                RaisePropertyChanged("CardInfoSelectedItem");
            }
        }


        private ObservableCollection<CardNumberInfoShowEntity> cardDetails = default(ObservableCollection<CardNumberInfoShowEntity>);
        /// <summary>
        /// 卡详情
        /// </summary>
        public ObservableCollection<CardNumberInfoShowEntity> CardDetails
        {
            get
            {
                return cardDetails;
            }
            set
            {
                cardDetails = value;
                RaisePropertyChanged("CardDetails");
            }
        }


        private string prop1Title = default(string);
        /// <summary>
        /// 规格维度1
        /// </summary>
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
        private string prop2Title = default(string);
        /// <summary>
        /// 规格维度2
        /// </summary>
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
        private string prop3Title = default(string);
        /// <summary>
        /// 规格维度3
        /// </summary>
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
        /// <summary>
        /// All three spec columns start hidden; SetProp decides which ones show.
        /// </summary>
        private Visibility prop1Enabled = Visibility.Collapsed;
        /// <summary>
        /// 规格维度1可见性
        /// </summary>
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
        private Visibility prop2Enabled = Visibility.Collapsed;
        /// <summary>
        /// 规格维度2可见性
        /// </summary>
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
        private Visibility prop3Enabled = Visibility.Collapsed;
        /// <summary>
        /// 规格维度3可见性
        /// </summary>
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
        /// <summary>
        /// Called only after a successful save, with NeedPrint as its argument. Cancelling never
        /// calls it.
        /// </summary>
        private Action<bool> callback = default(Action<bool>);
        /// <summary>
        /// Starts as true, so the caller is asked to print unless the view clears this flag.
        /// </summary>
        private bool needPrint = true;
        private string etype = string.Empty;
        public bool NeedPrint { get { return needPrint; } set { needPrint = value; RaisePropertyChanged("NeedPrint"); } }
        #endregion

        #region 事件

        #region 双击单元格
        /// <summary>
        /// （修改单元格值）
        /// </summary>
        public RelayCommand<object> DoubleClickCellCommand { get; set; }
        #endregion

        /// <summary>
        /// 输入营业员命令
        /// </summary>
        public RelayCommand<object> EnterEtypCodeCommand { get; private set; }
        /// <summary>
        /// 结算命令
        /// </summary>
        public RelayCommand<object> DoCheckCommand { get; private set; }
        /// <summary>
        /// 取消命令
        /// </summary>
        public RelayCommand<object> CancelCommand { get; set; }




        #endregion

        #region 事件处理方法


        /// <summary>
        /// 初始化选择
        /// </summary>
        private void InitIndex(IList<CardNumberInfoShowEntity> dlyList)
        {
            // Numbers the rows from 1 in list order, so three rows get 1, 2 and 3. AlterCount
            // finds the edited row by this Index.
            int index = 1;
            foreach (var model in dlyList)
            {
                model.Index = index++;
            }
        }

        /// <summary>
        /// 查询会员卡值值详情
        /// </summary>
        /// <returns></returns>
        private bool LoadCardDetailInfo(GetVipMemberNumbersRequest para)
        {
            // The default request carries only VipCardId. Convert.ToUInt64 throws if CustomerID
            // cannot be converted to an unsigned 64-bit number.
            if (para == null)
            {
                para = new GetVipMemberNumbersRequest();
                para.VipCardId = Convert.ToUInt64(customer.CustomerID);
            }
            var cardDetailsQuery = new GetVipCardInfoQuery();
            var response = cardDetailsQuery.OnlineExcute(para);
            // If the response or its item list is null, the method returns false and leaves the
            // current rows and cache as they are.
            if (response == null || response.VipNumInfo == null)
            {
                return false;
            }
            BindOrderData(response.VipNumInfo);
            return true;
        }

        /// <summary>
        /// 绑定次卡详情
        /// </summary>
        /// <param name="infos"></param>
        public void BindOrderData(IList<VipNumbersInfo> infos)
        {
            // Both lists are replaced rather than appended to, so a reload rebuilds them from
            // scratch. The CardDetails setter raises a change notification, so the grid rebinds.
            LocalPtypeList = new List<PtypeShowEntity>();
            CardDetails = new ObservableCollection<CardNumberInfoShowEntity>();
            PtypeDAL pdal = new PtypeDAL(CurrentAuthHelper.CurrentUser.CompanyID);
            // Items with no remaining uses are skipped. An item with NowNumbers 0 never appears in
            // the grid.
            foreach (var info in infos.Where(x => x.NowNumbers > 0))
            {
                // CastNumbers starts at 0, so nothing is spent until the user edits a row.
                // NowTotal is passed through GetDecimalFormat with 2 and NumberPrice with 4.
                var itemInfo = new CardNumberInfoShowEntity
                {
                    CastNumbers = 0,
                    NowNumbers = info.NowNumbers,
                    NowTotal = info.NowTotal.GetDecimalFormat(2),
                    NumberPrice = info.NumberPrice.GetDecimalFormat(4),
                    PtypeId = info.PTypeId,
                    SkuId = info.SkuId,
                    Unit = info.Unit,
                    NumberItemId = info.NumberItemId
                };
               
                // The local product is found by product ID, SKU and unit. If it is not found, the
                // item is left out of both lists, so it cannot be used in this dialog.
                var ptypeInfo = pdal.GetPTypeModelBySku(info.PTypeId.ToString(), info.SkuId.ToString(), info.Unit);
                if (ptypeInfo != null)
                {
                    itemInfo.Usercode = ptypeInfo.UserCode;
                    itemInfo.PFullName = ptypeInfo.FullName;
                    itemInfo.UnitName = ptypeInfo.Unit1;
                    itemInfo.URate = ptypeInfo.UnitRate;
                    itemInfo.Prop1Name = ptypeInfo.Prop1Name;
                    itemInfo.Prop2Name = ptypeInfo.Prop2Name;
                    itemInfo.Pic_url = ptypeInfo.Pic_url;
                    // NumberItemId is stamped on the product record so that two card items with
                    // the same product, SKU and unit still resolve to separate records later.
                    ptypeInfo.NumberItemId = info.NumberItemId;
                    LocalPtypeList.Add(ptypeInfo);
                    CardDetails.Add(itemInfo);
                }
            }
            // Rows are numbered after the filtering, so the indices have no gaps across the
            // displayed rows.
            InitIndex(this.CardDetails);

            if (CardDetails != null && CardDetails.Any())
            {
                CardInfoSelectedItem = CardDetails.First();
            }

        }


        /// <summary>
        /// 设置规格维度的标题和可见性
        /// </summary>
        public void SetProp()
        {
            // All three titles and visibilities are reset first, so a shorter or empty result
            // leaves nothing from an earlier call.
            var ptypeBiz = new PtypeBiz(CurrentAuthHelper.CurrentUser.CompanyID);
            var result = ptypeBiz.GetPTypePropEntities();
            this.Prop1Enabled = Visibility.Collapsed;
            this.Prop2Enabled = Visibility.Collapsed;
            this.Prop3Enabled = Visibility.Collapsed;
            this.Prop1Title = string.Empty;
            this.Prop2Title = string.Empty;
            this.Prop3Title = string.Empty;
            if (result == null || result.Count == 0)
            {
                return;
            }
            // The first three entries map to dimensions 1 to 3 in order, and any later entries are
            // ignored. For example, with two entries where the first is enabled and the second is
            // not, Prop1 is visible with its title, Prop2 is hidden but has its title, and Prop3
            // is hidden and empty.
            int i = 0;
            foreach (var prop in result)
            {
                if (i == 0)
                {
                    Prop1Enabled = prop.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop1Title = prop.Title;
                }
                else if (i == 1)
                {
                    Prop2Enabled = prop.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop2Title = prop.Title;
                }
                else if (i == 2)
                {
                    Prop3Enabled = prop.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop3Title = prop.Title;
                }
                i++;
            }
        }
        /// <summary>
        /// 集合类型转换
        /// </summary>
        /// <returns></returns>
        private List<CardNumberInfoShowEntity> DlyListToObList()
        {
            var resultList = new List<CardNumberInfoShowEntity>();
            return resultList;
        }

        /// <summary>
        /// 保存会员次卡消费
        /// </summary>
        private void SaveCardSettle()
        {
            // Throws on a row with too few uses left or on a missing payment subject;
            // DoCheckCommand catches both and shows the message. The steps run in order: rows
            // first, because the header total sums Body; then the header, because details copy its
            // ID; then the payment, which uses SettleTotal.
            var cardSettleReq = new VipMemberSettleNumbersRequest();
            var settlePtypes = new List<SettlePtypeInfo>();
            //有消费次数的才会保存
            var needSave = CardDetails.Where(x => x.CastNumbers>0).ToList();
          
            foreach (var item in needSave)
            {
                // The check runs before anything is submitted, so one row asking for more uses
                // than remain stops the whole save.
                if (item.NowNumbers < item.CastNumbers)
                {
                    throw new Exception(string.Format("商品{0}可用次数不足，请确认",item.PFullName));
                }
                // The charge is uses times the price per use. For example, 3 uses at 12.5 give
                // 37.50. It is written back to the row so that the detail lines use the same
                // amount.
                item.UseTotal = (item.CastNumbers * item.NumberPrice).GetDecimalFormat(2);
                var temp_Info = new SettlePtypeInfo()
                   {
                       PtypeId =item.PtypeId,
                       SkuId =item.SkuId,
                       PFullName=item.PFullName,
                       Prop1Value=item.Prop1Name,
                       Prop2Value=item.Prop2Name,
                       Unit=item.Unit,
                       UnitRate=item.URate,
                       UseNumbers=item.CastNumbers,
                       UseTotal=item.UseTotal
                   };
                // When a row spends all of its remaining uses, it is charged the full remaining
                // NowTotal instead of the product. For example, 3 uses at 33.3333 would give
                // 99.9999, but the charge becomes the remaining 100.00, so the whole value left on
                // that item is charged.
                if (item.NowNumbers == item.CastNumbers)//如果当前剩余数和消费数相等，则剩余数量置为0
                {
                    item.UseTotal = item.NowTotal;
                    temp_Info.UseTotal = item.NowTotal;
                }
                settlePtypes.Add(temp_Info);
            }
            // The request header takes the operator and store from the current user and the card
            // and member IDs from the customer. Each numeric conversion throws on a value that is
            // not numeric.
            cardSettleReq.OpName = CurrentAuthHelper.CurrentUser.UserName;
            cardSettleReq.StoreId =Convert.ToUInt64( CurrentAuthHelper.CurrentUser.StoreID);
            cardSettleReq.VipCardId = Convert.ToUInt64(customer.CustomerID);
            cardSettleReq.VipMemberId = Convert.ToUInt64(customer.VipMemberId);
            cardSettleReq.Body = settlePtypes;
            //生成模型数据
            var orderModel = new OrderShowEntity();
            orderModel.IsNumberCard = true;
            // The header must be built before the detail lines, because the details copy model.ID
            // and CompanyID from it.
            CreateCardSettleOrderModel(orderModel, cardSettleReq);
            CreateCardSettleModelDetail(orderModel, needSave);
            //结算科目
            orderModel.OrderPayments = new List<OrderPaymentsEntity>();
            // The payment subject is looked up by the name in the literal. Its single payment line
            // covers the whole SettleTotal, and VipcardAmount is set to the same amount.
            var orderPayModel = new PtypeBiz(CurrentAuthHelper.CurrentUser.CompanyID).GetPaymentByName("会员储值");
            if (orderPayModel == null)
            {
                throw new Exception("没有【会员储值】科目，不能进行会员消费，请检查并同步数据");
            }
            var opm = new OrderPaymentsEntity();
            opm.Id = Cuid.NewCuid();
            opm.OrderId = orderModel.ID;
            opm.PaymentTypeID = orderPayModel.ID;
            opm.CompanyID = orderModel.CompanyID;
            opm.Total = orderModel.SettleTotal;
            orderModel.OrderPayments.Add(opm);
            orderModel.VipcardAmount = orderModel.SettleTotal;
            // The request gets the same payment subject ID as the order's payment line.
            cardSettleReq.ATypeId =Convert.ToUInt64( orderPayModel.ID);
            customer.Points =decimal.One;
            var saveObj = new RetailSaveHintViewModel(orderModel, null, string.Empty,  false, customer, null, true, null);
            // On failure this method does nothing more: the dialog stays open and shows no message
            // of its own. On success it shows a message, switches the customer display to its
            // hint, closes the dialog and then calls the caller's callback.
            bool result = saveObj.SaveCardSettle(cardSettleReq);
            if (result)
            {
                TipMessageManager.ShowMessage("结算成功");
                SetCusScrenListInfo(false);
                DoClose();
                if (callback != null)
                {
                    callback.Invoke(NeedPrint);
                }
            }
        }

        /// <summary>
        /// 生成模型数据详细
        /// </summary>
        /// <param name="model">模型实体</param>
        /// <param name="needSave"></param>
        private void CreateCardSettleModelDetail(OrderShowEntity model,IList<CardNumberInfoShowEntity> needSave)
        {
          
            foreach (var item in needSave)
            {
                // Each row in needSave came from BindOrderData, which added its product record
                // with the same four keys, so the lookup pairs the row with that record.
                var temp = LocalPtypeList.SingleOrDefault(x => x.Id == item.PtypeId.ToString() && x.SkuId == item.SkuId.ToString() && x.Unit == item.Unit && x.NumberItemId==item.NumberItemId);
                
                // Counts are converted to base units. For example, 2 uses of a unit with UnitRate
                // 6 at NumberPrice 30 give Qty 12, Price 5, AssQty 2, AssPrice 30, and Total equal
                // to UseTotal, which is 60. Discount is 1 and DpTotal equals Total, so no discount
                // is recorded.
                var detalModel = new OrderDetailEntity
                {
                    ID = Cuid.NewCuid(),
                    CompanyID = model.CompanyID,
                    Prop1 = temp.Prop1Id,
                    Prop2 = temp.Prop2Id,
                    OrderID = model.ID,
                    PTypeID = item.PtypeId.ToString(),
                    SkuID = item.SkuId.ToString(),
                    Qty = item.CastNumbers * temp.UnitRate,
                    UnitRate = temp.UnitRate,
                    AssQty = item.CastNumbers,
                    Price = item.NumberPrice / temp.UnitRate,
                    AssPrice = item.NumberPrice,
                    Discount = decimal.One,
                    DpTotal = item.UseTotal,
                    Total = item.UseTotal,
                    Unit = item.Unit,
                    DisPrice = item.NumberPrice,
                    PTypeName = item.PFullName,
                    Comment=string.Format("会员【{0}】次卡消费",customer.CustomerName),
                    Snno = string.Empty,
                    Batchno = string.Empty,
                    Producedate = temp.ProduceDate,
                    Expirationdate = temp.ExpirationDate,
                    KTypeId=CurrentAuthHelper.CurrentUser.KTypeId,
                    IsCombo=false,
                    OrderComboID=string.Empty,
                    IsGift=false

                };
                model.OrderDetails.Add(detalModel);
            }
        }

        /// <summary>
        /// 生成订单模型单据
        /// </summary>
        private void CreateCardSettleOrderModel(OrderShowEntity model,VipMemberSettleNumbersRequest cardSettleReq)
        {
            // The new order ID is copied into each detail line and into the payment line. The
            // total is the sum of the request lines, including any row charged its full remaining
            // NowTotal.
            model.ID = Cuid.NewCuid();
            decimal total = cardSettleReq.Body.Sum(x => x.UseTotal);
            model.CompanyID = CurrentAuthHelper.CurrentUser.CompanyID;
            model.WorkID = CurrentAuthHelper.CurrentUser.WorkId;
            model.CreatorId = CurrentAuthHelper.CurrentUser.UserID;//制单人
            // A null salesperson ID becomes an empty string.
            model.ETypeId=etypeid == null?string.Empty:etypeid.ToString();
            model.CustomerId = customer.ID;//会员ID
            model.OrginalTotal = total;//原始应收
            model.Total =total;//优惠后应收
            // The original, discounted and settled totals are all equal, and every preference and
            // points field below is zero, so the order records no discount or points.
            model.SettleTotal = total;//优惠后实收
            model.CreateTime = DateTime.Now;//制单时间
            model.IsDraft = false;
            model.PrintTimes = 0;//打印次数
            model.Preference = decimal.Zero;
            model.InputPreference = decimal.Zero;//输入金额的优惠
            model.Discount = decimal.One;//单据折扣
            model.OrderType = (int)VchTypes.RetailBill;//次卡消费
            model.ReturnType = (int)ReturnTypeEnum.UnKnow;
            model.UploadStatus = (int)UploadStatusEnum.UnUpload;
            model.OriginalOrderID = string.Empty;//原单号
            model.BonusPoints = decimal.Zero;
            model.IntegralAmount = decimal.Zero;
            model.IntegralExchange = decimal.Zero;
            model.LocalNumber = string.Empty;
            model.VchCode = string.Empty;
            
           
        }

        /// <summary>
        /// 注册mvvmCommand
        /// </summary>
        private void RegisterMVVMCommand()
        {
            // The parameter is the binding name of the double-clicked cell. Only the Count column
            // opens the count editor; other columns are ignored.
            DoubleClickCellCommand = new RelayCommand<object>(ars =>
            {
                string cellName = ars.ToString();//单元Binding属性
                switch (cellName)
                {
                    case "Count":
                        AlterCount("消费次数");
                        break;
                    default:
                        break;
                }
            });
            //取消
            CancelCommand = new RelayCommand<object>(arv =>
            {
               // Closes the dialog without saving and without calling the callback.
               DoClose();
            });
            //输入营业员命令
            EnterEtypCodeCommand = new RelayCommand<object>(arg =>
            {
                // Opens the salesperson picker with an empty filter.
                OpenEtype("");
            });
            //结算
            DoCheckCommand = new RelayCommand<object>(arg =>
            {
               try
               {
                  
                   var checkResult = false;
                   // The save goes ahead only if some row has a nonzero CastNumbers. Otherwise the
                   // user is prompted and nothing is saved.
                   foreach (var item in CardDetails)
                   {
                       if (item.CastNumbers!=0)
                       {
                           checkResult = true;
                       }
                   }
                   if (!checkResult)
                   {
                       TipMessageManager.ShowMessage("保存需要填写本次消费数量！");
                       return;
                   }
                   // With a password, the input dialog's check stores its result in iscorrect, and
                   // the popup's close callback saves only if the result was true. That callback
                   // has its own try block because by then the outer try has already returned.
                   if (customer.HasPassWord)
                   {
                       var iscorrect=false;
                       var input = new InputStorePass((pas) =>
                          {
                              var vmb = new VipMemberBusiness();
                               // The server connection status is passed to the password check
                               // together with the member and the typed password.
                               var isOflineState =ClientUtils.ServerConnected();
                              var outputData = vmb.VipAuthenticationCipher(isOflineState, customer, pas);
                              iscorrect = outputData.CheckResult;
                              // Returns 1 for a correct password and 0 otherwise.
                              return Convert.ToInt32(iscorrect);
                          }, OperatorEventLogEnum.AuthIdentiCation, null);

                       PopWindowHelperNew.PopWindow(input, 540, 220, "会员密码", arge =>
                           {
                               if (iscorrect)
                               {
                                   try
                                   {
                                       SaveCardSettle();
                                   }
                                   catch (Exception ex)
                                   {
                                       TipMessageManager.ShowMessage("保存失败：" + ex.Message);
                                       Loger.WriteErrorLog("保存次卡消费失败：" + ex.Message);
                                   }
                               }
                           });
                   }
                   else
                   {
                       // Without a password the save runs at once, and any exception it throws is
                       // caught below.
                       SaveCardSettle();
                   }
                  
               }
               catch(Exception ex)
               {
                   TipMessageManager.ShowMessage("保存失败：" + ex.Message);
                   Loger.WriteErrorLog("保存次卡消费失败：" + ex.Message);
               }
                
            });

        }
        /// <summary>
        /// 营业员选择
        /// </summary>
        public void OpenEtype(string filter, Type typeUI = null)
        {
            // Etype and etypeid change only when the picker returns an EmployeeEntity. Any other
            // result keeps the current salesperson. typeUI is passed through to the popup.
            var sel = new EmployeeSelectorNew(filter, arg =>
            {
                //主窗口修改操作员
                if (arg is EmployeeEntity)
                {
                    var empEntity = arg as EmployeeEntity;
                    Etype = empEntity.FullName;
                    etypeid = empEntity.ID;
                }
                dataGrid.Focus();//选择营业员之后焦点改变，有可能是因为作用域和单据保存冲突
            });
            PopWindowHelperNew.PopWindow(sel, 700, 400, "营业员选择", arg =>
            {
                dataGrid.Focus();//选择营业员之后焦点改变，有可能是因为作用域和单据保存冲突
            },false,typeUI);

        }

        /// <summary>
        /// 数量修改 
        /// </summary>
        /// <param name="type"></param>
        private void AlterCount(string type)
        {
            // Returns without opening anything when no row is selected. The editor is seeded with
            // the row's current use count.
            string title = "修改本次" + type;
            if (CardInfoSelectedItem == null)
            {
                return;
            }

            var temp = new PtypeShowEntity() { Count = Convert.ToDecimal(CardInfoSelectedItem.CastNumbers).GetDecimalFormat(2) };
            var content = new ModifyQuantityNew(temp, "pos", true, false, tempModel =>
                {
                    if (tempModel != null)
                    {
                        // Convert.ToInt32 rounds a decimal to the nearest integer with ties going
                        // to the even one, so 2.5 becomes 2 and 3.5 becomes 4. No check against
                        // NowNumbers is made here; that check happens in SaveCardSettle.
                        CardInfoSelectedItem.CastNumbers = Convert.ToInt32(tempModel.Count);
                        // Index is unique across rows, so this finds the selected row itself, and
                        // its UseTotal is recomputed to show the new charge.
                        var first_item = CardDetails.Where(x => x.Index == CardInfoSelectedItem.Index).First();
                        if (first_item != null)
                        {
                            first_item.CastNumbers = Convert.ToInt32(tempModel.Count);
                            first_item.UseTotal = (first_item.CastNumbers * first_item.NumberPrice).
                                GetDecimalFormat(2);
                        }
                    }
                    // The customer display is refreshed even when the editor returns null.
                    SetCusScrenListInfo();
                 
                    dataGrid.Focus();
                }, VchTypes.AllBill, null);
            PopWindowHelperNew.PopWindow(content, 418, 348, title, arg =>
                {
                
                }, false);
        }
        /// <summary>
        /// 生成客显信息     
        /// </summary>
        private void SetCusScrenListInfo(bool isShow = true)
        {
            // The customer display's view model is static; when it is null there is no display and
            // the method does nothing.
            var s = CustomerScren.viewModel;
            if (s == null)
            {
                return;
            }
            // The display is reset before it is filled, so earlier entries do not stay on it.
            s.InitNewModels();
            // The true path lists only rows with uses entered, together with the member's name.
            // The false path, used after a successful save, zeroes the count, redraws and shows
            // the hint.
            if (isShow)
            {
                if (CardDetails == null) return;
                var cusDetails = CardDetails.Where(x => x.CastNumbers > 0);
                foreach (var it in cusDetails)
                {
                    if (string.IsNullOrWhiteSpace(it.Index.ToString()))
                    {
                        continue;
                    }
                    var temp = new ScrenPtypeShowEntity();
                    temp.clone(it);
                    s.setListInfo(temp);
                }
                s.SetCusScrenOtherInfo(CustomerName: customer.CustomerName);
                s.showPtype();
            }
            else
            {
                s.AllCount = decimal.Zero;
                s.showPtype();
                s.VisiHintStr = Visibility.Visible;
            }
           
        }
        #region Delegate

        delegate void ShowOrderData(bool isCompleted);
        delegate void DeliverOrderData(bool isCompleted);
       

        #endregion
        

        #endregion
    }
}
