/*
 * One named config entry: SubName, SubValue and SubComment strings, with Stats and Order integers.
 */
namespace CentralApiSdk.Domain
{
    public class SysConfigDataEntity : WelreraObject
    {
        public string SubName { get; set; }
        public string SubValue { get; set; }
        public string SubComment { get; set; }
        public int Stats { get; set; }
        public int Order { get; set; }
    }
}
