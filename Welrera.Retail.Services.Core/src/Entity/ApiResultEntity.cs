/*
 * Pairs an untyped data payload with its total record count.
 */
namespace Welrera.Retail.Services.Core.Entity
{
    public class ApiResultEntity
    {
        public int TotalCount { get; set; }

        public object Datas { get; set; }
    }
}
