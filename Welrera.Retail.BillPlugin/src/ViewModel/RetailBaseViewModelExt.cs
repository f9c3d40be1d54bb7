/*
 * Extends the retail checkout view model with bill handling: retrieving a held bill into the cart,
 * picking a salesperson, computing member points and rounding discounts, and turning the cart into
 * order and detail entities for saving or holding. SaveHint runs a fixed chain of checks and only
 * then hands off to AfterCheckSveHint. SetOrderEntity and SetOrderDetailsEntity fill an order from
 * shared cart state: PTypeModelList, Total, InputPreference, AddPoints and the member in
 * VipMemberBusiness. Selector dialogs return their results through callbacks, which write the same
 * shared properties and then refresh the customer display and row numbering.
 */
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Syncs;
using Welrera.Retail.Services.Core.Utils;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public partial class RetailBaseViewModel : OrderQueryViewModel.PtypeShowViewModelBase
    {
        public void GetOriginBill(Type typeUI = null)
        {
            var serverConnect = ClientUtils.ServerConnected();
            // The callback runs once the user picks a held bill. It rejects settled bills and
            // bills already in the cart, then rebuilds the page from the loaded bill. IsGetBill
            // stays true from just after ClearPage until the cart is fully populated.
            var frmSelector = new BillSelectorNew((queryResult) =>
            {
                txtPtypeBox.Focus();
                if (queryResult == null)
                    return;
                if (new OrderDAL(CurrentAuthHelper.CurrentUser.CompanyID).IsSettleOrder(queryResult))
                {
                    TipMessageManager.ShowMessage("此订单已结算，请重新选择！");
                    return;
                }
                //判断是否已经添加了
                var allOrders = PTypeModelList.Select(m => m.OrderBillId).ToList();
                // Duplicate detection compares the picked bill's ID with the OrderBillId of every
                // cart row, so one bill cannot be merged into the cart twice.
                if (allOrders.Contains(queryResult.ID))
                {
                    TipMessageManager.ShowMessage("此订单已选择");
                    return;
                }
                var orderBiz = new OrderBiz(companyId);
                OrderBillEntity orderEntity = null;
                orderEntity = orderBiz.GetOrderBillDetail(queryResult.ID, VchTypes.RetailBill);
                // When no stored detail exists for the bill, it is assembled from the query
                // result's own detail lines. If those are also missing, the callback returns
                // without changing the page.
                if (orderEntity == null)
                {
                    if (queryResult.OrderDetails == null || !queryResult.OrderDetails.Any())
                    {
                        return;
                    }
                    orderEntity = orderBiz.GetOrderBillAssInfo(queryResult);
                }
                AddUnique(orderEntity);
                ClearPage();
                IsGetBill = true;
                orderid = orderEntity.ID;
                number = orderEntity.LocalNumber;
                SetGetBill(orderEntity);
                //将取单时的结算总额记录下来
                SettleContent = orderEntity.SettleTotal.ToString();
                if (orderEntity.VipMemerEntity != null && !string.IsNullOrEmpty(orderEntity.VipMemerEntity.CustomerID))
                {
                    // For a refund bill the balance is usable even when no member record can be
                    // loaded below.
                    if (orderType == VchTypes.RetailBackBill)
                    {
                        canUseBanlace = true;
                    }
                    var customerManager = new Welrera.Retail.BillPlugin.Model.CustomerBiz();
                    //如果读不到会员，会员信息为单据携带的会员信息
                    var customerEntity = customerManager.GetEntityById(orderEntity.VipMemerEntity.VipMemberId, false, orderEntity.VipMemerEntity.CustomerID);
                    pointrules = customerManager.vipPointRules;


                    // If a current member record is found, its balance and points replace the
                    // stale values carried on the bill. Otherwise the bill's own member snapshot
                    // stays in use.
                    if (customerEntity != null)
                    {
                        orderEntity.VipMemerEntity.Balance = customerEntity.Balance;
                        orderEntity.VipMemerEntity.Points = customerEntity.Points;
                        canUseBanlace = true;
                    }


                    VipMemberBusiness.VipMemberEntity = orderEntity.VipMemerEntity;
                    Balance = StringUtils.GetDecimalFormat(orderEntity.VipMemerEntity.Balance, 2);
                    NowPoints = StringUtils.GetDecimalFormat(orderEntity.VipMemerEntity.Points, 4);
                }
                else
                {
                    // A bill without a member identity gets a guest member with zero balance and
                    // points, so later code that reads VipMemberEntity always finds an object.
                    VipMemberBusiness.VipMemberEntity = new CustomerEntity() { CustomerName = "来宾" };
                    Balance = 0;
                    NowPoints = 0;
                }
                VchCode = orderEntity.VchCode;
                VipMemberBusiness.VipMemberStr = orderEntity.VipMemerEntity == null ? string.Empty : orderEntity.VipMemerEntity.CardNumber;
                var emp = orderEntity.EtypeEntity;
                // A bill without a salesperson still gets a placeholder employee object.
                // InputEtypeStr, however, is left empty, which SetInputEtype treats as "no
                // salesperson chosen".
                if (emp == null)
                {
                    emp = new EmployeeEntity();
                    emp.FullName = "其他";
                }
                InputEmployeeEntity = emp;
                InputEtypeStr = orderEntity.EtypeEntity == null ? string.Empty : orderEntity.EtypeEntity.FullName;
                // Only a nonzero stored bonus overrides AddPoints. A zero bonus leaves AddPoints
                // at whatever value the page already holds.
                if (orderEntity.BonusPoints != 0)
                {
                    AddPoints = StringUtils.GetDecimalFormat(orderEntity.BonusPoints, 4);
                    NowPoints = StringUtils.GetDecimalFormat(VipMemberBusiness.VipMemberEntity.Points, 4);
                }
                SortPtypeList();
                InitIndex();
                ClearChangeHint();
                IsGetBill = false;
                RiseChange();
                SetCusScrenInfo("list");
            }, VchTypes.BillDraft);
            // The close callback receives false when the window closes without a pick. In that
            // case the first cart row is reselected and focus returns to the product box.
            PopWindowHelperNew.PopWindow(frmSelector, 780, 500, "选择单据", (arg) =>
            {
                if (!arg)
                {
                    if (PTypeModelList != null && PTypeModelList.Count > 0)
                    {
                        dataGrid.SelectedIndex = 0;
                    }
                    txtPtypeBox.Focus();
                }
            }, false, typeUI);
        }
        /// <summary>
        /// 获取促销标题和内容
        /// </summary>
        public void GetPromoDetail(PromotionShowEntity promo)
        {
            //加载促销的具体细则
            var promoBiz = new PromoBiz(companyId);
            // The promotion's full detail is fetched by its voucher code converted to a string,
            // and the result replaces SelectedPromoModel.
            var completeEntity = promoBiz.GetPromoShowEntity(promo.Vchcode.ToString());
            SelectedPromoModel = completeEntity;
        }
        /// <summary>
        /// 初始化序号
        /// </summary>
        public void InitIndex()
        {
            // Only rows with a product Id are numbered; rows without one keep their old Index. For
            // example, rows [A, blank, B] get the numbers 1, unchanged, 2.
            int index = 1;
            foreach (var item in this.PTypeModelList)
            {
                if (!string.IsNullOrEmpty(item.Id))
                {
                    item.Index = index;
                    index++;
                }
            }
        }
        //强制编号
        public void InitIndex(bool force)
        {
            // Every row is renumbered from 1 regardless of Id. Passing false changes nothing.
            int index = 1;
            if (force)
            {
                foreach (var item in this.PTypeModelList)
                {
                    item.Index = index;
                    index++;
                }
            }
        }
        public void InitNewModels()
        {
            // The list is replaced with a new empty collection rather than cleared in place.
            this.PTypeModelList = new ObservableCollection<PtypeShowEntity>();
        }
        //商品保留参数向上取整
        public decimal NumCeil(int holdNum, decimal tempreFerence)
        {
            // Returns zero whenever the cart Total is zero, whatever value is passed in.
            if (Total == Decimal.Zero)
                return Decimal.Zero;
            // The scale factor is 10^holdNum, built from a double and parsed to decimal. Example:
            // holdNum 1 and value 12.34 give 123.4, the ceiling is 124, and the result is 12.4.
            decimal tempInput = Decimal.Parse(Math.Pow(10, holdNum).ToString());
            decimal decResult = Math.Ceiling(tempreFerence * tempInput) / tempInput;
            return decResult;
        }
        //商品保留参数向下取整
        public decimal NumFloor(int holdNum, decimal tempreFerence)
        {
            // As with NumCeil, a zero cart Total short-circuits to zero.
            if (Total == Decimal.Zero)
                return Decimal.Zero;
            decimal tempInput = Decimal.Parse(Math.Pow(10, holdNum).ToString());
            // Example: holdNum 1 and value 12.37 give 123.7, the floor is 123, and the result is
            // 12.3. With holdNum 0 all decimals are dropped.
            decimal decResult = Math.Floor(tempreFerence * tempInput) / tempInput;
            return decResult;
        }
        /// <summary>
        /// 获取营业员
        /// </summary>
        public void OpenEtype(string filter, Type typeUI = null, bool giveTipMsg = false)
        {

            // The parameter giveTipMsg is captured by both callbacks. If a selection arrives
            // before the window closes, it is set to false, so closing the window does not warn
            // that a salesperson is required.
            var frmSelector = new EmployeeSelectorNew(filter, (arg) =>
            {
                if (arg is EmployeeEntity)
                {
                    var emp = (arg as EmployeeEntity);
                    SelectedEmployeeEntity = emp;
                    InputEmployeeEntity = emp;
                    InputEtypeStr = InputEmployeeEntity.FullName;
                    giveTipMsg = false;
                }
            });
            //若根据过滤条件，选择器只有一条匹配的结果，那么直接选中该条记录。
            var vm = frmSelector.DataContext as EmployeeSelectorViewModel;
            // With a nonblank filter that matches exactly one employee, that employee is applied
            // directly and no window opens. This path sets InputEmployeeEntity but not
            // SelectedEmployeeEntity, unlike the callback path.
            if (!string.IsNullOrWhiteSpace(filter) && vm.EtypeList != null && vm.EtypeList.Count == 1)
            {
                InputEmployeeEntity = vm.SelectItem;
                InputEtypeStr = InputEmployeeEntity.FullName;
                txtPtypeBox.Focus();
                txtPtypeBox.Text = string.Empty;
            }
            else
                PopWindowHelperNew.PopWindow(frmSelector, 700, 500, "营业员选择", (arg) =>
                {
                    // On close without a selection, the warning appears only when the caller asked
                    // for it, as SetInputEtype does. Focus returns to the product box either way.
                    if (!arg)
                    {
                        if (giveTipMsg)
                        {
                            TipMessageManager.ShowMessage("必须选择营业员方可结算");
                            txtPtypeBox.Focus();
                        }
                        txtPtypeBox.Focus();
                    }
                }, false, typeUI);
        }
        /// <summary>
        /// 统一商品金额小数点位数
        /// 为了避免含有四舍五入的情况导致小计与其他统计金额之间的误差，添加数字截位逻辑
        /// </summary>
        public void OperateTotal()
        {
            // Each cart line is normalised to fixed precision: discount to 3 places, sale price to
            // 2 and discounted unit price to 4. LightTotal is then recomputed from the normalised
            // JPrice times Count and formatted to 2 places, so the line subtotal follows the
            // stored unit price rather than any earlier rounding.
            foreach (var item in PTypeModelList)
            {
                item.Discount = StringUtils.GetDecimalFormat(item.Discount, 3);
                item.SalePrice = StringUtils.GetDecimalFormat(item.SalePrice, 2);
                item.JPrice = StringUtils.GetDecimalFormat(item.JPrice, 4);
                item.LightTotal = item.JPrice * item.Count;
                item.LightTotal = StringUtils.GetDecimalFormat(item.LightTotal, 2);
            }
        }
        public void RegistNoticCountAction(string type)
        {
            // GetNoticesCount is registered with SyncOrderCont under the given type key, to be run
            // when that type's sync action fires.
            SyncOrderCont.AddAction(type, this.GetNoticesCount);
        }
        /// <summary>
        /// 保存订单
        /// </summary>
        /// <param name="payCode">支付宝或微信交易码</param>
        public virtual void SaveHint(string payCode = null, int payType = 0)
        {
            // Points are recomputed from the current cart and member before GetModel builds the
            // order model.
            SetAddPoints(orderType);
            //未拆分之前的订单
            orderModel = GetModel(false, "up");
            if (orderModel == null)
            {
                txtPtypeBox.Focus();
                return;
            }
            // When salesperson reminders are on and none is set, SetInputEtype opens the selector
            // and returns false. The save then stops, and the user has to start it again after
            // choosing.
            if (!SetInputEtype())
            {
                return;
            }
            // Points redeemed as money reduce the settle total. Example: a SettleTotal of 100 with
            // an IntegralAmount of 10 is saved as 90.
            if (IntegralAmount > 0)
            {
                orderModel.IntegralExchange = IntegralExchange;
                orderModel.IntegralAmount = IntegralAmount;
                orderModel.SettleTotal -= IntegralAmount;
            }
            // A voucher code kept from a retrieved bill is carried onto the new order. Otherwise
            // the model keeps its own value.
            if (!string.IsNullOrEmpty(VchCode))
            {
                orderModel.VchCode = VchCode;
            }
            orderModel.PayCode = payCode;
            orderModel.ThirdPayType = payType;
            // A third-party payment on an order that settles to zero is refused before any further
            // check runs.
            if (orderModel.SettleTotal == 0 && orderModel.ThirdPayType > 0)
            {
                TipMessageManager.ShowMessage("使用第三方支付，总金额必须大于0");
                return;
            }
            if (orderModel == null)
                return;

            var cinfo = CheckPrice();
            if (!string.IsNullOrEmpty(cinfo))
            {
                TipMessageManager.ShowMessage(cinfo);
                return;
            }

            var serviceConnect = ClientUtils.ServerConnected();
            // For member orders while the server is reachable, saving is blocked until taskflag is
            // true. The flag is set elsewhere.
            if (!taskflag && !string.IsNullOrEmpty(orderModel.CustomerId) && serviceConnect)
            {
                TipMessageManager.ShowMessage("操作太过频繁请稍后重试");
                return;
            }
            //检查串号用
            if (!CheckSnno())
                return;

            // Checks run in order: price, busy flag, serial numbers, member store, stock. The
            // first failure stops the save, and only when DecideStock passes does
            // AfterCheckSveHint continue it.
            if (!CheckVipStore())
            {
                TipMessageManager.ShowMessage("选择的会员不能在当前门店使用,请正确设置会员的可用门店!");
                return;
            }
            //越库和正常退货没有库存检查   分批退货点击一次购物车里面全部添加进去  导致检查的时候存在购物车里面
            if (!CheckStockPrice())
            {
                return;
            }

            //判断是否服务可用
            if (DecideStock())
            {
                AfterCheckSveHint();
            }
        }
        /// <summary>
        /// For an unchanged refund, the points loaded from the original bill are reused. In every
        /// other case points are recalculated from the member's card-type rule and the cart lines.
        /// </summary>
        public void SetAddPoints(VchTypes vchType)
        {
            //仅当单据和加载后未改变，才应用原单积分计算。
            if (vchType == VchTypes.RetailBackBill && !BillChanged)
            {
                AddPoints = RefundLoadPoints;
            }
            else
            {
                NowPoints = VipMemberBusiness.VipMemberEntity == null ? 0 : StringUtils.GetDecimalFormat(VipMemberBusiness.VipMemberEntity.Points, 4);
                // No points are earned without a member that has an ID, or when no cart row has a
                // product Id.
                if (VipMemberBusiness.VipMemberEntity == null || string.IsNullOrEmpty(VipMemberBusiness.VipMemberEntity.ID) || PTypeModelList == null || PTypeModelList.All(p => string.IsNullOrEmpty(p.Id)))
                {
                    AddPoints = 0;
                }
                else
                {
                    decimal decAddPoints = 0;
                    PtypeBiz pbiz = new PtypeBiz(companyId);
                    string vipTypeId = VipMemberBusiness.VipMemberEntity.CardTypeID;
                    PointRuleEntity p = pbiz.GetPointRuleEntity(vipTypeId);

                    if (p == null)
                    {
                        AddPoints = 0;
                    }
                    else
                    {
                        // The base rate is GetPoints divided by CostMoney, and stays zero when
                        // CostMoney is zero. Example: 1 point per 10 spent gives 0.1.
                        decimal PointsPerCost = 0;//默认情况下，花一元，得1*比例 分。
                        if (p.CostMoney != 0)
                            PointsPerCost = p.GetPoints / p.CostMoney;
                        // Plain rows are valued by themselves, merged combo rows through their
                        // component details, and PTypeComboList entries are added as well. Unlike
                        // plain rows, merged rows are not filtered by Id.
                        var justPtypes = PTypeModelList.Where(x => !string.IsNullOrEmpty(x.Id) && x.Merged == false).ToList();
                        var mergedPtypes = PTypeModelList.Where(x => x.Merged == true).ToList();
                        foreach (var merged in mergedPtypes)
                        {
                            justPtypes.AddRange(merged.ComboEntity.PTypeComboDetailEntities);
                        }
                        //从商品详情获取
                        justPtypes.AddRange(PTypeComboList);
                        foreach (var detail in justPtypes)
                        {
                            bool flag = false;
                            decimal rate = 0;
                            decimal specialPoint = 0;

                            // A product listed in the rule's details earns IntegralTotal /
                            // UsedTotal, rounded to 4 places, per unit of its subtotal. Example: 2
                            // / 10 gives 0.2, so a 30 subtotal earns 6. Unlisted products use the
                            // base rate, so a 50 subtotal at 0.1 earns 5.
                            foreach (var item in p.Details)
                            {
                                if (item.PtypeId == detail.Id)
                                {
                                    flag = true;
                                    rate = Math.Round(item.IntegralTotal / item.UsedTotal, 4);
                                    specialPoint = detail.LightTotal * rate;
                                    decAddPoints += specialPoint;
                                    break;
                                }
                            }
                            if (!flag)
                            {
                                rate = PointsPerCost;
                                specialPoint = detail.LightTotal * rate;
                                decAddPoints += specialPoint;
                            }
                        }
                            // The manual discount is valued at the base rate and subtracted.
                            // Continuing the example, a preference of 5 removes 0.5, giving 10.5
                            // points.
                            decAddPoints -= (string.IsNullOrWhiteSpace(InputPreference) ? 0 : Convert.ToDecimal(InputPreference)) * PointsPerCost;
                            AddPoints = StringUtils.GetDecimalFormat(decimal.Parse(Math.Round(decAddPoints, 4).ToString()), 4);
                        // A negative result is clamped to zero only on a sale. On other order
                        // types the value can stay negative.
                        if (AddPoints < 0 && orderType == VchTypes.RetailBill)
                        {
                            AddPoints = 0;
                        }
                        NowPoints = StringUtils.GetDecimalFormat(VipMemberBusiness.VipMemberEntity.Points, 4);
                    }
                }
            }
        }
        public  void SetCusScrenInfo(string type)
        {
            // Does nothing when no customer screen view model exists. The type "list" also reloads
            // the line list; any other value refreshes only the other fields.
            var vmCus = CustomerScren.viewModel;
            if (vmCus == null)
                return;
            //重置客显
            if (type == "list")
            {
                SetCusScrenListInfo(vmCus);
            }
            SetCusScrenOtherInfo(vmCus); 
            // The total's caption follows the order type: refund bills show the amount to refund,
            // everything else the amount payable.
            if(orderType == VchTypes.RetailBackBill)
                vmCus.CusCollectOrRefundTip = "应退总额";
            else 
                vmCus.CusCollectOrRefundTip = "应付总额";
            //计算可以展示的item数
            vmCus.showPtype(vmCus.PTypeModelList.Count());
        }
        /// <summary>
        /// 设置是否可用
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnable(bool enable)
        {
            CanEnable = enable;
        }

        public bool SetInputEtype()
        {
            var flag = true;
            //开启提醒选择营业员功能
            var sys = SysConfigManager.GetSysConfigByName("RemindInputEtype", CurrentAuthHelper.CurrentUser.CompanyID);
            // The reminder applies only when the company config RemindInputEtype is exactly "1". A
            // missing config never blocks a save.
            if (sys != null && sys.ConfigValue.Equals("1"))
            {
                //开要选择提成介绍人，但是没有填时弹出选择器
                if (SelectedEmployeeEntity == null && (InputEtypeStr == "其他" || string.IsNullOrEmpty(InputEtypeStr)))
                {
                    OpenEtype("",null, true);
                    flag = false;
                }
            }
            return flag;
        }
        //计算优惠金额
        public void SetMPrefenrence()
        {
            PtypeBiz pbiz = new PtypeBiz(companyId);
            var ruleEntity = pbiz.GetCountChangeRuleEntity();
            // Rule type 3 is the default when no rounding rule with an ID exists, and it leaves
            // the rounding discount at zero.
            int ruleType = 3;
            int holdNum = 0;
            if (ruleEntity != null && !string.IsNullOrEmpty(ruleEntity.ID))
            {
                ruleType = ruleEntity.RuleType;
                holdNum = ruleEntity.HoldNum;
            }
            // Rounding applies to the total left after promotion and preference deductions. Type 0
            // delegates to Fixed. Type 1 keeps the floor, so 12.37 with holdNum 1 gives 0.07. Type
            // 2 keeps the ceiling, so 12.34 gives 12.34 - 12.4 = -0.06, a negative discount that
            // raises the amount due.
            decimal otherPrefenrence = Total - PromoPrefenrence - PreferenceDeduction;
            if (ruleType == 0)
            {
                //商品保留取整
                MPrefenrence = StringUtils.GetDecimalFormat(otherPrefenrence - Fixed(holdNum, otherPrefenrence), 4);

            }
            else if (ruleType == 1)
            {
                //去尾,保留0代表去掉所有小数他，保留1代表保留1位小数，截断后面的小数点，余数为零
                MPrefenrence = StringUtils.GetDecimalFormat(otherPrefenrence - NumFloor(holdNum, otherPrefenrence), 4);

            }
            else if (ruleType == 2)
            {
                //进1,保留0代表去掉所有小数他，保留1代表保留1位小数，截断后面的小数点，余数为零
                MPrefenrence = StringUtils.GetDecimalFormat(otherPrefenrence - NumCeil(holdNum, otherPrefenrence), 4);

            }
            else
            {
                //不做任何处理
                MPrefenrence = 0;
            }
        }
        ///整理订单详情,将购物车商品列表和组合商品重新组合在一起
        public void SetOrderDetailsEntity(OrderShowEntity model)
        {
            model.OrderDetails = new List<OrderDetailEntity>();
            // Combo component lines come first and plain lines after them. Unlike SetAddPoints,
            // this does not include PTypeComboList.
            var justPtypes = PTypeModelList.Where(x => !string.IsNullOrEmpty(x.Id) && x.Merged == false).ToList();
            var mergedPtypes = PTypeModelList.Where(x => !string.IsNullOrEmpty(x.Id) && x.Merged == true).ToList();
            var mergedDetails = new List<PtypeShowEntity>();
            foreach (var merged in mergedPtypes)
            {
                mergedDetails.AddRange(merged.ComboEntity.PTypeComboDetailEntities);
            }
            // Combo header entries are written by SetOrderCombos from the merged rows before the
            // detail lines are built.
            SetOrderCombos(model, mergedPtypes);
            //把普通商品加到组合商品细节之后
            mergedDetails.AddRange(justPtypes);

            foreach (var item in mergedDetails)
            {
                var orderDetail = new OrderDetailEntity();

                // Each detail gets a fresh ID and is linked to the order through model.ID, so
                // SetOrderEntity must have assigned the order ID first.
                orderDetail.ID = Welrera.Retail.Common.Utils.Cuid.NewCuid();
                orderDetail.CompanyID = companyId;
                orderDetail.OrderID = model.ID;
                orderDetail.PTypeID = item.Id;
                orderDetail.SkuID = item.SkuId;
                orderDetail.SalePrice = item.SalePrice;
                // Quantities are split into base and assist units. Example: Count 2 at UnitRate 6
                // gives Qty 12 and AssQty 2. A price of 30 per large unit gives a Price of 5, an
                // AssPrice of 30 and a DpTotal of 60. A UnitRate of 0 keeps Price at 30.
                orderDetail.Qty = item.Count * item.UnitRate;//(地产显示用,购物车中每个商品的数量)
                orderDetail.UnitRate = item.UnitRate;
                orderDetail.AssQty = item.Count;
                orderDetail.Price = item.UnitRate == 0 ? item.Price : item.Price / item.UnitRate;
                orderDetail.AssPrice = item.Price;//每个商品的小单位的价格（地产保存库存使用）
                orderDetail.Discount = item.Discount;
                orderDetail.DpTotal = item.Price * item.Count;//商品折扣前总价
                orderDetail.Total = item.LightTotal;
                orderDetail.Unit = item.Unit;
                orderDetail.Prop1Name = item.Prop1Name;
                orderDetail.Prop2Name = item.Prop2Name;
                orderDetail.Prop3Name = item.Prop3Name;
                orderDetail.DisPrice = item.JPrice;
                orderDetail.PTypeName = item.FullName;
                orderDetail.Comment = item.PromoName + item.Comment;//将满赠里面的备注同时保存进来
                // Missing property IDs are stored as "0" rather than empty.
                orderDetail.Prop1 = string.IsNullOrEmpty(item.Prop1Id) ? "0" : item.Prop1Id;
                orderDetail.Prop2 = string.IsNullOrEmpty(item.Prop2Id) ? "0" : item.Prop2Id;
                orderDetail.Prop3 = string.IsNullOrEmpty(item.Prop3Id) ? "0" : item.Prop3Id;
                orderDetail.SnEnabled = item.SnEnabled;
                orderDetail.Snno = string.IsNullOrWhiteSpace(item.Snno) ? "" : item.Snno;
                orderDetail.Batchno = string.IsNullOrWhiteSpace(item.BatchNo) ? "" : item.BatchNo;

                orderDetail.Producedate = item.ProduceDate;
                orderDetail.Expirationdate = item.ExpirationDate;
                orderDetail.KTypeId = ktypeId;
                orderDetail.IsCombo = item.IsCombos;
                orderDetail.OrderComboID = string.IsNullOrEmpty(item.PromoVchCode) ? string.Empty : item.PromoVchCode;
                orderDetail.IsGift = item.IsGiveaway;
                orderDetail.Standard = item.Standard;
                orderDetail.Type = item.Type;
                orderDetail.UserCode = item.UserCode;
                // Price is formatted to 4 places only after the UnitRate division above.
                orderDetail.Price = StringUtils.GetDecimalFormat(orderDetail.Price, 4);
                orderDetail.IsBack = item.IsSelected;
                orderDetail.PromoDlyOrder = item.PromoDlyOrder;
                orderDetail.IsBarcodeScale = item.IsBarcodeScale;

                model.OrderDetails.Add(orderDetail);
            }
        }
        /// <summary>
        /// 整理订单
        /// </summary>
        /// <param name="model"></param>
        public virtual void SetOrderEntity(OrderShowEntity model, bool isDraft)
        {
            // Each call assigns a new order ID, so building the same cart twice gives two distinct
            // orders.
            model.ID = Welrera.Retail.Common.Utils.Cuid.NewCuid();
            model.CompanyID = companyId;
            model.WorkID = workId;
            model.CreatorId = creatorId;
            // The salesperson is recorded only when both an employee object and nonblank display
            // text exist. This leaves the "其他" placeholder from GetOriginBill out, because its
            // display text is empty.
            model.ETypeId = this.InputEmployeeEntity != null && !string.IsNullOrWhiteSpace(InputEtypeStr) ? this.InputEmployeeEntity.ID : string.Empty;
            model.ETypeName = this.InputEmployeeEntity != null && !string.IsNullOrWhiteSpace(InputEtypeStr) ? this.InputEmployeeEntity.Name : string.Empty;
            model.CustomerId = this.VipMemberBusiness.VipMemberEntity != null ? this.VipMemberBusiness.VipMemberEntity.ID : string.Empty;
            // The original total is the undiscounted Price times Count over every cart row,
            // including rows without an Id.
            model.OrginalTotal = PTypeModelList.Select(p => p.Price * p.Count).Sum();
            model.Total = StringUtils.GetDecimalFormat(Total, 2);
            model.SettleTotal = GetSettleTotal(Total);
            model.CreateTime = DateTime.Now;
            model.IsDraft = isDraft;
            model.PrintTimes = 0;
            // A blank preference counts as 0 and a blank discount as 1. A non-numeric value makes
            // decimal.Parse throw.
            decimal testPrefen = string.IsNullOrWhiteSpace(InputPreference) ? 0 : decimal.Parse(InputPreference);
            model.Preference = testPrefen;
            model.InputPreference = testPrefen;
            model.Discount = string.IsNullOrWhiteSpace(InputDiscount) ? 1 : decimal.Parse(InputDiscount);
            model.OrderType = (int)VchTypes.RetailBill;
            model.ReturnType = (int)ReturnTypeEnum.UnKnow;
            model.UploadStatus = (int)UploadStatusEnum.UnUpload;
            model.OriginalOrderID = string.Empty;
            // The bonus is taken from AddPoints as it stands, so SetAddPoints must have run first
            // for it to match the cart.
            model.BonusPoints = decimal.Parse(AddPoints.ToString());
            model.IntegralAmount = 0;
            model.IntegralExchange = 0;
            model.WxOrderCode = WxuserCode;
            model.LocalNumber = number;
            model.VchCode = VchCode;
        }
        public void UpBill(string type)
        {
            // If GetModel returns null, nothing is saved and the page is not cleared.
            using (var welreraLoading = new WelreraLoading("正在挂单", 500, null))
            {
                var model = GetModel(true, type);//用户确认模式为挂单
                if (model != null)
                {
                    welreraLoading.Invoke(() =>
                    {
                        var orderBiz = new OrderBiz(companyId);
                        var customerCode = this.VipMemberBusiness.VipMemberEntity != null ? this.VipMemberBusiness.VipMemberEntity.CustomerID : string.Empty;
                        // The existing orderid is passed along with the model, together with the
                        // member's CustomerID, or an empty string for no member.
                        var saveBillSuccess = orderBiz.SaveBill(model, orderid, customerCode, null);
                        if (saveBillSuccess)
                        {
                            TipMessageManager.ShowMessage("挂单成功");
                        }
                        else
                        {
                            TipMessageManager.ShowMessage("挂单失败，请稍后重试！");
                        }
                        // The page is cleared on the UI thread whether or not the save succeeded.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ClearPage();
                        });
                    });
                }
            }
        }

        /// <summary>
        /// 加载支付宝微信支付配置
        /// </summary>
        public void UpdateBaseInfo()
        {

            // Each payment flag is true exactly when an F2F pay entry exists whose TenantName
            // matches that app type. An empty list turns both flags off.
            var pb = new PtypeBiz(companyId);
            //加载支付宝微信支付
            var f2fPayEntites = pb.GetF2FPayEntities();
            //验证是否能使用微信支付
            //微信扫码
            var entity = f2fPayEntites.FirstOrDefault(p => p.TenantName == AppWechatType);
            if (entity != null)
            {
                this.CanUseWechat = true;
            }
            else
            {
                this.CanUseWechat = false;
            }
            entity = f2fPayEntites.FirstOrDefault(p => p.TenantName == AppAliPayType);
            if (entity != null)
            {
                this.CanUseAliPay = true;
            }
            else
            {
                this.CanUseAliPay = false;
            }
            TxtPtypeHint = "扫描商品条形码/套餐编号/会员手机号/支付宝付款码/微信付款码";
        }
    }
}
