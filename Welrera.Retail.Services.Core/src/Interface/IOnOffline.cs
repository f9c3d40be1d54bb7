/*
 * Extends IStorage with separate online and offline saves, each taking an R request limited to
 * DataEntity and returning a T result.
 */
using Welrera.Retail.Services.Core.Entity;

namespace Welrera.Retail.Services.Core.Interface
{
    public interface IOnOffline<T, R> : IStorage<R> where R : DataEntity
    {
        T OnlineSave(R request);

        T OfflineSave(R request);
    }
}
