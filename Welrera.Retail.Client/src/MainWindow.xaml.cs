/*
 * Hosts the main plugin's view in the content area and routes the MainMessage traffic plugins
 * send. That traffic covers view changes, opening plugins, forwarding plugin messages, the
 * salesperson name and returns to the sales view. The constructor hands the canvas to AppInit.Init
 * first, then binds the plugin lists and registers for messages. It also starts network monitoring
 * and incremental sync, connects the message center on a background task, and creates the customer
 * screen. Messages may arrive on any thread and are marshalled to the UI before handling. ShowView
 * is the one place content is set, and it restores the sales title whenever the main view returns.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using MessageCenter.Client;
using Welrera.Retail.Client.Init;
using Welrera.Retail.Client.ViewModel;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Model;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Syncs;
using Welrera.Retail.Services.Core.Utils;

namespace Welrera.Retail.Client
{
    /// <summary>
    /// 主窗口：内容区显示主插件（开单）的视图，底部是主插件的功能按钮和各插件按钮；
    /// 处理插件发来的 MainMessage，并启动网络监控、后台同步、消息中心和客显屏
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MainWindowViewModel vm;
        private readonly IPlugin mainPlugin;
        /// <summary>
        /// Non-null exactly while the offline tip is on the canvas.
        /// </summary>
        private NetTip netTip;
        /// <summary>
        /// The view that was showing when a page was opened. CloseLeftLoaing returns to it, and it
        /// stays set afterwards.
        /// </summary>
        private FrameworkElement pageOwner;

        public MainWindow()
        {
            InitializeComponent();
            AppInit.Init(mainCanvas);
            vm = new MainWindowViewModel();
            DataContext = vm;

            mainPlugin = PluginManager.Instance.GetMainPlugin();
            headerPlugins.ItemsSource = PluginManager.Instance.GetHeaderViewPlugins();
            // Without a main plugin, the content area and function bar stay empty and every return
            // to the sales view shows nothing.
            if (mainPlugin != null)
            {
                funcs.ItemsSource = mainPlugin.Funcs;
                ShowView(mainPlugin.View);
            }
            // Registered with this window as recipient. The handler is marshalled because senders
            // may be on background threads.
            Messenger.Default.Register<MainMessage>(this, msg => DispatcherHelper.CheckBeginInvokeOnUI(() => HandleMessage(msg)));

            // Registers vm.GetNoticesCount with SyncOrderCont under the key "main".
            SyncOrderCont.AddAction("main", vm.GetNoticesCount);
            // The monitor's callback may come from any thread, so it is marshalled before the tip
            // is touched.
            new ClientUtils(connected => DispatcherHelper.CheckBeginInvokeOnUI(() => ShowNetTip(connected))).StartMonitorNet();
            SyncManager.StartIncrementSync();
            // Connecting on a task keeps the constructor from waiting on the message center.
            Task.Factory.StartNew(() => MessageCenterHub.Instance.Connect());
            ShowCustomerScreen();
        }

        /// <summary>
        /// 视图消息切换内容区（没有视图时回到开单）并更新开单/退货/换货的标题，插件消息转给 UniqueMark 对应的插件
        /// </summary>
        private void HandleMessage(MainMessage msg)
        {
            // Sender is tried as four types. Only the first branch whose test passes runs, so an
            // entity sender never reaches the MessageType branches.
            var entity = msg.Sender as ChangeViewEntity;
            var plugin = msg.Sender as IPlugin;
            var pluginMessage = msg.Sender as PluginMessage;
            var mainMessage = msg.Sender as MainWindowMessage;
            if (entity != null)
            {
                if (msg.Type == MessageType.OpenPageView)
                {
                    // 详情页确认后（CloseLeftLoaing）回到打开它的列表
                    pageOwner = content.Content as FrameworkElement;
                }
                // 标题只随视图切换（换货界面是反向操作）变，不随同名的弹出窗口（如换货选单）变
                if ((msg.Type == MessageType.ChangeView || msg.Type == MessageType.反向操作)
                    && (entity.Name == "开单" || entity.Name == "退货" || entity.Name == "零售退货" || entity.Name == "换货"))
                {
                    // Replace strips any 零售 prefix before adding one. For example, 退货 and 零售退货
                    // both give "  零售退货".
                    vm.RetailType = "  零售" + entity.Name.Replace("零售", string.Empty);
                }
                // 回到开单显示主插件自己的视图：挂单、取单和快捷键都绑定在它上面
                ShowView(entity.Name == "开单" || entity.View == null ? mainPlugin?.View : entity.View);
            }
            else if (plugin != null)
            {
                // Init 重建插件的视图，每次打开都是最新数据（如交班汇总）
                plugin.Init();
                ShowView(plugin.View);
            }
            else if (pluginMessage != null)
            {
                // The first plugin whose mark matches receives the message. With no match, the
                // message is dropped.
                var target = PluginManager.Instance.GetPlugins().Find(p => p.PluginUniqueMark == pluginMessage.UniqueMark);
                if (target != null)
                {
                    target.ReceiveMessage(pluginMessage.Message);
                }
            }
            else if (mainMessage != null && mainMessage.type == "etypeName")
            {
                // Only a MainWindowMessage of type "etypeName" updates the salesperson label.
                vm.EtypeShowName = "  营业员：" + mainMessage.Message;
            }
            else if (msg.Type == MessageType.CloseLeftLoaing)
            {
                // Falls back to the main view when no page was ever opened.
                ShowView(pageOwner ?? mainPlugin?.View);
            }
            else if (msg.Type == MessageType.UpdateMessage || msg.Type == MessageType.RefreshPayDate)
            {
                // 设置窗口关闭后，开单插件重新加载支付方式
                mainPlugin?.ReceiveMessage("baseinfo");
            }
            else if (msg.Type == MessageType.CancelPage || msg.Type == MessageType.BackOrderQueryMain || msg.Type == MessageType.BackToMain)
            {
                ShowView(mainPlugin?.View);
            }
        }

        private void ShowView(FrameworkElement view)
        {
            content.Content = view;
            // Reference comparison: only the main plugin's own view object counts as the sales
            // view.
            if (view != null && mainPlugin != null && view == mainPlugin.View)
            {
                // 每条回到开单视图的路（底栏的开单按钮、取消、返回）都换回开单的标题
                vm.RetailType = "  零售开单";
                // Queued at Loaded priority so ChangeVisible runs after the view has been laid out
                // in the content area.
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new System.Action(() => mainPlugin.ChangeVisible(view)));
            }
        }

        private void PluginButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the plugin, so the IPlugin branch runs: the plugin's view is
            // rebuilt and then shown.
            HandleMessage(new MainMessage { Type = MessageType.OpenPlugin, Sender = ((Button)sender).Tag });
        }

        private void FuncButton_Click(object sender, RoutedEventArgs e)
        {
            ((PluginFunc)((Button)sender).Tag).FuncAction();
        }

        /// <summary>
        /// 断网时在画布上提示，恢复联网后移除
        /// </summary>
        private void ShowNetTip(bool connected)
        {
            // The null check stops repeated offline reports from stacking tips.
            if (!connected && netTip == null)
            {
                netTip = new NetTip(mainCanvas, "网络已断开，当前为离线模式，联网后数据会自动上传。", null);
                // Centres using the canvas's current width. For example, a canvas of 1200 and a
                // tip of 400 give a left of 400.
                Canvas.SetLeft(netTip, (mainCanvas.ActualWidth - netTip.Width) / 2);
                Canvas.SetTop(netTip, 80);
                // The high Z-index keeps the tip above canvas children with lower values.
                Panel.SetZIndex(netTip, 9000);
                mainCanvas.Children.Add(netTip);
            }
            else if (connected && netTip != null)
            {
                mainCanvas.Children.Remove(netTip);
                netTip = null;
            }
        }

        /// <summary>
        /// 客显屏总要创建（开单时用它的 viewModel），有第二块屏幕时才显示在上面
        /// </summary>
        private void ShowCustomerScreen()
        {
            var screen = new CustomerScren();
            // The first non-primary screen in Forms' screen list is used.
            var second = System.Windows.Forms.Screen.AllScreens.FirstOrDefault(s => !s.Primary);
            if (second == null)
            {
                // On a single monitor the screen object is created but never shown.
                return;
            }
            screen.WindowStartupLocation = WindowStartupLocation.Manual;
            screen.Left = second.Bounds.Left;
            screen.Top = second.Bounds.Top;
            screen.Width = second.Bounds.Width;
            screen.Height = second.Bounds.Height;
            screen.Show();
        }
    }
}
