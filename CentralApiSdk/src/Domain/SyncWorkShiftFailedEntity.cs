/*
 * Data-only record pairing a LocalID with an int failure type and a message.
 */
namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 班次同步失败信息
    /// </summary>
    public class SyncWorkShiftFailedEntity : WelreraObject
    {
        public ulong LocalID { get; set; }

        public int FailedType { get; set; }

        public string SyncMessage { get; set; }
    }
}
