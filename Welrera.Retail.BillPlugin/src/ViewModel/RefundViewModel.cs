/*
 * Drives a retail refund screen: it turns shortcut keys from KeyboardManager into button labels,
 * lets the user pick an earlier bill in a BillSelectorNew popup, and loads that bill's member,
 * employee, points, combos and lines through InitInfo. When the refund is saved, SetOrderEntity
 * stamps the order as a RetailBackBill tied to the loaded bill through orderid, and SetOrderCombos
 * writes combo rows from GetBillCombos. GetBillCombos is the combo list taken from the loaded bill
 * and trimmed by ClearCombo. The constructor also hooks key-change and sync-count callbacks and
 * starts an incremental order sync on a background task.
 */
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.Services.Core.Syncs;
using Welrera.Retail.Services.Core.Utils;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 退货模块
    /// </summary>
    public class RefundViewModel : RetailBaseViewModel
    {
        /// <summary>
        /// 存储开单套餐
        /// </summary>
        protected List<ComboShowEntity> GetBillCombos;

        /// <summary>
        /// 快捷键缓存
        /// </summary>
        private Dictionary<string, ShortcutEntity> dicShortcut = null;
        /// <summary>
        /// Holds the label text built as "退货调单|key" by GetAllShortut.
        /// </summary>
        private string backoutBill;
        /// <summary>
        /// 退货调单
        /// </summary>
        public string BackoutBill
        {
            get { return backoutBill; }
            set
            {
                backoutBill = value;
                RaisePropertyChanged("BackoutBill");
            }
        }

        /// <summary>
        /// Function-key table read from KeyboardManager; GetAllShortut looks for the entries
        /// "开单退货", "退货调单" and "结算".
        /// </summary>
        private Dictionary<string, ShortcutEntity> dicFunShortcut = null;
        private string billingShortcut;
        public string BillingShortcut
        {
            get { return billingShortcut; }
            set { billingShortcut = value;RaisePropertyChanged("BillingShortcut"); }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public RefundViewModel()        
        {
            // Labels are filled once here; RefundUpdateKeyAction below reruns the same method
            // whenever the keys change.
            GetAllShortut();            
            RegisterCommand();
            GetBillCombos = new List<ComboShowEntity>();
            // Marks this screen's vouchers as refund bills; SetOrderCombos compares orderType
            // against DraftRefund.
            orderType = VchTypes.RetailBackBill;
            KeyboardManager.Instance.RefundUpdateKeyAction = new Action(() => { GetAllShortut(); });
            // GetNoticesCount is registered under "retailback" before the sync starts, and the
            // sync runs on a task so the constructor does not wait for it.
            SyncOrderCont.AddAction("retailback", GetNoticesCount);
            Task.Factory.StartNew(() => new SyncOrderCont().IncrementSync());
        }

        /// <summary>
        /// 载入单据
        /// </summary>
        public RelayCommand<object> LoadBillCommand { get; private set; }

        /// <summary>
        /// 开单快捷键
        /// </summary>
        public RelayCommand<object> BillingCommand { get; private set; }

        /// <summary>
        /// 获取所有快捷键
        /// </summary>
        private void GetAllShortut()
        {
            dicShortcut = KeyboardManager.Instance.dicKey;
            dicFunShortcut = KeyboardManager.Instance.dicFunKey;
            // When both refund entries exist, the one met later in the dictionary's enumeration
            // decides CollectOrRefundTip ("应付" or "应退") and SettleKey.
            foreach (var item in dicFunShortcut.Keys)
            {
                if (item == "开单退货")
                {
                    BillingShortcut =string.Format("开单|{0}", dicFunShortcut[item].KeyTxt);
                    CollectOrRefundTip = "应付";
                    SettleKey = string.Format("结算|{0}", dicFunShortcut[item].KeyTxt);
                    continue;
                }
                if (item == "退货调单")
                {
                    BackoutBill = string.Format("退货调单|{0}", dicFunShortcut[item].KeyTxt);
                    CollectOrRefundTip = "应退";
                    // The refund settle label takes its key text from the "结算" entry, so that
                    // entry must be in dicFunShortcut or the indexer throws KeyNotFoundException.
                    string _SettleKey = dicFunShortcut["结算"].KeyTxt;
                    SettleKey = string.Format("退货结算|{0}", _SettleKey);
                    continue;
                }
            }
        }

        /// <summary>
        /// 载入单据
        /// </summary>
        /// <param name="billModel">单据</param>
        public virtual void InitInfo(OrderBillEntity billModel)
        {
            // Sums Count over lines with a non-empty Id in the list already in place when this is
            // called, to 4 places.
            AllCount = StringUtils.GetDecimalFormat(PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id)).Sum(p => p.Count), 4);
            SettleContent = StringUtils.GetDecimalFormat(billModel.SettleTotal, 2).ToString();
            // A member with a null, blank or "0" ID is replaced by a new CustomerEntity named only
            // "来宾".
            VipMemberBusiness.VipMemberEntity = (billModel.VipMemerEntity != null && !string.IsNullOrWhiteSpace(billModel.VipMemerEntity.ID) && billModel.VipMemerEntity.ID!="0") ? billModel.VipMemerEntity : new CustomerEntity() { CustomerName = "来宾" };
            VipMemberBusiness.VipMemberStr = (billModel.VipMemerEntity == null ? string.Empty : billModel.VipMemerEntity.CardNumber);
            // The employee falls back to "其他" when missing or nameless, but InputEtypeStr stays
            // empty when EtypeEntity is null, so SetOrderEntity then writes empty employee fields.
            InputEmployeeEntity = billModel.EtypeEntity != null ? (!string.IsNullOrEmpty(billModel.EtypeEntity.FullName) ? billModel.EtypeEntity : new EmployeeEntity() { FullName = "其他" }) : new EmployeeEntity() { FullName = "其他" };
            InputEtypeStr = billModel.EtypeEntity == null ? string.Empty : billModel.EtypeEntity.FullName;
            if (VipMemberBusiness.VipMemberEntity != null && !string.IsNullOrWhiteSpace(VipMemberBusiness.VipMemberEntity.ID))
            {
                // The balance is shown only while the server is reachable; offline it reads 0 and
                // canUseBanlace is left as it was.
                if (ClientUtils.ServerConnected())
                {
                    canUseBanlace = true;
                    Balance = StringUtils.GetDecimalFormat(VipMemberBusiness.VipMemberEntity.Balance, 2);
                }
                else
                {
                    Balance = 0;
                }                
                CutBalance = StringUtils.GetDecimalFormat(billModel.VipcardAmount, 2);
                NowPoints = StringUtils.GetDecimalFormat(VipMemberBusiness.VipMemberEntity.Points, 4);
            }
            if (billModel.VipMemerEntity != null)
            {
                // Nonzero points stored on the bill are reused for both RefundLoadPoints and
                // AddPoints; zero points are recomputed through SetAddPoints for a refund bill.
                if (billModel.BonusPoints != 0)
                {
                    RefundLoadPoints = StringUtils.GetDecimalFormat(billModel.BonusPoints, 4);
                    AddPoints = StringUtils.GetDecimalFormat(billModel.BonusPoints, 4);
                }
                else SetAddPoints(VchTypes.RetailBackBill);
            }

            // Called before the lines are replaced; SetOrderCombos writes the bill's combos only
            // while CanEnable is false.
            SetEnable(false);
            // Puts combo lines first, then orders by PromoVchCode and Prop1Id descending, so lines
            // of one combo sit together.
            billModel.OrderDetails = billModel.OrderDetails.OrderByDescending(x => x.IsCombos).ThenByDescending(x => x.PromoVchCode).ThenByDescending(x => x.Prop1Id).ToList();

            if (billModel.ComboShowEntities != null)
            {
                GetBillCombos = billModel.ComboShowEntities;
            }
            // With no combos on the bill, every line loses its combo mark. GetBillCombos is
            // replaced above only when the bill carries a combo list.
            if(billModel.ComboShowEntities == null || billModel.ComboShowEntities.Count()==0)
            {
                billModel.OrderDetails.ForEach(x => { x.IsCombos = false;});
            }

            // A new collection replaces the old one before InitIndex runs on it.
            PTypeModelList = new System.Collections.ObjectModel.ObservableCollection<PtypeShowEntity>(billModel.OrderDetails);
            InitIndex();
        }

        /// <summary>
        /// 载入单据
        /// </summary>
        public void RefundLoadBill(Type typeUI=null)
        {
            BillSelectorNew billSelector = new BillSelectorNew((OrderBillEntity arg) =>
            {
                // Focus moves back before the null check, so it also happens when the selector
                // returns nothing.
                if (CanEnable)
                    txtPtypeBox.Focus();
                else
                {
                    btnSaveHint.Focus();
                }
                if (arg == null) return;
                ClearPage(false);
                if (arg != null)
                {
                    IntegralAmount = arg.IntegralAmount;
                    IntegralExchange = arg.IntegralExchange;
                }
                OrderBiz orderBiz = new OrderBiz(companyId);


                OrderBillEntity bill;
                // A bill with an ID is offline and is read again in full by OrderBiz. An online
                // bill is used as given, with customer and employee looked up only for IDs that
                // are neither blank nor "0".
                if (!string.IsNullOrEmpty(arg.ID)) //线下交易单据
                {
                    bill = orderBiz.GetOrderBillDetail(arg.ID, VchTypes.RetailBackBill);
                }
                else //线上交易单据
                {
                    bill = arg;                    
                    if (!string.IsNullOrWhiteSpace(bill.CustomerId)&& bill.CustomerId!="0")
                    {
                        bill.VipMemerEntity = orderBiz.GetCustomerEntityById(bill.CustomerId);
                    }
                    if (!string.IsNullOrWhiteSpace(bill.ETypeId) && bill.ETypeId != "0")
                    {
                        bill.EtypeEntity = orderBiz.GetOperatorEntityById(bill.ETypeId);
                    }
                }
                // SetOrderEntity later writes orderid as OriginalOrderID and sets ReturnType 1
                // from it.
                orderid = bill.ID;
                SettlementMountReceivableText = "";
                SettlementMountReceivable = "";
                PaidInAmountText = "";
                PaidInAmount = "";
                GiveChangeText = "";
                GiveChange = "";
                // Promotions are reloaded before SetCombos, which runs before the line check
                // below.
                PromoList = new PromoBiz(companyId).GetAllErpPromoModels();
                SetCombos(bill, false);
                // SetCombos clears the page when a line's product isn't held here; the load stops.
                if (!PTypeModelList.Any(p => !string.IsNullOrEmpty(p.Id))) return;
                InitInfo(bill);
                RiseChange();
                // Keeps the loaded bill, then clears BillChanged and IsGetBill so the freshly
                // loaded page counts as unchanged.
                oldorderentity = bill;
                SetCusScrenInfo("list");
                BillChanged = false;
                IsGetBill = false;

            }, VchTypes.RetailBackBill);                        
            // Opens the selector at 780 by 500; when it closes with false, focus returns to the
            // product box. typeUI is passed through to the popup.
            PopWindowHelperNew.PopWindow(billSelector, 780, 500, "选择单据", (bool arg) => { if (!arg) { txtPtypeBox.Focus(); } },false, typeUI);            
        }

        /// <summary>
        /// 价格计算
        /// </summary>
        /// <param name="item"></param>
        protected override void priceCalc(PtypeShowEntity item,bool isDraft = false)
        {
            // LightTotal is formatted first, and JPrice divides it by Count before Count itself is
            // formatted; a line of 10 over 4 units gives JPrice 2.5.
            item.LightTotal = StringUtils.GetDecimalFormat(item.LightTotal, 2);
            item.JPrice = StringUtils.GetDecimalFormat(item.LightTotal / item.Count, 4);
            // OldDiscount keeps the unformatted discount before it is cut to 3 places.
            item.OldDiscount = item.Discount;
            item.Discount = StringUtils.GetDecimalFormat(item.Discount, 3);
            item.Count = StringUtils.GetDecimalFormat(item.Count, 4);
            item.OldCount = item.Count;
            item.Price = StringUtils.GetDecimalFormat(item.Price, 4);
            item.SalePrice = StringUtils.GetDecimalFormat(item.SalePrice, 4);
            // A draft keeps its stored OldPrice; otherwise OldPrice becomes the formatted Price.
            item.OldPrice = isDraft ? item.OldPrice : item.Price;
        }

        /// <summary>
        /// 快捷键注册
        /// </summary>
        private void RegisterCommand()
        {
            LoadBillCommand = new RelayCommand<object>((object args) =>
            {
                // Passes the RefundNew view type so RefundLoadBill can hand it to the popup.
                RefundLoadBill(new RefundNew().GetType());                
            });

            // Asks the main window, through a ChangeView message named "开单", to switch to the
            // billing view.
            BillingCommand = new RelayCommand<object>((object args) =>
            {
                ChangeViewEntity type = new ChangeViewEntity();
                type.Name = "开单";
                MessagerManager.SendMessage(new MainMessage()
                {
                    Type = MessageType.ChangeView,
                    Sender = type
                });
            });
        }

        /// <summary>
        /// 更新订单
        /// </summary>
        /// <param name="model">订单</param>
        /// <param name="isDraft">是否草稿</param>
        public override void SetOrderEntity(OrderShowEntity model, bool isDraft)
        {
            // Each save gets a new ID; the loaded bill is linked only through OriginalOrderID
            // below.
            model.ID = Cuid.NewCuid();
            model.CompanyID = companyId;
            model.WorkID = workId;
            model.CreatorId = creatorId;
            // The employee ID and name are written only when InputEtypeStr is non-blank, even if
            // InputEmployeeEntity is set.
            model.ETypeId = InputEmployeeEntity != null && !string.IsNullOrWhiteSpace(InputEtypeStr) ? InputEmployeeEntity.ID : string.Empty;
            model.ETypeName = InputEmployeeEntity != null && !string.IsNullOrWhiteSpace(InputEtypeStr) ? InputEmployeeEntity.Name : string.Empty;
            model.CustomerId = VipMemberBusiness.VipMemberEntity != null ? VipMemberBusiness.VipMemberEntity.ID : string.Empty;
            // Sums Price times Count over lines with an Id; lines of 5×2 and 3×1 give 13.
            model.OrginalTotal = StringUtils.GetDecimalFormat(PTypeModelList.Where(p => !string.IsNullOrEmpty(p.Id)).Sum(p => p.Price * p.Count), 2);
            model.Total = StringUtils.GetDecimalFormat(Total, 2);
            model.SettleTotal = GetSettleTotal(Total);
            model.CreateTime = DateTime.Now;
            model.IsDraft = isDraft;
            model.PrintTimes = 0;
            // A blank preference becomes 0 and a blank discount becomes 1; non-numeric text makes
            // decimal.Parse throw FormatException.
            var preference = string.IsNullOrWhiteSpace(InputPreference) ? 0 : decimal.Parse(InputPreference);
            model.Preference = preference;
            model.InputPreference = preference;
            model.Discount = string.IsNullOrWhiteSpace(InputDiscount) ? 1 : decimal.Parse(InputDiscount);
            model.OrderType = (int)VchTypes.RetailBackBill;
            // 1 marks a refund against a loaded bill, and 2 a refund entered without one.
            model.ReturnType = !string.IsNullOrEmpty(orderid) ? 1 : 2;
            model.UploadStatus = (int)UploadStatusEnum.UnUpload;
            model.OriginalOrderID = orderid;
            model.BonusPoints = decimal.Parse(AddPoints.ToString());
            // The integral fields are zeroed on the saved order, although RefundLoadBill copied
            // them from the selected bill into the view's properties.
            model.IntegralAmount = 0;
            model.IntegralExchange = 0;
            model.LocalNumber = number;
            model.VipcardAmount = CutBalance;
            model.WxOrderCode = WxuserCode;
        }

        /// <summary>
        /// 更改单品数量（非称重）
        /// </summary>
        /// <param name="type"></param>
        public override void AlterCount(string type, Type typeUI=null)
        {            
            // Only delegates to the base implementation.
            base.AlterCount(type, typeUI);
        }
        protected override void SetOrderCombos(OrderShowEntity model, List<PtypeShowEntity> mergelist)
        {
            base.SetOrderCombos(model, mergelist);

            // For a locked, loaded bill, each kept combo becomes a row whose quantity is the combo
            // count and whose total sums LightTotal over lines carrying its ID with positive
            // Count.
            if (!CanEnable)
            {
                foreach (var item in GetBillCombos)
                {
                    OrderCombosEntity combo = new OrderCombosEntity()
                    {
                        ComboID = item.Id.ToString(),
                        CompanyID = companyId,
                        Discount = item.Discount,
                        OrderID = model.ID,
                        ID = Cuid.NewCuid(),
                        Qty = item.Count
                    };
                    combo.Total = PTypeModelList.Where(x => x.PromoVchCode == combo.ComboID && x.Count > 0).Sum(x => x.LightTotal);
                    // Unit price is the combo total over its quantity: a total of 30 over 2 gives
                    // 15.
                    combo.Price = StringUtils.GetDecimalFormat(combo.Total / combo.Qty, 4);
                    model.OrderCombos.Add(combo);
                }
            }
            // For a refund draft the quantity is negated and only lines with negative Count are
            // summed. The price is made positive, so a total of -30 over -2 gives 15.
            if (orderType == VchTypes.DraftRefund)
            {
                foreach (var item in GetBillCombos)
                {
                    OrderCombosEntity combo = new OrderCombosEntity()
                    {
                        ComboID = item.Id.ToString(),
                        CompanyID = companyId,
                        Discount = item.Discount,
                        OrderID = model.ID,
                        ID = Cuid.NewCuid(),
                        Qty = -item.Count
                    };
                    combo.Total = PTypeModelList.Where(x => x.PromoVchCode == combo.ComboID && x.Count < 0).Sum(x => x.LightTotal);
                    combo.Price = Math.Abs(StringUtils.GetDecimalFormat(combo.Total / combo.Qty, 4));
                    model.OrderCombos.Add(combo);
                }
            }
        }


        /// <summary>
        /// 移除单品的套餐ID
        /// </summary>
        protected override void ClearCombo(string comboid)
        {            
            // Every entry whose Id matches as text is removed. Lines carrying that code lose their
            // combo mark only when at least one entry matched.
            var clearCombo = GetBillCombos.Where(x => x.Id.ToString() == comboid).ToList();

            if (clearCombo.Any())
            {
                foreach (var item in clearCombo)
                {
                    GetBillCombos.Remove(item);
                }
                foreach (PtypeShowEntity entity in PTypeModelList)
                {
                    if (entity.PromoVchCode == comboid)
                    {
                        entity.PromoVchCode = string.Empty;
                        entity.IsCombos = false;
                    }
                }
            }            
        }
    }
}
