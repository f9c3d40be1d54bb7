/*
 * Bundles the filters and paging of an online-shop order query: ProfileId, TradeIDs, QueryType,
 * Keyword, status codes, PageNo and PageSize, and a time window.
 */
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    public class EShopRequestEntity : WelreraObject
    {
        public ulong ProfileId { get; set; }

        public List<string> TradeIDs { get; set; }

        /// <summary>
        /// 0按创建时间 1待处理订单 2按下载时间
        /// </summary>
        public int QueryType { get; set; }

        public string Keyword { get; set; }

        public int SendStatus { get; set; }

        public int MallSendType { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        /// <summary>
        /// Kept as strings, so nothing here parses or checks the time format.
        /// </summary>
        public string BeginTime { get; set; }

        public string EndTime { get; set; }
    }
}
