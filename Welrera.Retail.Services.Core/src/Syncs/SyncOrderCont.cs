/*
 * Gathers three counts, from OrderNoticeBiz, OrderInOutListBiz and AllotOrderDownloadBiz, into a
 * NoticesOrderCountEntity, serialises it to JSON and passes that string to every callback
 * registered through AddAction. Callbacks are stored by key, and registering a key again replaces
 * its earlier callback. The static dictionary is created on the first registration, so a run with
 * no registrations still fetches the counts but calls nothing.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncOrderCont : ISync
    {
        /// <summary>
        /// Callbacks keyed by name; written and read under noticeLock while this sync runs on its
        /// own thread.
        /// </summary>
        public static Dictionary<string, Action<object>> noticeActionList = null;

        private static readonly object noticeLock = new object();

        public static void AddAction(string key, Action<object> ac)
        {
            lock (noticeLock)
            {
                if (noticeActionList == null)
                {
                    noticeActionList = new Dictionary<string, Action<object>>();
                }
                if (noticeActionList.ContainsKey(key))
                {
                    noticeActionList.Remove(key);
                }
                noticeActionList.Add(key, ac);
            }
        }
        
        public void IncrementSync()
        {
            // ServerConnected checks the network again only when the cached result is more than 10
            // seconds old. When the server is unreachable, no counts are fetched and no callback
            // runs.
            if (!ClientUtils.ServerConnected())
            {
                return;
            }

            // 自提配送、出入库计划、调拨管理三个角标的待办数
            var user = CurrentAuthHelper.CurrentUser;
            NoticesOrderCountEntity e = new NoticesOrderCountEntity();
            e.NoticeOrderCount = new OrderNoticeBiz().GetOrderNoticeCount(null);
            e.InOutOrderCount = new OrderInOutListBiz(user.CompanyID, user.AuthToken, null).GetOrderInOutTotal();
            e.AllotOrderCount = new AllotOrderDownloadBiz(user.CompanyID, user.AuthToken).GetAllotOrderCount();
            // Every callback gets the same JSON of the entity.
            string newjson = Newtonsoft.Json.JsonConvert.SerializeObject(e);

            List<Action<object>> actions = null;
            lock (noticeLock)
            {
                if (noticeActionList != null && noticeActionList.Any())
                {
                    // The callbacks are copied inside the lock and invoked outside it. A callback
                    // can therefore call AddAction without changing the collection being looped
                    // over, and other threads can register while the callbacks run on this sync's
                    // thread.
                    actions = noticeActionList.Values.ToList();
                }
            }
            if (actions != null)
            {
                foreach (var action in actions)
                {
                    action.Invoke(newjson);
                }
            }
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_OrderCount; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.SyncOrderCont; }
        }
    }
}
