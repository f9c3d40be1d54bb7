/*
 * Main POS window view model. It sets the order type to retail bill, subscribes to the
 * advert-publish message to refresh the customer screen with "list", and starts an incremental
 * order sync on a background task.
 */
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Command;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// pos主窗口vm
    /// </summary>
    public class MainViewModel : RetailBaseViewModel
    {

        public MainViewModel()
        {
            orderType = VchTypes.RetailBill;
            //注册消息
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(MessengerEnum.Advert_Publish);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<string>(MessengerEnum.Advert_Publish, arg =>
            {
                SetCusScrenInfo("list");
            });
            // The sync runs on the thread pool and is not awaited; the constructor returns at
            // once, and exceptions from it are not observed here.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Welrera.Retail.Services.Core.Syncs.SyncOrderCont syncOrderCont = new Services.Core.Syncs.SyncOrderCont();
                syncOrderCont.IncrementSync();
            });
        }

    }
}
