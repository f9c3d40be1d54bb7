/*
 * Builds the retail billing plugin. The constructor picks one of three billing views from the
 * current user's self-sale flag and the company's TouchMode setting. It registers keyboard
 * shortcut actions under display names with KeyboardManager, and registers pop-up window types
 * under string keys with PluginWindowHelper so the actions can later open them by key. The host
 * reads View, Funcs and the other IPlugin properties, and sends string commands through
 * ReceiveMessage, which routes them to the view's MainViewModel. UpBillAction and GetBillAction
 * capture the chosen view and read its DataContext when they run, and most window-opening actions
 * first check a permission code.
 */
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Model;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Utils;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using CommonEnums = Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.BillPlugin.Enums;

namespace Welrera.Retail.BillPlugin
{
    /// <summary>
    /// 开单插件
    /// </summary>
    public class BillPlugin : IPlugin
    {
        /// <summary>
        /// The view built once in the constructor. View returns this same instance on every get,
        /// and several registered actions hold a reference to it.
        /// </summary>
        FrameworkElement view;

        #region IPlugin Members

        public BillPlugin()
        {
            // Self-sale takes precedence, so a self-sale user gets SelfSale even when TouchMode is
            // on. The ?. means a missing TouchMode config compares null with "1" and falls through
            // to MainNew.
            if (CurrentAuthHelper.CurrentUser.PosSelfSale)
            {
                view = new SelfSale();
            }
            else if (SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID)?.ConfigValue == "1")
            {
                view = new MainTouch();
            }
            else
            {
                view = new MainNew();
            }
            // Each action is registered under a shortcut display name. BillingRefundAction and
            // MoneyBoxAction take no view; the rest receive the chosen view, though only
            // UpBillAction and GetBillAction read it.
            KeyboardManager.Instance.DoRegisterAction(new BillingRefundAction(), "开单退货");
            KeyboardManager.Instance.DoRegisterAction(new MoneyBoxAction(), "钱箱");
            KeyboardManager.Instance.DoRegisterAction(new UpBillAction(view), "挂单");
            KeyboardManager.Instance.DoRegisterAction(new GetBillAction(view), "取单");
            KeyboardManager.Instance.DoRegisterAction(new OrderNoticeAction(view), "自提配送");
            KeyboardManager.Instance.DoRegisterAction(new BackChangeSelectorAction(view), "换货");
            KeyboardManager.Instance.DoRegisterAction(new PurchaseGoodsAction(view), "要货管理");
            KeyboardManager.Instance.DoRegisterAction(new GetSalesOrderAction(view), "零售查询");
            KeyboardManager.Instance.DoRegisterAction(new StoreStockQueryAction(view), "门店库存查询");
            KeyboardManager.Instance.DoRegisterAction(new AllotOrderAction(view), "调拨管理");
            KeyboardManager.Instance.DoRegisterAction(new OrderInOutListAction(view), "出入库查询");

            // These keys are the strings the action classes below pass to PluginWindowHelper.Show,
            // so renaming a key here needs the same change at the matching Show call.
            PluginWindowHelper.Regist("BackChangeSelector", typeof(BackChangeSelector));
            PluginWindowHelper.Regist("OrderInOutListNew", typeof(OrderInOutListNew));
            PluginWindowHelper.Regist("StoreStockQueryNew", typeof(StoreStockQueryNew));
            PluginWindowHelper.Regist("GetSalesOrderNew", typeof(GetSalesOrderNew));
            PluginWindowHelper.Regist("OrderNoticeNew", typeof(OrderNoticeNew));
            PluginWindowHelper.Regist("AllotOrderNew", typeof(AllotOrderNew));
            PluginWindowHelper.Regist("AllotOrderPlanNew", typeof(AllotOrderPlanNew));
            PluginWindowHelper.Regist("PurchaseGoods", typeof(PurchaseGoods));
        }

        public FrameworkElement View
        {
            get { return view; }
        }


        /// <summary>
        /// The commands are tested with separate ifs rather than else-if, but the strings differ,
        /// so only one branch runs per call. param.ToString() is evaluated for each test, so param
        /// must be non-null. Each branch casts the view's DataContext to MainViewModel without a
        /// null check.
        /// </summary>
        public void ReceiveMessage(object param)
        {
            if (param.ToString() == "shortcut")
            {
                MainViewModel vm = (View.DataContext as MainViewModel);
                vm.GetAllShortut();
            }
            if (param.ToString() == "baseinfo")
            {
                MainViewModel vm = (View.DataContext as MainViewModel);
                vm.UpdateBaseInfo();
            }
            if (param.ToString() == "steelconfig")
            {
                MainViewModel vm = (View.DataContext as MainViewModel);
                vm.CreateSteelYard();
            }

            // 客户端屏幕初始化新消息
            if (param.ToString() == "SetCusScrenInfo")
            {
                MainViewModel vm = (View.DataContext as MainViewModel);
                // Runs before SettleContent is read, so the message carries the state after this
                // call.
                vm.SetCusScrenInfo("list");
                // The payload is pipe-separated: settle content "X" with the summary screen type's
                // integer value N gives "X|N", sent on the CusScreen channel.
                string content = string.Format("{0}|{1}", vm.SettleContent, (int)ScreenSelectType.商品汇总);

                Messenger.Default.Send(content, CommonEnums.MessengerEnum.CusScreen);
            }
        }

        /// <summary>
        /// Nothing to initialise; all setup happens in the constructor.
        /// </summary>
        public void Init()
        {
        }


        public PluginType Type
        {
            get { return PluginType.BILL; }
        }

        public string PluginUniqueMark
        {
            get { return "BillPlugin"; }
        }

        public string Name
        {
            get { return "零售开单"; }
        }

        public ImageSource Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Each get builds a new list and new BitmapImage objects. The icons are loaded from an
        /// Icon folder beside the plugin assembly, and the four entries map toolbar buttons to
        /// methods of this class.
        /// </summary>
        public IList<PluginFunc> Funcs
        {
            get
            {
                // The path is formed by appending to the executing assembly's directory, so the
                // icon files must sit in an Icon subfolder next to the DLL.
                string filepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\Icon\sale.png";
                BitmapImage img = new BitmapImage(new Uri(filepath, UriKind.RelativeOrAbsolute));

                string filepath1 = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\Icon\return.png";
                BitmapImage img1 = new BitmapImage(new Uri(filepath1, UriKind.RelativeOrAbsolute));

                string filepath2 = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\Icon\guadan.png";
                BitmapImage img2 = new BitmapImage(new Uri(filepath2, UriKind.RelativeOrAbsolute));


                string filepath3 = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\Icon\getorder.png";
                BitmapImage img3 = new BitmapImage(new Uri(filepath3, UriKind.RelativeOrAbsolute));

                string filepath4 = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\Icon\prefee.png";
                BitmapImage img4 = new BitmapImage(new Uri(filepath4, UriKind.RelativeOrAbsolute));

                string filepath5 = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\Icon\box.png";
                BitmapImage img5 = new BitmapImage(new Uri(filepath5, UriKind.RelativeOrAbsolute));

                System.Collections.Generic.List<PluginFunc> list = new List<PluginFunc>()
                {
                    new PluginFunc{Icon = img1, Name = "退货",FuncAction =  BackRetailUpBill},
                    new PluginFunc{Icon = img2, Name = "挂单", FuncAction = UpBill},
                    new PluginFunc{Icon = img3, Name="取单", FuncAction =GetBill},
                    new PluginFunc{Icon = img5, Name = "钱箱" ,FuncAction = OpenMoneyBox}     
                };

                return list;
            }
        }
        #endregion

        /// <summary>
        /// 挂单
        /// </summary>
        public void UpBill()
        {
            // Passes "up", the same argument UpBillAction uses, so the toolbar button and the
            // shortcut hold the bill the same way.
            var vm = View.DataContext as MainViewModel;
            if (vm != null)
            {
                vm.UpBill("up");
            }
            // Background priority queues the focus change until pending input and layout work has
            // run, so the product code box (the one MainNew or MainTouch hands to the view model)
            // gets focus after the hold has refreshed the screen.
            View.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                Keyboard.Focus(vm.txtPtypeBox);
            }));
        }



        public void GetBill()
        {

            // Calls GetOriginBill with null, as GetBillAction does, so the toolbar button and the
            // shortcut behave alike. The view's DataContext must be a MainViewModel.
            var vm = View.DataContext as MainViewModel;
            vm.GetOriginBill(null);
        }

        /// <summary>
        /// 切换到退货界面
        /// </summary>
        void BackRetailUpBill()
        {
            // The view is switched by message. The ChangeView message carries a new RefundNew and
            // its title, and this class does not swap views itself.
            ChangeViewEntity entity = new ChangeViewEntity();
            entity.Name = "零售退货";
            entity.View = new RefundNew();
            MessagerManager.SendMessage(new MainMessage { Type = MessageType.ChangeView, Sender = entity });
        }

        void OpenPreFee()
        {
            // Shows the pre-fee window as a 540 by 300 pop-up. The callback returns focus to the
            // product box only when its flag is false, and it finds that box through the plugin's
            // View, not through the local pop-up.
            var view = new PreFeeViewNew();
            PopWindowHelperNew.PopWindow(view, 540, 300, "钱箱管理", (arg) =>
            {
                if (!arg)
                {
                    var vm = (View.DataContext as RetailBaseViewModel);
                    vm.txtPtypeBox.Focus();
                }
            }, false);
        }
        void OpenMoneyBox()
        {
            // The cash drawer is opened before the pop-up is shown, so it is already open whatever
            // the user then does in the window.
            var print = new BillPrint();
            print.OpenCashBox();
            OpenPreFee();
        }

        public int Index
        {
            get { return 0; }
        }

        public void ChangeVisible(System.Windows.FrameworkElement fe = null)
        {
            // A null element is ignored. So is a DataContext that is not a RetailBaseViewModel, or
            // one without a product box. Otherwise focus moves to the product code box.
            if (fe == null)
            {
                return;
            }

            RetailBaseViewModel vm = fe.DataContext as RetailBaseViewModel;

            if (vm != null && vm.txtPtypeBox != null)
            {
                vm.txtPtypeBox.Focus();
            }
        }
    }

    #region 开单快捷操作
    public class UpBillAction : BaseAction
    {
        public UpBillAction(FrameworkElement parentUI = null)
        {
            // Uses the parentUI captured at construction, not the UI argument, so the action must
            // be built with the bill view, as the plugin constructor does. A DataContext of
            // another type is skipped.
            Action = UI =>
            {
                MainViewModel vm = (parentUI.DataContext as MainViewModel);
                if (vm != null)
                {
                    vm.UpBill("up");
                }
            };
        }
    }
    /// <summary>
    /// 网店订单处理（自提/配送）
    /// </summary>
    public class OrderNoticeAction : BaseAction
    {
        public OrderNoticeAction(FrameworkElement parentUI = null)
        {
            Action = UI =>
            {
                // Opens the window by the key registered in the plugin constructor. Neither
                // parentUI nor UI is used.
                PluginWindowHelper.Show("OrderNoticeNew", "网店订单处理（自提/配送）");
            };
        }
    }
    /// <summary>
    /// 换货选择
    /// </summary>
    public class BackChangeSelectorAction : BaseAction
    {
        public BackChangeSelectorAction(FrameworkElement parentUI = null)
        {
            Action = UI =>
            {
                // Opens the window by the key registered in the plugin constructor. The passed
                // view is not used.
                PluginWindowHelper.Show("BackChangeSelector", "换货");
            };
        }
    }
    

    /// <summary>
    /// 要货管理
    /// </summary>
    public class PurchaseGoodsAction : BaseAction
    {
        public PurchaseGoodsAction(FrameworkElement parentUI = null)
        {
            Action = UI =>
            {
                // The connection check comes before the permission check, so an offline user sees
                // the connection message even without permission. Each failure shows a tip and
                // returns without opening the window.
                if (!ClientUtils.ServerConnected())
                {
                    TipMessageManager.ShowMessage("离线不能操作要货，请连接网络！");
                    return;
                }
                // Permission is looked up by user, company and a numeric code. The other window
                // actions follow the same pattern with their own codes.
                bool pm = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2269);
                if (!pm)
                {
                    TipMessageManager.ShowMessage("该登陆账户没有该权限");
                    return;
                }

                PluginWindowHelper.Show("PurchaseGoods", "要货管理");
            };
        }
    }
    /// <summary>
    /// 调拨管理
    /// </summary>
    public class AllotOrderAction : BaseAction
    {
        public AllotOrderAction(FrameworkElement parentUI = null)
        {
            Action = UI =>
            {
                // Unlike PurchaseGoodsAction, no server connection check is made before the
                // permission lookup.
                bool pm = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2200);
                if (!pm)
                {
                    TipMessageManager.ShowMessage("您没有查看调拨单的权限！");
                }
                else
                    PluginWindowHelper.Show("AllotOrderNew", "调拨管理");

            };
        }
    }

    /// <summary>
    /// 零售查询
    /// </summary>
    public class GetSalesOrderAction : BaseAction
    {
        public GetSalesOrderAction(FrameworkElement parentUI = null)
        {
            Action = UI =>
            {
                // The window opens only if the permission lookup succeeds; otherwise a tip is
                // shown instead.
                bool pm = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2206);
                if (!pm)
                {
                    TipMessageManager.ShowMessage("您没有零售查询的权限！");
                }
                else
                    PluginWindowHelper.Show("GetSalesOrderNew", "零售查询");
            };
        }
    }

    /// <summary>
    /// 门店库存查询
    /// </summary>
    public class StoreStockQueryAction : BaseAction
    {
        public StoreStockQueryAction(FrameworkElement parentUI = null)
        {
            Action = UI =>
            {
                // The window opens only if the permission lookup succeeds; otherwise a tip is
                // shown instead.
                bool pm = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2205);
                if (!pm)
                {
                    TipMessageManager.ShowMessage("您没有门店库存查询的权限！");
                }
                else
                    PluginWindowHelper.Show("StoreStockQueryNew", "门店库存查询");

            };
        }
    }
    /// <summary>
    /// 出入库计划单
    /// </summary>
    public class OrderInOutListAction : BaseAction
    {
        public OrderInOutListAction(FrameworkElement parentUI = null)
        {
            Action = UI =>
            {
                // The window title shown here differs from the shortcut name the plugin registers
                // this action under.
                bool pd = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2203);
                if (!pd)
                {
                    TipMessageManager.ShowMessage("您没有查看出入库计划单的权限！");
                }
                else
                    PluginWindowHelper.Show("OrderInOutListNew", "出入库计划单");
            };
        }
    }
    /// <summary>
    /// 数卡消费
    /// </summary>
    public class VipCardSettleAction : BaseAction
    {
        public VipCardSettleAction(FrameworkElement parentUI = null)
        {
            // Runs the view model's number-card consume command with no parameter. It does nothing
            // when the captured view's DataContext is not a MainViewModel.
            Action = UI =>
             {
                 MainViewModel vm = (parentUI.DataContext as MainViewModel);
                 if (vm != null)
                 {
                     vm.NumberCardConsumeCommand.Execute(null);
                 }
             };
        }
    }
    #endregion

    /// <summary>
    /// 取单
    /// </summary>
    public class GetBillAction : BaseAction
    {
        public GetBillAction(FrameworkElement parentUI = null)
        {
            Action = UI =>
            {
                // Unlike UpBillAction, there is no type check here, so the captured view's
                // DataContext must be a MainViewModel.
                MainViewModel vm = (parentUI.DataContext as MainViewModel);
                vm.GetOriginBill(null);
            };
        }
    }

    /// <summary>
    /// 开单 退货 切换
    /// </summary>
    public class BillingRefundAction : BaseAction
    {
        public BillingRefundAction()
            : base()
        {
            // Sets ActionArgu, which receives a name string, rather than Action. "退货" builds a
            // RefundNew and "开单" builds a MainNew. Any other name still sends the message, without
            // assigning View on the entity.
            ActionArgu = name =>
            {
                ChangeViewEntity entity = new ChangeViewEntity();
                entity.Name = name;
                if (name == "退货")
                {
                    entity.View = new RefundNew();
                }
                else if (name == "开单")
                {
                    // This branch always builds MainNew, even when the plugin itself started with
                    // MainTouch or SelfSale.
                    entity.View = new MainNew();
                }
                MessagerManager.SendMessage(new MainMessage { Type = MessageType.ChangeView, Sender = entity });
            };
        }
    }

    public class MoneyBoxAction : BaseAction
    {
        public MoneyBoxAction()
        {
            Action = parentUI =>
            {
                // The action's argument is cast to FrameworkElement and passed on for restoring
                // focus. A non-element argument makes the cast throw before the drawer opens.
                var view = (FrameworkElement)parentUI;
                var print = new BillPrint();
                print.OpenCashBox();
                OpenPreFee(view);
            };
        }

        /// <summary>
        /// Unlike the plugin's OpenPreFee, this callback refocuses the product box whatever the
        /// flag is. It uses the element passed in rather than the plugin view, so that element's
        /// DataContext must be a RetailBaseViewModel.
        /// </summary>
        void OpenPreFee(FrameworkElement view)
        {
            var pre = new PreFeeViewNew();
            PopWindowHelperNew.PopWindow(pre, 540, 300, "钱箱管理", (arg) =>
            {
                var vm = (view.DataContext as RetailBaseViewModel);
                vm.txtPtypeBox.Focus();
            }, false);
        }
    }
}
