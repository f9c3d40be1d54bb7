/*
 * Runs the window for entering a new purchase-goods order or editing an existing one, keeping an
 * observable list of order lines, a selected line, a chosen employee and text totals for the view.
 * The constructor reads shortcut labels, creates the business helpers, resolves the employee of a
 * passed-in order, loads its lines and only then registers the commands the view binds to.
 * Products come in through the search box: OpenPtype queries by the filter text, and PtypeSelected
 * either raises the quantity of a matching line or builds a new one. Count, remark and delete
 * edits then re-add or rebuild lines, and Summary recomputes the totals. Saving builds an entity,
 * calls add or modify depending on whether an order was passed in, closes the window and reports
 * true through the owner's callback.
 */
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Impl.Query;
using CentralApiSdk.Domain;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// Holds all order-entry state in fields shared by its commands; most edits reach the grid by
    /// replacing or re-adding items in OrderDetailList, whose setter raises PropertyChanged.
    /// </summary>
    public class PurchaseGoodsAddViewModel : OrderQueryViewModel.PtypeShowViewModelBase
    {
        /// <summary>
        /// 购物篮搜索框
        /// </summary>
        private TextBox tbSearch;
        /// <summary>
        /// 回调
        /// </summary>
        private Action<bool> action;
        /// <summary>
        /// 门店名称
        /// </summary>
        private string storeName;
        /// <summary>
        /// 营业员
        /// </summary>
        private string etype;
        /// <summary>
        /// 订单搜索
        /// </summary>
        private string orderFilter;
        /// <summary>
        /// 订单商品明细列表
        /// </summary>
        private ObservableCollection<BakdlyOrderModel> orderDetailList;
        /// <summary>
        /// 订单商品明细选中项
        /// </summary>
        public BakdlyOrderModel orderDetailSelectedItem;
        /// <summary>
        /// 合计数量
        /// </summary>
        public string allCount;
        /// <summary>
        /// 合计金额
        /// </summary>
        public string allPriceCount;
        /// <summary>
        /// 商品查询快捷键
        /// </summary>
        public string ptypeSelectKey;
        /// <summary>
        /// 移除商品
        /// </summary>
        public string removePtypeKey;
        /// <summary>
        /// 清空单据
        /// </summary>
        public string resetKey;
        /// <summary>
        /// 保存单据
        /// </summary>
        public string saveKey;
        /// <summary>
        /// 退出
        /// </summary>
        public string cancleKey;

        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName { get { return storeName; } set { storeName = value; RaisePropertyChanged("StoreName"); } }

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
                // Clearing the name also drops the chosen employee, so BuildEntity then writes
                // EtypeId 0.
                if (string.IsNullOrWhiteSpace(etype))
                {
                    etypeEntity = null;
                }
                RaisePropertyChanged("Etype"); 
            } 
        }

        /// <summary>
        /// 订单搜索
        /// </summary>
        public string OrderFilter { get { return orderFilter; } set { orderFilter = value; RaisePropertyChanged("OrderFilter"); } }

        /// <summary>
        /// 订单商品明细列表
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BakdlyOrderModel> OrderDetailList { get { return orderDetailList; } set { orderDetailList = value; RaisePropertyChanged("OrderDetailList"); } }

        /// <summary>
        /// 订单商品明细选中项
        /// </summary>
        public BakdlyOrderModel OrderDetailSelectedItem { get { return orderDetailSelectedItem; } set { orderDetailSelectedItem = value; RaisePropertyChanged("OrderDetailSelectedItem"); } }

        /// <summary>
        /// 合计数量
        /// </summary>
        public string AllCount { get { return allCount; } set { allCount = value; RaisePropertyChanged("AllCount"); } }

        /// <summary>
        /// 合计金额
        /// </summary>
        public string AllPriceCount { get { return allPriceCount; } set { allPriceCount = value; RaisePropertyChanged("AllPriceCount"); } }

        /// <summary>
        /// 商品查询快捷键
        /// </summary>
        public string PtypeSelectKey { get { return ptypeSelectKey; } set { ptypeSelectKey = value; RaisePropertyChanged("PtypeSelectKey"); } }

        /// <summary>
        /// 移除商品
        /// </summary>
        public string RemovePtypeKey { get { return removePtypeKey; } set { removePtypeKey = value; RaisePropertyChanged("RemovePtypeKey"); } }

        /// <summary>
        /// 清空单据
        /// </summary>
        public string ResetKey { get { return resetKey; } set { resetKey = value; RaisePropertyChanged("ResetKey"); } }

        /// <summary>
        /// 保存单据
        /// </summary>
        public string SaveKey { get { return saveKey; } set { saveKey = value; RaisePropertyChanged("SaveKey"); } }

        /// <summary>
        /// 退出
        /// </summary>
        public string CancleKey { get { return cancleKey; } set { cancleKey = value; RaisePropertyChanged("CancleKey"); } }

        /// <summary>
        /// 打开营业员命令
        /// </summary>
        public RelayCommand<object> OpenEtypeCommand { get; private set; }

        /// <summary>
        /// 配货单窗口快捷键
        /// </summary>
        public RelayCommand<KeyEventArgs> PurchaseGoodsShortcutKeyCommand 
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// 打开商品选择器
        /// </summary>
        public RelayCommand<object> OpenPtypeCommand { get; private set; }

        /// <summary>
        /// 删除商品
        /// </summary>
        public RelayCommand<object> DeletePTypeCommand { get; private set; }

        /// <summary>
        /// 重置订单
        /// </summary>
        public RelayCommand<object> ResetOrderCommand { get; private set; }

        /// <summary>
        /// 保存订单
        /// </summary>
        public RelayCommand<object> SaveOrderCommand { get; private set; }

        /// <summary>
        /// 取消订单
        /// </summary>
        public RelayCommand<object> EscCancelCommand { get; private set; }

        /// <summary>
        /// 修改订单商品数量
        /// </summary>
        public RelayCommand<object> ChangePtypeCountCommand { get; private set; }

        /// <summary>
        /// 编辑订单商品备注
        /// </summary>
        public RelayCommand<object> RemarkEditCommand { get; private set; }

        /// <summary>
        /// 注册命令
        /// </summary>
        public void RegisterMVVMCommand()
        {
            this.OpenEtypeCommand = new RelayCommand<object>(args =>
            {
                // The placeholder "其他" without a real employee id is cleared first, so that text
                // is not passed to the selector as a filter.
                if ((etypeEntity == null || string.IsNullOrEmpty(etypeEntity.ID)) && Etype == "其他")
                {
                    Etype = string.Empty;
                }
                OpenEtype(Etype);
            });

            // The shortcut command handles key events from the window; only F4 is acted on, in
            // ExecuteShortcutCommand.
            this.PurchaseGoodsShortcutKeyCommand = new RelayCommand<KeyEventArgs>(args =>
            {
                ExecuteShortcutCommand(args);
            });

            this.OpenPtypeCommand = new RelayCommand<object>(args => 
            {
                OpenPtype(args);
            });

            this.DeletePTypeCommand = new RelayCommand<object>(args => 
            {
                DeletePType();
            });

            this.ResetOrderCommand = new RelayCommand<object>(args =>
            {
                ResetOrder();
            });

            this.SaveOrderCommand = new RelayCommand<object>(args =>
            {
                SendSave();
            });

            this.EscCancelCommand = new RelayCommand<object>(args =>
            {
                EscCancel();
            });

            this.ChangePtypeCountCommand = new RelayCommand<object>(args =>
            {
                ChangePtypeCount(args);
            });

            this.RemarkEditCommand = new RelayCommand<object>(arg =>
            {
                EditComment(arg);
            });
        }

        /// <summary>
        /// 配货信息
        /// </summary>
        private PurchaseGoodsEntity PGEntiy = null;

        /// <summary>
        /// 营业员
        /// </summary>
        private EmployeeEntity etypeEntity = null;

        /// <summary>
        /// 商品查询业务类
        /// </summary>
        private PtypeBiz ptypeBiz = null;

        /// <summary>
        /// 订单唯一标识
        /// </summary>
        private ulong vchCode = 0;

        /// <summary>
        /// 订单查询帮助类
        /// </summary>
        private QueryPurchaseGoods pgHelper = new QueryPurchaseGoods();

        /// <summary>
        /// 要货单录入明细业务类
        /// </summary>
        private OrderBiz orderHelper = null;

        /// <summary>
        /// 快捷键信息
        /// </summary>
        private Dictionary<string, ShortcutEntity> dicShortcut = null;

        /// <summary>
        /// 后台功能快捷键信息
        /// </summary>
        private Dictionary<string, ShortcutEntity> dicFunShortcut = null;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="entity">配货信息</param>
        /// <param name="action">回调</param>
        /// <param name="tb">购物篮焦点</param>
        public PurchaseGoodsAddViewModel(PurchaseGoodsEntity entity, Action<bool> action,TextBox tb = null)
        {
            // The search box gets focus back after each popup closes; it defaults to null when the
            // caller passes none.
            tbSearch = tb;
            // Runs first so the shortcut caption properties are set before anything else.
            DoShortcut();
            this.action = action;
            orderHelper = new OrderBiz(CurrentAuthHelper.CurrentUser.CompanyID);
            storeName = CurrentAuthHelper.CurrentUser.StoreName;
            // Placeholder employee name; GetETypeEntity may replace it with a real employee for an
            // existing order.
            Etype = "其他";
            // ptypeBiz must exist before GetETypeEntity runs, because the employee lookup goes
            // through it.
            ptypeBiz = new PtypeBiz(CurrentAuthHelper.CurrentUser.CompanyID);
            PGEntiy = entity;
            if (PGEntiy != null)
            {
                GetETypeEntity(PGEntiy);
            }
            // Commands are created last, after the data they act on has been loaded.
            InitDatas();
            RegisterMVVMCommand();
        }

        /// <summary>
        /// 初始化页面原始数据
        /// </summary>
        public void InitDatas()
        {
            if (PGEntiy != null)
            {
                // Lines added later carry this order id; for a new order it stays 0.
                vchCode = PGEntiy.Vchcode;
                // The collection is built as a copy of the passed-in list, so edits here reach
                // PGEntiy.OrderDetails only when BuildEntity assigns the list back.
                this.OrderDetailList = new ObservableCollection<BakdlyOrderModel>(PGEntiy.OrderDetails);
                if (PGEntiy.OrderDetails != null && PGEntiy.OrderDetails.Any())
                {
                    // Sets the field directly; the view is notified of the new list through the
                    // OrderDetailList setter just above.
                    orderDetailSelectedItem = PGEntiy.OrderDetails[0];
                }
                Summary();
            }
        }

        /// <summary>
        /// 弹出营业员选择器
        /// </summary>
        /// <param name="filter"></param>
        private void OpenEtype(string filter)
        {
            // Only an EmployeeEntity result is accepted; it becomes the chosen employee and its
            // full name is shown.
            EmployeeSelectorNew es = new EmployeeSelectorNew(filter, new Action<object>(arg =>
            {
                if (arg is EmployeeEntity)
                {
                    EmployeeEntity entity = arg as EmployeeEntity;
                    etypeEntity = entity;
                    Etype = etypeEntity.FullName;
                }
            }));
            // When the popup closes, focus returns to the search box and an empty name falls back
            // to "其他".
            PopWindowHelperNew.PopWindow(es, 700d, 500d, "营业员选择",
            new Action<bool>(arg =>
            {
                tbSearch.Focus();
                if (string.IsNullOrEmpty(etype))
                {
                    Etype = "其他";
                }
            }), false);
        }

        /// <summary>
        /// 打开商品选择器
        /// </summary>
        /// <param name="args">参数</param>
        private void OpenPtype(object args)
        {
            List<PtypeShowEntity> ptypeList = null;
            // Returns early when the selector was opened directly or when the lookup returned
            // null.
            if (!ShortcutSelectGoods(args, out ptypeList))
                return;
            int ptypeCount = ptypeList.Count;
            // The bool returned by GoodSelect is not used here.
            GoodSelect(ptypeList, ptypeCount);
        }

        /// <summary>
        /// 打开商品选择器
        /// </summary>
        /// <param name="filter">过滤值</param>
        private void OpenPtypeSelect(string filter)
        {
            // A non-null product picked in the selector goes through the same add path as a single
            // search hit.
            PtypeSelectorNew ptypeSelector = new PtypeSelectorNew(filter,
            new Action<PtypeShowEntity>(arg =>
            {
                if (arg != null)
                {
                    PtypeSelected(arg);
                }
            }));
            PopWindowHelperNew.PopWindow(ptypeSelector, 780d, 500d, "商品选择", new Action<bool>(arg =>
            {
                tbSearch.Focus();
            }), false);
        }

        /// <summary>
        /// 商品选择
        /// </summary>
        /// <param name="ptypeList">商品集合</param>
        /// <param name="ptypeCount">商品数量</param>
        private bool GoodSelect(List<PtypeShowEntity> ptypeList, int ptypeCount)
        {
            // With 0 hits a "not found" tip is shown; with 1 hit it is added and the filter
            // cleared; with 2 or more the selector opens. Only the selector case returns true.
            if (ptypeCount == 0)
            {
                TipMessageManager.ShowMessage("商品不存在");
                return false;
            }
            else if (ptypeCount == 1)
            {
                var p = ptypeList[0];
                PtypeSelected(p);
                OrderFilter = string.Empty;
                return false;
            }
            else
            {
                // The filter is passed before it is cleared, so the selector starts with the typed
                // text.
                OpenPtypeSelect(OrderFilter);
                OrderFilter = string.Empty;
                return true;
            }
        }

        /// <summary>
        /// 加载明细数据
        /// </summary>
        /// <param name="pmodel">商品明细</param>
        private void PtypeSelected(PtypeShowEntity pmodel)
        {
            BakdlyOrderModel entity = null;
            if (OrderDetailList == null)
            {
                OrderDetailList = new System.Collections.ObjectModel.ObservableCollection<BakdlyOrderModel>();
            }
            // A line matches only when product id, SKU, unit and all three property ids agree,
            // compared as strings; the same product in another unit becomes a separate line.
            var temp = OrderDetailList.FirstOrDefault(m => m.Ptypeid.ToString() == pmodel.Id
                    && m.Skuid.ToString() == pmodel.SkuId && m.Unit == pmodel.Unit
                    && m.Prop1.ToString() == pmodel.Prop1Id
                    && m.Prop2.ToString() == pmodel.Prop2Id
                    && m.Prop3.ToString() == pmodel.Prop3Id);
            if (temp != null)
            {
                // The matched line's quantity goes up by one, its totals follow, and it moves to
                // the end of the list.
                DoChangePTypeCount(temp, string.Empty, 1, true);
            }
            else
            {
                // A new line starts at one of the chosen unit. Example: sale price 24 with
                // UnitRate 12 gives assPrice 24, RetailPrice 2, Qty 12 and RetailPriceTotal 24.
                entity = new BakdlyOrderModel();
                entity.Ptypeid = Convert.ToUInt64(pmodel.Id);
                entity.Skuid = Convert.ToUInt64(pmodel.SkuId);
                entity.Vchcode = vchCode;
                entity.UserCode = pmodel.UserCode;
                entity.unitRate = Convert.ToInt32(pmodel.UnitRate);
                entity.assQty = 1;
                entity.Qty = entity.assQty * entity.unitRate;
                entity.Unit = pmodel.Unit;
                entity.RetailPrice = Convert.ToDecimal(pmodel.SalePrice) / pmodel.UnitRate;
                entity.assPrice = Convert.ToDecimal(pmodel.SalePrice);
                // The fresh DlyOrder id is what the remove-and-append loops below use to find this
                // line again.
                entity.DlyOrder = Convert.ToUInt64(Cuid.NewCuid());
                // Each new line gets a default comment naming the current store; EditComment can
                // replace it.
                entity.Comment = "由门店" + CurrentAuthHelper.CurrentUser.StoreName + "发起的要货单";
                entity.Prop1 = Convert.ToUInt64(pmodel.Prop1Id);
                entity.Prop2 = Convert.ToUInt64(pmodel.Prop2Id);
                entity.Prop3 = Convert.ToUInt64(pmodel.Prop3Id);
                entity.Prop1_Name = pmodel.Prop1Name;
                entity.Prop2_Name = pmodel.Prop2Name;
                entity.Prop3_Name = pmodel.Prop3Name;
                entity.Unit1Name = pmodel.Unit1;
                entity.PtypeName = pmodel.FullName;
                entity.Fullbarcode = pmodel.P_BarCode;
                entity.RetailPriceTotal = entity.assPrice * entity.assQty;
                entity.Brand = pmodel.Brand;
                entity.Area = pmodel.Area;
                entity.Type = pmodel.Type;
                entity.Standard = pmodel.Standard;
                OrderDetailList.Add(entity);
            }
            // Whichever line was touched, new or existing, becomes the selected one.
            BakdlyOrderModel modifyEnity = entity != null ? entity : temp;
            ResetSelectedIndex(modifyEnity);
        }

        /// <summary>
        /// 重置订单明细选中项
        /// </summary>
        /// <param name="entity"></param>
        private void ResetSelectedIndex(BakdlyOrderModel entity)
        {
            if (entity == null)
                return;
            this.OrderDetailSelectedItem = entity;
            // Replacing the collection instance makes the setter raise PropertyChanged, so
            // bindings re-read the list, including fields changed in place.
            OrderDetailList = new ObservableCollection<BakdlyOrderModel>(OrderDetailList);
            Summary();
        }

        /// <summary>
        /// 刷新已存在的订单商品明细
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="num"></param>
        /// <param name="isAdd"></param>
        private void ChangePTypeCount(BakdlyOrderModel entity, decimal num, bool isAdd)
        {
            // Moves the given line to the end of the list by removing the first item with the same
            // DlyOrder and appending the passed instance; num and isAdd do not affect it.
            if (entity == null)
                return;
            foreach (BakdlyOrderModel item in OrderDetailList)
            {
                if (item.DlyOrder == entity.DlyOrder)
                {
                    OrderDetailList.Remove(item);
                    // Leaving the loop right after Remove keeps the foreach from continuing over a
                    // collection that has just changed.
                    break;
                }
            }
            OrderDetailList.Add(entity);
        }

        /// <summary>
        /// 快捷键查询商品明细
        /// </summary>
        /// <param name="args">参数</param>
        /// <param name="ptypeList">商品集合</param>
        private bool ShortcutSelectGoods(object args, out List<PtypeShowEntity> ptypeList)
        {
            // "enter" searches only when the filter has text; "db" opens the selector with an
            // empty filter; any other argument searches with the filter as it is.
            if (args.ToString() == "enter" && !string.IsNullOrEmpty(orderFilter))
            {
                ptypeList = ptypeBiz.GetPTypeModels(orderFilter);
            }
            else if (args.ToString() == "db")
            {
                OrderFilter = string.Empty;
                OpenPtypeSelect(OrderFilter);
                ptypeList = null;
                return false;
            }
            else
            {
                ptypeList = ptypeBiz.GetPTypeModels(orderFilter);
            }
            // Only null stops the flow here; an empty list reaches GoodSelect, which shows the
            // not-found tip.
            if (ptypeList == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 快捷键触发操作
        /// </summary>
        /// <param name="e"></param>
        private void ExecuteShortcutCommand(KeyEventArgs e)
        {
            // F4 opens the employee selector; other keys are ignored here.
            if (e.Key == Key.F4)
            {
                OpenEtypeCommand.Execute(null);
            }
        }

        /// <summary>
        /// 执行快捷键
        /// </summary>
        public void DoShortcut()
        {
            // Reads the shortcut tables from the KeyboardManager singleton; dicShortcut is only
            // stored here.
            dicShortcut = KeyboardManager.Instance.dicKey;
            dicFunShortcut = KeyboardManager.Instance.dicFunKey;
            // Five function names are turned into "caption|key text" labels, e.g. the "结算" entry
            // gives "保存|" plus its key text; other entries are skipped.
            foreach (var item in dicFunShortcut.Keys)
            {
                if (item == "商品查询")
                {
                    PtypeSelectKey = "商品选择|" + dicFunShortcut[item].KeyTxt;
                }
                else if (item == "移除商品")
                {
                    RemovePtypeKey = "移除商品|" + dicFunShortcut[item].KeyTxt;
                }
                else if (item == "重置")
                {
                    ResetKey = "重置|" + dicFunShortcut[item].KeyTxt;
                }
                else if (item == "结算")
                {
                    SaveKey = "保存|" + dicFunShortcut[item].KeyTxt;
                }
                else if (item == "回退")
                {
                    CancleKey = "取消|" + dicFunShortcut[item].KeyTxt;
                }
            }
        }

        /// <summary>
        /// 退出(ESC键)
        /// </summary>
        private void EscCancel()
        {
            // An empty or null list closes the window at once; otherwise the user is asked whether
            // to save.
            if (OrderDetailList == null || OrderDetailList.Count == 0)
            {
                DoClose();
                return;
            }
            PromptSave();
        }

        /// <summary>
        /// 弹出保存提示
        /// </summary>
        private void PromptSave()
        {
            // Yes saves, and SendSave itself closes the window and calls back; no closes without
            // saving. The last callback passes true to the owner's callback.
            PopWindowHelperNew.OpenDelConfirm("是否保存订单？", new Action<bool>(arg =>
            {
                if (arg)
                {
                    SendSave();
                }
                else
                {
                    DoClose();
                }
            }), this.GetType(), new Action<bool>(args =>
            {
                if (action != null)
                {
                    action(true);
                }
            }));
        }

        /// <summary>
        /// 手动关闭
        /// </summary>
        public void DoClose()
        {
            // A failure to close the soft keyboard is logged and swallowed, so the window still
            // closes.
            try
            {
                SoftKeyboard.Instance.Close();
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("关闭键盘出错。", ex);
            }
            // Runs on the UI thread, right away if already there and otherwise queued, and closes
            // the most recently opened popup.
            DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
            {
                PopWindowHelperNew.CloseLastWindow();
            }));
        }

        /// <summary>
        /// 保存订单
        /// </summary>
        private void SendSave()
        {
            // Nothing is saved and the window stays open when there are no lines.
            if (OrderDetailList != null && OrderDetailList.Any())
            {
                PurchaseGoodsEntity entity = BuildEntity();
                string result = string.Empty;
                // An order passed in at construction is modified; otherwise a new one is added.
                if (PGEntiy != null)
                {
                    result = pgHelper.ModifyPurchaseGoods(entity);
                }
                else
                {
                    result = pgHelper.AddPurchaseGoods(entity);
                }
                // The window closes before the result text is shown and the owner is told the
                // order changed.
                DoClose();
                TipMessageManager.ShowMessage(result);
                if (action != null)
                {
                    action(true);
                }
            }
            else
            {
                TipMessageManager.ShowMessage("请先选择商品");
            }
        }

        /// <summary>
        /// 生成配货单实体
        /// </summary>
        public PurchaseGoodsEntity BuildEntity()
        {
            PurchaseGoodsEntity entity = new PurchaseGoodsEntity();
            if (PGEntiy != null)
            {
                // Editing reuses the passed-in entity itself, so its employee and lines are
                // overwritten in place.
                entity = PGEntiy;
            }
            else
            {
                // A new order gets the current user and store, an empty number and a freshly
                // generated order id.
                entity.InputNo = CurrentAuthHelper.CurrentUser.UserID;
                entity.Number = string.Empty;
                entity.StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID);
                entity.Vchcode = Convert.ToUInt64(Cuid.NewCuid());
                entity.StoreName = CurrentAuthHelper.CurrentUser.StoreName;
            }
            // Without a chosen employee, such as the "其他" placeholder, the id is written as 0.
            entity.EtypeId = etypeEntity != null ? Convert.ToUInt64(etypeEntity.ID) : 0;
            // Takes a list copy of the current lines at save time.
            entity.OrderDetails = OrderDetailList.ToList();
            return entity;
        }

        /// <summary>
        /// 重置订单
        /// </summary>
        public void ResetOrder()
        {
            Etype = "其他";
            etypeEntity = null;
            OrderFilter = string.Empty;
            // The list becomes null, not empty; PtypeSelected recreates it on the next add, and
            // the selection is cleared with it.
            OrderDetailList = null;
            OrderDetailSelectedItem = null;
            AllCount = string.Empty;
            AllPriceCount = string.Empty;
        }


        /// <summary>
        /// 删除商品明细
        /// </summary>
        private void DeletePType()
        {
            // The check uses the selected item; a reset clears the selection together with the
            // list.
            if (orderDetailSelectedItem == null)
            {
                TipMessageManager.ShowMessage("请选择要移除的数据");
                return;
            }
            // Removes the selected line, then replaces the collection so the grid rebinds.
            OrderDetailList.Remove(OrderDetailSelectedItem);
            OrderDetailList = new ObservableCollection<BakdlyOrderModel>(OrderDetailList);
            // Selection moves to the first remaining line, not to a neighbour of the removed one;
            // with no lines left it is cleared.
            if (OrderDetailList != null && OrderDetailList.Any())
            {
                OrderDetailSelectedItem = OrderDetailList[0];
            }
            else
            {
                OrderDetailSelectedItem = null;
            }
            // Totals are recomputed, so they are blank once the last line is gone.
            Summary();
        }

        /// <summary>
        /// 修改商品数量
        /// </summary>
        /// <param name="args"></param>
        private void ChangePtypeCount(object args)
        {
          
            // Reads the backing field.
            if (orderDetailSelectedItem == null)
            {
                TipMessageManager.ShowMessage("请选择需要修改数量的商品");
                return;
            }
            DlyTransEntity entity = new DlyTransEntity();
            // A line must be selected before the count window opens.
            entity.InAssQty = orderDetailSelectedItem.assQty;
            // The count popup starts from the line's quantity in its own unit, assQty.
            EditAllotOrderCountNew editOrderCount = new EditAllotOrderCountNew(entity, "InCount",
            new Action<string>(arg =>
            {
                // Uses the line selected when the popup returns its value.
                BakdlyOrderModel temp = orderDetailSelectedItem;
                decimal count;
                // Empty or non-numeric input is ignored. "3" sets the quantity to 3, while "0"
                // parses but leaves quantities unchanged and the line is still moved and
                // reselected.
                if (string.IsNullOrEmpty(arg) || !decimal.TryParse(arg, out count))
                {
                    return;
                }
                DoChangePTypeCount(temp, args.ToString(), count, false);
                // Reselecting and rebuilding the list refreshes the grid and the totals.
                ResetSelectedIndex(temp);
            }));
            PopWindowHelperNew.PopWindow(editOrderCount, 418, 348, "修改数量", new Action<bool>(res =>
            {
                // After the popup closes, the search text is cleared and the box regains focus.
                tbSearch.Text = string.Empty;
                tbSearch.Focus();
            }), false);
        }

        /// <summary>
        /// 修改数量
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="changeType"></param>
        /// <param name="num"></param>
        /// <param name="isAdd"></param>
        private void DoChangePTypeCount(BakdlyOrderModel entity, string changeType, decimal num, bool isAdd)
        {
            // isAdd adds one and ignores num; otherwise a nonzero num replaces the quantity.
            // Example: assQty 2, assPrice 24, unitRate 12 become 3, 72 and 36 after an add.
            if (entity == null)
                return;
            if (isAdd)
            { 
                entity.assQty += 1;
                entity.RetailPriceTotal = entity.assQty * entity.assPrice;
                entity.Qty = entity.assQty * entity.unitRate;
            }
            else if (!isAdd && num != 0)
            {
                entity.assQty = num;
                entity.RetailPriceTotal = entity.assQty * entity.assPrice;
                entity.Qty = entity.assQty * entity.unitRate;
            }  
            // Same DlyOrder remove-and-append as ChangePTypeCount, moving the edited line to the
            // end; callers refresh selection and totals.
            foreach (BakdlyOrderModel item in OrderDetailList)
            {
                if (item.DlyOrder == entity.DlyOrder)
                {
                    OrderDetailList.Remove(item);
                    break;
                }
            }
            OrderDetailList.Add(entity);
        }

        /// <summary>
        /// 修改备注
        /// </summary>
        /// <param name="args">参数，不可空</param>
        private void EditComment(object args)
        {
            // Checks the selected-item property; the remark popup opens with the line's current
            // comment.
            if (OrderDetailSelectedItem == null)
            {
                TipMessageManager.ShowMessage("请选择需要编辑备注的商品");
                return;
            }
            // The callback reads OrderDetailSelectedItem when it runs, not when the popup opens.
            Action<string> action = new Action<string>(par =>
            {
                UpdateComment(par, OrderDetailSelectedItem);
            });
            EditRemark editRemark = new EditRemark(OrderDetailSelectedItem.Comment, action);
            // The close callback does nothing, so focus is not returned to the search box here.
            PopWindowHelperNew.PopWindow(editRemark, 450d, 320d, "修改备注", new Action<bool>(arg =>
            {
            }), false);
        }

        /// <summary>
        /// 更新备注
        /// </summary>
        /// <param name="par">备注</param>
        /// <param name="entity">订单商品明细</param>
        private void UpdateComment(string par, BakdlyOrderModel entity)
        {
            // String.Format turns a null remark into an empty string.
            string comment = string.Format("{0}", par);
            entity.Comment = comment;
            // The edited line moves to the end of the list; selection and totals are not refreshed
            // here.
            foreach (BakdlyOrderModel item in OrderDetailList)
            {
                if (item.DlyOrder == entity.DlyOrder)
                {
                    OrderDetailList.Remove(item);
                    break;
                }
            }
            OrderDetailList.Add(entity);
        }

        /// <summary>
        /// 合计
        /// </summary>
        public void Summary()
        {
            // AllCount sums quantities in each line's own unit, not base Qty. Example: lines of 3
            // and 2 totalling 72 and 10 give "5" and "82元"; a null or empty list blanks both.
            if (OrderDetailList != null && OrderDetailList.Any())
            {
                AllCount = OrderDetailList.Sum(p => p.assQty).ToString();
                AllPriceCount = OrderDetailList.Sum(p => p.RetailPriceTotal).ToString() + "元";
            }
            else
            {
                AllCount = string.Empty;
                AllPriceCount = string.Empty;
            }
        }

        /// <summary>
        /// 获取营业员信息
        /// </summary>
        /// <param name="entity">配货单信息</param>
        private void GetETypeEntity(PurchaseGoodsEntity entity)
        {
            // A zero id or an empty name keeps the "其他" placeholder.
            if (entity.EtypeId == 0 || string.IsNullOrEmpty(entity.EtypeName))
            {
                Etype = "其他";
                return;
            }
            // The employee is looked up by name, not by id, and is accepted only when exactly one
            // match comes back; zero or several matches keep "其他".
            var ets = ptypeBiz.GetETypeModels(entity.EtypeName);
            if (ets != null && ets.Count == 1)
            {
                etypeEntity = ets[0];
                Etype = etypeEntity.FullName;
            }
        }
    }
}
