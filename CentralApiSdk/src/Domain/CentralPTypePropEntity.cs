/*
 * Holds one titled property record with a remark and an enabled flag, scoped by profileid; setters
 * apply no checks.
 */
namespace CentralApiSdk.Domain
{
    public class CentralPTypePropEntity : WelreraObject
    {
        public ulong id { get; set; }

        public string title { get; set; }

        public string remark { get; set; }

        public bool enabled { get; set; }

        public ulong profileid { get; set; }
    }
}
