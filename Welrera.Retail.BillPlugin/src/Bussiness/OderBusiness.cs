/*
 * Empty placeholder type with only a parameterless constructor and no members.
 */
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.Bussiness
{
    public class OderBusiness
    {

        public OderBusiness()
        {
        }
    }
}
