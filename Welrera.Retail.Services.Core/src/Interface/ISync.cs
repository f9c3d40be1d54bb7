/*
 * Declares a sync job contract: full and incremental sync entry points, two integer timing
 * properties, and the SyncType the job handles.
 */
using System;
using Welrera.Retail.Entity;
using Welrera.Retail.Common;
using Dapper.Contrib;
using Dapper;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Services.Core.Interface
{
    /// <summary>
    /// 同步发送接口
    /// </summary>
    public interface ISync 
    {
        void IncrementSync();

        void Sync();

        int TimeSencond { get; }
        //获得更新时间
        int TimeOut { get; }

        SyncType Type { get; }
    }
}
