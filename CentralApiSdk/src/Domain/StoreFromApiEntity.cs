/*
 * Data-only pair of a store id and a store name.
 */
namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 接口返回的单门店信息
    /// </summary>
    public class StoreFromApiEntity : WelreraObject
    {
        public ulong StoreId { get; set; }

        public string StoreName { get; set; }
    }
}
