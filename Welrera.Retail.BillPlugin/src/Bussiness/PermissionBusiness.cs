/*
 * Decides, for the logged-in user and an order type, whether one right is held. Each method maps
 * the order type to one PermissionsType value and passes it, with the current user's id and
 * company id, to PermissionHelper.IsHasPermission. The class has no fields, so the shared Instance
 * carries nothing between calls, and each answer depends only on the user current at that moment.
 */
using System;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using CommonEnums = Welrera.Retail.Common.CommonEnums;

namespace Welrera.Retail.BillPlugin.Bussiness
{
    /// <summary>
    /// Checks the current cashier's rights for the company of the logged-in user; the user is read
    /// at each call.
    /// </summary>
    public class PermissionBusiness
    {
        /// <summary>
        /// Created once when the type loads; since the class keeps no state, every caller can share
        /// it without one check affecting another.
        /// </summary>
        public static readonly PermissionBusiness Instance = new PermissionBusiness();

        /// <summary>
        /// Any order type other than Give is checked against the retail sell control right,
        /// including returns.
        /// </summary>
        public bool HasGiveAwayPermission(VchTypes ordertype)
        {
            // Exchange bills check their own giveaway right; sales, returns and any other order
            // type fall through to the general giveaway right below.
            if (ordertype == VchTypes.RetailChangeBill)
            {
                // CurrentUser is read again on every call, so after the logged-in user changes,
                // the next check uses the new user without replacing Instance.
                return PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID, (int)PermissionsType.RetailChangeGiveawayPtypeModify);
            }
            else
            {
                return PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID, (int)PermissionsType.GiveawayPtypeModify);
            }
        }

        /// <summary>
        /// Single-item discount right per order type; any type other than Sell, Return or Give is
        /// always denied.
        /// </summary>
        public bool HasDiscountPermission(VchTypes ordertype)
        {
            // Starts as denied, so an order type that matches none of the three branches returns
            // false without any permission lookup.
            Boolean hasPermission = false;
            // Sale, return and exchange each map to a separate discount right; for example,
            // RetailBackBill checks RetailBackClientDiscountPrice rather than the sale right.
            if (ordertype == VchTypes.RetailBill)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 (int)PermissionsType.RetailSaleClientDiscount);
            }
            else if (ordertype == VchTypes.RetailBackBill)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 (int)PermissionsType.RetailBackClientDiscountPrice);
            }
            else if (ordertype == VchTypes.RetailChangeBill)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 (int)PermissionsType.RetailChangeSaleClientDiscount);
            }
            return hasPermission;
        }

        /// <summary>
        /// Equivalent-price right per order type; unknown order types are always denied, as for
        /// discounts.
        /// </summary>
        public bool HasBenefitPermission(VchTypes ordertype)
        {
            // Works the same way as HasDiscountPermission: it stays false unless one of the three
            // order types below finds its own equivalent-price right.
            Boolean hasPermission = false;
            if (ordertype == VchTypes.RetailBill)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 (int)PermissionsType.RetailSaleClientBenefit);
            }
            else if (ordertype == VchTypes.RetailBackBill)
            {
                // Returns check RetailBackBenefitClient, whose name differs in word order from the
                // sale and exchange rights on either side.
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 (int)PermissionsType.RetailBackBenefitClient);
            }
            else if (ordertype == VchTypes.RetailChangeBill)
            {
                hasPermission = PermissionHelper.IsHasPermission(Common.Business.CurrentAuthHelper.CurrentUser.UserID, Common.Business.CurrentAuthHelper.CurrentUser.CompanyID,
                                                                 (int)PermissionsType.RetailChangeSaleClientBenefit);
            }
            return hasPermission;
        }
    }
}
