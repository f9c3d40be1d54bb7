/*
 * Carries a list of bills plus TotalResults, which is set separately from Bills.Count.
 */
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    public class EShopOrderErpEntity : WelreraObject
    {
        public List<EshopBillEntity> Bills { get; set; }

        public int TotalResults { get; set; }
    }
}
