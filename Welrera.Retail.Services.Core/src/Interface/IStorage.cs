/*
 * Declares a single Save operation that takes an R request and reports success as a bool.
 */
namespace Welrera.Retail.Services.Core.Interface
{
    public interface IStorage<R>
    {
        bool Save(R Request);
    }
}
