/*
 * Declares a parameterless Invoke contract and an enum with Bill and Vip values.
 */
namespace Welrera.Retail.Services.Core
{
    public interface IData
    {
        void Invoke();
    }

    /// <summary>
    /// OnOfflineDataType 类型
    /// </summary>
    public enum OnOfflineDataType
    {
        Bill,
        Vip
    }  
}
