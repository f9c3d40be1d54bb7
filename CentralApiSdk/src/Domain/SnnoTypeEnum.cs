/*
 * Four explicitly numbered kinds, with Unknow as the zero default.
 */
namespace CentralApiSdk.Domain
{
    public enum SnnoTypeEnum
    {
        Unknow = 0,
        Snno = 1,
        Sn1 = 2,
        Sn2 = 3,
    }
}
