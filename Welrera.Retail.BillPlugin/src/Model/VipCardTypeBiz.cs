/*
 * Reads a local member card type's preference settings for the current user's company.
 */
using Welrera.Retail.Entity;
using Welrera.Retail.BillPlugin.DB;

namespace Welrera.Retail.BillPlugin.Model
{
    /// <summary>
    /// 会员优惠方案
    /// </summary>
    public class VipCardTypeBiz
    {
        string companyid = string.Empty;

        public VipCardTypeBiz()
        {
            companyid =Common.Business.CurrentAuthHelper.CurrentUser.CompanyID;
        }

        /// <summary>
        /// 获取本地会员优惠方案
        /// </summary>
        /// <param name="cardTypeId"></param>
        /// <returns></returns>
        public CardTypeEntity GetVipCardPreferenceWay(string cardTypeId)
        {
            // The DB method takes the card type ID first and the company ID second.
            return new VipCardTypeDB().GetCardTypeByCardTypeId(cardTypeId, this.companyid);
        }
    }
}
