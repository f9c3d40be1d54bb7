/*
 * Supplies the members screens with the card types of the signed-in user's company, passing that
 * company ID to CardTypeDB on each call.
 */
using System.Collections.Generic;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.MembersPlugin.DB;

namespace Welrera.Retail.MembersPlugin.Model
{     
    public class CardTypeBiz
    {
        private string ProfileID;
        public CardTypeBiz()
        {
            // The company ID is read once, so the current user must already be set when this
            // object is built.
            ProfileID = CurrentAuthHelper.CurrentUser.CompanyID;
        }

        //根据企业ID 获取卡类型实体集合
        public List<CardTypeEntity> GetCardTypeEntities()
        {
            return new CardTypeDB().GetCardTypeEntities(ProfileID);
        }
    }
}
