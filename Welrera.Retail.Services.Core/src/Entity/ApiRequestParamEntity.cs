/*
 * Carries paging arguments and a last sync time for an API request.
 */
using System;

namespace Welrera.Retail.Services.Core.Entity
{
    public class ApiRequestParamEntity
    {
        public DateTime LastSyncTime { get; set; }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }
    }
}
