/*
 * Forwards a member consumption record and an optional order id to
 * VipMemberConsumeSaveImpl.OnlineSave and returns its boolean result; the constructor stores a
 * company id.
 */
using Welrera.Retail.Entity;
using Dapper;
using System.Transactions;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.BillPlugin.DB
{
    public class VipMemberConsumeDAL
    {
        private string companyId;
        public VipMemberConsumeDAL(string companyid)
        {
            companyId = companyid;
        }
        public bool SaveVipMemberConsume(CustomerConsumeEntity cusConsume, string orderid = null)
        {
            // A new implementation object is created on every call, so nothing is kept between
            // saves.
            Welrera.Retail.Services.Core.Impl.SaveCustomer.VipMemberConsumeSaveImpl impl = new Welrera.Retail.Services.Core.Impl.SaveCustomer.VipMemberConsumeSaveImpl();
            return impl.OnlineSave(cusConsume,orderid);
        }
    }
}
