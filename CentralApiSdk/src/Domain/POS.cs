/*
 * Data-only record for one POS terminal, with an id, name, code and stop, deleted and self-sale
 * flags.
 */
namespace CentralApiSdk.Domain
{
    /// <summary>
    /// POS
    /// </summary>
    public class POS : WelreraObject
    {
        public ulong ID { get; set; }

        public string POSName { get; set; }

        public bool IsStop { get; set; }

        public string POSCode { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsSelfSale { get; set; }
    }
}
