/*
 * Saves member consumption records through VipMemberConsumeDAL, scoped to the company ID given to
 * the constructor.
 */
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Entity;

namespace Welrera.Retail.BillPlugin.Model
{
    /// <summary>
    /// 会员信息
    /// </summary>
    public class VipMemberBiz
    { 
        string companyId;

        public VipMemberBiz(string companyid)
        {
            companyId = companyid;
        }

        /// <summary>
        /// 保存memberconsume数据
        /// </summary>
        /// <param name="consume"></param>
        /// <returns></returns>
        public bool SaveVipMemberConsume(CustomerConsumeEntity consume,string orderid=null)
        {
            VipMemberConsumeDAL db = new VipMemberConsumeDAL(companyId);
            // orderid defaults to null and is forwarded as given, and the result is whatever the
            // DAL reports.
            return db.SaveVipMemberConsume(consume, orderid);
        }
    }
}
