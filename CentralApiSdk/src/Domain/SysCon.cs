/*
 * Holds one named entry with an Order, a STATS code and a NUMBER.
 */
namespace CentralApiSdk.Domain
{
    public class SysCon : WelreraObject
    {
        public int Order { get; set; }

        public string NAME { get; set; }

        public int STATS { get; set; }

        public int NUMBER { get; set; }
    }
}
