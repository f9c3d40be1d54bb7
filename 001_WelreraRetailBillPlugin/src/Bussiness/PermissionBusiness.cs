using System;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.Bussiness
{
    /// <summary>
    /// Checks the current cashier's rights for the company of the logged-in user; the user is read
    /// at each call.
    /// </summary>
    public class PermissionBusiness
    {
        public static readonly PermissionBusiness Instance = new PermissionBusiness();

        /// <summary>
        /// Any order type other than Give is checked against the retail sell control right,
        /// including returns.
        /// </summary>
        public bool HasGiveAwayPermission(VchTypes ordertype)
        {
            if (ordertype == VchTypes.Give)
            {
                return PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID, CommonEnums.SysPermission.Goods_RetailGive_ControlAuth);
            }
            else
            {
                return PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID, CommonEnums.SysPermission.Goods_RetailSell_ControlAuth);
            }
        }

        /// <summary>
        /// Single-item discount right per order type; any type other than Sell, Return or Give is
        /// always denied.
        /// </summary>
        public bool HasDiscountPermission(VchTypes ordertype)
        {
            Boolean hasPermission = false;
            if (ordertype == VchTypes.Sell)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 CommonEnums.SysPermission.Goods_SellSingleDiscount_ControlAuth);
            }
            else if (ordertype == VchTypes.Return)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 CommonEnums.SysPermission.Goods_RetailBackSingleDiscount_ControlAuth);
            }
            else if (ordertype == VchTypes.Give)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 CommonEnums.SysPermission.Goods_RetailGiveSingleDiscount_ControlAuth);
            }
            return hasPermission;
        }

        /// <summary>
        /// Equivalent-price right per order type; unknown order types are always denied, as for
        /// discounts.
        /// </summary>
        public bool HasBenefitPermission(VchTypes ordertype)
        {
            Boolean hasPermission = false;
            if (ordertype == VchTypes.Sell)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 CommonEnums.SysPermission.Goods_EquivalentPriceSell_ControlAuth);
            }
            else if (ordertype == VchTypes.Return)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 CommonEnums.SysPermission.Goods_EquivalentPriceBack_ControlAuth);
            }
            else if (ordertype == VchTypes.Give)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 CommonEnums.SysPermission.Goods_EquivalentPriceGive_ControlAuth);
            }
            return hasPermission;
        }
    }
}
