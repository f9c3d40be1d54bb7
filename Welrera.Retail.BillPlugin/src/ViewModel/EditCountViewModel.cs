/*
 * Edits one sale or return line (unit price, discount, discounted unit price JPrice and quantity)
 * as strings bound to the view. It recomputes the linked values as the user types and writes them
 * back into the given PtypeShowEntity on confirm. The constructor picks the visible panels from a
 * type string, copies the entity's values into backing fields, and decides from promotion
 * membership, bill type and user permissions which fields may be edited. Price and discount edits
 * update JPrice and the receivable total LightTotal, JPrice edits update the discount and total,
 * and count edits update the total. OkCommand validates through CheckInfo, updates the entity and
 * passes it to the callback; closing passes null.
 */
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common.CommonEnums;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 修改数量价格（重写）
    /// </summary>
    public class EditCountViewModel : SelectorBaseViewModel
    {
        /// <summary>
        /// Bill type given to the constructor. RetailBill and RetailBackBill select different
        /// permissions, and only RetailBill enforces the minimum price and takes the first path in
        /// ModifyDisAndLighttotal.
        /// </summary>
        public VchTypes orderType;
        public bool isBillReturn;
        /// <summary>
        /// Quantity the line had on opening; CheckInfo compares the new quantity with it to detect
        /// a reduced combo member.
        /// </summary>
        public decimal oldCount = 0M;
        private bool canEnable = true;
        public bool isCombo;   //是否是套餐套菜（可以根据PromoVchCode判断）
        /// <summary>
        /// txtDiscount and txtJprice must be set before InputDiscount or JPrice is assigned through
        /// its property, because those setters read IsFocused; SalePrice edits assign JPrice and so
        /// need txtJprice as well.
        /// </summary>
        public TextBox txtDiscount;
        public TextBox txtJprice;
        public PromotionShowEntity promoShowEntity;    //套餐
        /// <summary>
        /// Receives the updated entity on confirm, or null when the dialog is closed.
        /// </summary>
        private Action<PtypeShowEntity> callback;
        public Action BackAction;
        private Visibility priceVisibility = Visibility.Collapsed;
        private Visibility discountVisibility = Visibility.Collapsed;
        private Visibility totalVisibility = Visibility.Collapsed;
        private Visibility countVisibility = Visibility.Collapsed;

        /// <summary>
        ///  价格面板隐藏显示问题
        /// </summary>
        public Visibility PriceVisibility
        {
            get { return priceVisibility; }
            set { priceVisibility = value; RaisePropertyChanged("PriceVisibility"); }
        }

        /// <summary>
        /// 折扣面板隐藏显示问题
        /// </summary>
        public Visibility DiscountVisibility
        {
            get { return discountVisibility; }
            set { discountVisibility = value; RaisePropertyChanged("DiscountVisibility"); }
        }

        /// <summary>
        /// 金额面板隐藏显示问题
        /// </summary>
        public Visibility TotalVisibility
        {
            get { return totalVisibility; }
            set { totalVisibility = value; RaisePropertyChanged("TotalVisibility"); }
        }


        /// <summary>
        /// 数量面板隐藏显示问题
        /// </summary>
        public Visibility CountVisibility
        {
            get { return countVisibility; }
            set { countVisibility = value; RaisePropertyChanged("CountVisibility"); }
        }

        public EditCountViewModel(PtypeShowEntity pModel, string type, bool isEnable, Action<PtypeShowEntity> callback, VchTypes vchType, bool isBillReturn, PromotionShowEntity pmShowEntity)
        {
            // Runs first and writes the visibility backing fields directly, so the panels are
            // chosen before any binding reads them.
            SetPanelVisibility(type);
            this.orderType = vchType;
            this.callback = callback;
            this.isBillReturn = isBillReturn;
            PtypeShowEntity = pModel;
            // Backing fields rather than properties are assigned here, so none of the linked
            // recalculations run and no TextBox is touched during construction.
            salePrice = pModel.Price.ToString();
            inputDiscount = pModel.Discount.ToString();
            jPrice = pModel.JPrice.ToString();
            inputCount = pModel.Count.ToString();
            lightTotal = pModel.LightTotal;
            // A line counts as a combo member when PromoVchCode is neither null, empty nor "0".
            this.isCombo = (string.IsNullOrEmpty(pModel.PromoVchCode) || pModel.PromoVchCode == "0") ? false : true;//根据单品的促销单号判断是否是套餐成员
            this.promoShowEntity = pmShowEntity;
            this.oldCount = pModel.Count;
            this.canEnable = isEnable;
            RegisterMVVMCommand();

            //操作单价权限
            this.UnitPriceEnable = !isCombo;//套餐成员不能修改单价
            // Combo members stay locked. Otherwise the price permission applies, and on a
            // RetailBackBill the return-price permission replaces that result rather than adding
            // to it.
            if (this.UnitPriceEnable)
            {
                this.UnitPriceEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)OperatorPermissionCode.修改单价);
                if (VchTypes.RetailBackBill == this.orderType)
                {
                    this.UnitPriceEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)OperatorPermissionCode.修改退货单价);
                }
            }
            //操作折扣权限
            this.DisCountEnable = !isCombo;
            // Follows the same pattern as the price flag, using the discount and return-discount
            // permissions.
            if (this.DisCountEnable)
            {
                this.DisCountEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)OperatorPermissionCode.修改折扣);
                if (VchTypes.RetailBackBill == this.orderType)
                {
                    this.DisCountEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)OperatorPermissionCode.修改退货折扣);
                }
            }

            this.PriceStr = vchType == VchTypes.RetailBackBill ? "折后(退货)单价" : "折后单价";

            // Unlike the two flags above, RetailBill asks for the discount permission and every
            // other bill type asks for the return-discount permission.
            this.IsReEnable = !isCombo;//套餐成员不能修改折扣
            if (this.IsReEnable)
            {
                if (this.orderType == VchTypes.RetailBill)
                {
                    this.IsReEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)OperatorPermissionCode.修改折扣);
                }
                else
                {
                    this.IsReEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)OperatorPermissionCode.修改退货折扣);
                }
            }

        }

        /// <summary>
        /// 设置每个面板的显示情况
        /// </summary>
        /// <param name="type">需要操作的数据类型</param>
        private void SetPanelVisibility(string type)
        {
            // Example: "数量" shows only the quantity panel, both price strings show the price
            // panel, "折扣" and "折后单价" show the discount panel, and any other string shows all four
            // panels.
            switch (type)
            {
                case "单价":
                case "退货单价":
                    priceVisibility = Visibility.Visible;
                    break;
                case "数量":
                    countVisibility = Visibility.Visible;
                    break;
                case "折扣":
                    discountVisibility = Visibility.Visible;
                    break;
                case "折后单价":
                    discountVisibility = Visibility.Visible;
                    break;
                default:
                    discountVisibility = Visibility.Visible;
                    countVisibility = Visibility.Visible;
                    priceVisibility = Visibility.Visible;
                    totalVisibility = Visibility.Visible;
                    break;
            }
        }

        private string priceStr;
        public string PriceStr
        {
            get { return priceStr; }
            set
            {
                priceStr = value;
                RaisePropertyChanged("PriceStr");
            }
        }

        private bool isReEnable;
        public bool IsReEnable
        {
            get { return isReEnable; }
            set
            {
                isReEnable = value;
                RaisePropertyChanged("IsReEnable");
            }
        }

        /// <summary>
        /// 实体对象
        /// </summary>
        private PtypeShowEntity ptypeShowEntity;
        public PtypeShowEntity PtypeShowEntity
        {
            get { return ptypeShowEntity; }
            set
            {
                ptypeShowEntity = value;
                RaisePropertyChanged("PtypeShowEntity");
            }
        }

        public RelayCommand<object> ShowStorePassCommand { get; private set; }
        public RelayCommand<object> EnterOkCommand { get; private set; }

        /// <summary>
        /// 是否能够操作价格
        /// </summary>
        private bool unitPriceEnable;

        public bool UnitPriceEnable
        {
            get { return unitPriceEnable; }
            set
            {
                unitPriceEnable = value;
                RaisePropertyChanged("EnableCount");
            }
        }

        /// <summary>
        /// 是否能够操作折扣
        /// </summary>
        private bool disCountEnable;
        public bool DisCountEnable
        {
            get { return disCountEnable; }
            set
            {
                disCountEnable = value;
                RaisePropertyChanged("EnableDisCount");
            }
        }

        /// <summary>
        /// 价格
        /// </summary>
        private string salePrice;
        public string SalePrice
        {
            get { return salePrice; }
            set
            {
                salePrice = value;
                RaisePropertyChanged("SalePrice");
                //联动计算
                ModifySale();
            }
        }

        /// <summary>
        /// 折后单价
        /// </summary>
        private string jPrice;
        public string JPrice
        {
            get { return jPrice; }
            set
            {
                jPrice = value;
                RaisePropertyChanged("JPrice");
                // Recalculates only while the user is typing in the JPrice box.
                // ModifyJpriceAndLightTotal also assigns JPrice, and this focus check keeps that
                // assignment from turning back into a discount recalculation.
                if (txtJprice.IsFocused)
                {
                    ModifyDisAndLighttotal();
                }
            }
        }

        /// <summary>
        /// 应收金额
        /// </summary>
        private decimal lightTotal;
        public decimal LightTotal
        {
            get { return lightTotal; }
            set
            {
                lightTotal = value;
                RaisePropertyChanged("LightTotal");
            }
        }

        /// <summary>
        /// 折扣
        /// </summary>
        private string inputDiscount;
        public string InputDiscount
        {
            get { return inputDiscount; }
            set
            {
                inputDiscount = value;
                RaisePropertyChanged("InputDiscount");
                // Only typing in the discount box recalculates, so the discount assignments made
                // by ModifyDisAndLighttotal leave JPrice untouched.
                if (txtDiscount.IsFocused)
                {
                    ModifyJpriceAndLightTotal();
                }
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        private string inputCount;
        public string InputCount
        {
            get { return inputCount; }
            set
            {
                inputCount = value;
                RaisePropertyChanged("InputCount");
                // Quantity changes recompute the total whichever control has focus.
                ModifyLightTotal();
            }
        }

        /// <summary>
        /// 重新计算折扣和应收金额
        /// </summary>
        private void ModifyDisAndLighttotal()
        {
            // An emptied JPrice resets the total to 0 and sets the discount to "0".
            if (string.IsNullOrWhiteSpace(JPrice))
            {
                LightTotal = 0;
                InputDiscount = "0";
                return;
            }
            decimal count, jprice = 0;
            // On a RetailBill the total is updated when the count and JPrice both parse, and the
            // discount is then derived separately from SalePrice. Example: JPrice 17 and SalePrice
            // 20 give a discount of 0.85, and a SalePrice of 0 sets the discount to "1".
            if (orderType == VchTypes.RetailBill)
            {
                if (!string.IsNullOrWhiteSpace(InputCount) && decimal.TryParse(InputCount, out count) && !string.IsNullOrWhiteSpace(JPrice) && decimal.TryParse(JPrice, out jprice))
                {
                    var total = Math.Round(jprice * count, 2);
                    LightTotal = StringUtils.GetDecimalFormat(total, 2);
                }
                decimal salePriceT;
                if (!string.IsNullOrWhiteSpace(SalePrice) && decimal.TryParse(SalePrice, out salePriceT))
                {
                    if (salePriceT == 0)
                    {
                        InputDiscount = "1";
                        return;
                    }
                    InputDiscount = StringUtils.GetDecimalFormat(Math.Round(jprice / salePriceT, 2), 2).ToString();
                }
                return;
            }

            // For other bill types the total and the discount are updated only when JPrice and the
            // count both parse; otherwise nothing changes.
            if (!string.IsNullOrWhiteSpace(JPrice) && decimal.TryParse(JPrice, out jprice) && !string.IsNullOrWhiteSpace(InputCount) && decimal.TryParse(InputCount, out count))
            {
                var total = Math.Round(count * jprice, 2);
                LightTotal = StringUtils.GetDecimalFormat(total, 2);
                decimal salePriceT;
                if (!string.IsNullOrWhiteSpace(SalePrice) && decimal.TryParse(SalePrice, out salePriceT))
                {
                    if (salePriceT == 0)
                    {
                        InputDiscount = "1";
                        return;
                    }
                    InputDiscount = StringUtils.GetDecimalFormat(Math.Round((jprice / salePriceT), 2), 2).ToString();
                }
            }
        }

        /// <summary>
        /// 重新计算折后单价和应收金额
        /// </summary>
        private void ModifyJpriceAndLightTotal()
        {
            if (string.IsNullOrWhiteSpace(InputDiscount))
            {
                JPrice = "0";
                LightTotal = 0;
                return;
            }
            decimal count, discount = 0;
            decimal sale;
            // The discount is a multiplier on SalePrice, with JPrice rounded to four decimals and
            // the total to two. Example: SalePrice 20, discount 0.85 and count 3 give JPrice
            // 17.0000 and LightTotal 51.00.
            if (!string.IsNullOrWhiteSpace(SalePrice) && decimal.TryParse(SalePrice, out sale) && !string.IsNullOrWhiteSpace(InputDiscount) && decimal.TryParse(InputDiscount, out discount))
            {
                JPrice = StringUtils.GetDecimalFormat(Math.Round(sale * discount, 4), 4).ToString();
            }

            // Reuses sale for the freshly set JPrice, so the total comes from JPrice even when the
            // discount did not parse and JPrice kept its old value.
            if (!string.IsNullOrWhiteSpace(InputCount) && decimal.TryParse(InputCount, out count) && !string.IsNullOrWhiteSpace(JPrice) && decimal.TryParse(JPrice, out sale))
            {
                var total = Math.Round(sale * count, 2);
                LightTotal = StringUtils.GetDecimalFormat(total, 2);
            }
        }

        /// <summary>
        /// 联动计算(数量改变)
        /// </summary>
        private void ModifyLightTotal()
        {
            if (string.IsNullOrWhiteSpace(InputCount))
            {
                LightTotal = 0;
                return;
            }

            decimal count, jprice = 0;
            // The total is left unchanged when either value fails to parse.
            if (!string.IsNullOrWhiteSpace(InputCount) && decimal.TryParse(InputCount, out count) && !string.IsNullOrWhiteSpace(JPrice) && decimal.TryParse(JPrice, out jprice))
            {
                var total = Math.Round(jprice * count, 2);
                LightTotal = StringUtils.GetDecimalFormat(total, 2);
            }
        }

        /// <summary>
        /// 联动计算(价格改变)
        /// </summary>
        private void ModifySale()
        {
            // An emptied price sets JPrice to "0" and the total to 0. That JPrice assignment skips
            // the discount recalculation unless the JPrice box has focus.
            if (string.IsNullOrWhiteSpace(SalePrice))
            {
                JPrice = "0";
                LightTotal = 0;
                return;
            }
            decimal count, discount = 0;
            decimal sale;
            if (!string.IsNullOrWhiteSpace(SalePrice) && decimal.TryParse(SalePrice, out sale) && !string.IsNullOrWhiteSpace(InputDiscount) && decimal.TryParse(InputDiscount, out discount))
            {
                JPrice = StringUtils.GetDecimalFormat(Math.Round(sale * discount, 4), 4).ToString();
            }

            if (!string.IsNullOrWhiteSpace(InputCount) && decimal.TryParse(InputCount, out count) && !string.IsNullOrWhiteSpace(JPrice) && decimal.TryParse(JPrice, out sale))
            {
                var total = Math.Round(sale * count, 2);
                LightTotal = StringUtils.GetDecimalFormat(total, 2);
            }
        }

        /// <summary>
        /// Returns the first failing rule's message, or an empty string when every field is valid;
        /// OkCommand relies on this to parse the fields without further checks.
        /// </summary>
        private string CheckInfo()
        {
            if (string.IsNullOrWhiteSpace(SalePrice)) { return "请输入价格"; }
            if (string.IsNullOrWhiteSpace(InputCount)) { return "请输入数量"; }
            if (string.IsNullOrWhiteSpace(InputDiscount)) { return "请输入折扣"; }
            if (string.IsNullOrWhiteSpace(JPrice)) { return string.Format("请输入{0}", PriceStr); }
            decimal parsedValue;
            if (!decimal.TryParse(SalePrice, out parsedValue) || !decimal.TryParse(InputCount, out parsedValue) || !decimal.TryParse(InputDiscount, out parsedValue) || !decimal.TryParse(JPrice, out parsedValue)) { return "请输入有效的数字"; }
            // The minimum price applies only to RetailBill, so returns are not bound by it.
            if (Convert.ToDecimal(JPrice) < ptypeShowEntity.MinPrice && orderType == VchTypes.RetailBill) { return string.Format("折后单价不能小于最低售价【{0}】", ptypeShowEntity.MinPrice); }
            decimal count1 = decimal.Parse(InputCount);
            if (count1 <= 0) { return "数量必须大于0"; }

            // When the return is made against an original bill, the quantity may not exceed the
            // entity's OldCount.
            if (isBillReturn)
            {
                if (count1 > PtypeShowEntity.OldCount)
                {
                    return "调原单退退货数量不能大于原来的数量";
                }
            }

            decimal discount = decimal.Parse(InputDiscount);
            // Discounts must be above 0 and at most 10; for example, 0.85 and 10 pass, while 0
            // fails.
            if (discount <= 0 || discount > 10) { return "折扣必须大于0，小于或等于10"; }

            decimal salePrice = decimal.Parse(SalePrice);
            if (salePrice < 0) { return "价格不能小于0"; }

            decimal jPrice = decimal.Parse(JPrice);
            if (jPrice < 0) { return "退货单价不能小于0"; }

            // A zero original price allows only a zero discounted price.
            if (salePrice == 0 && jPrice != 0) { return string.Format("原价为0,不能修改{0},请先修改ERP上的价格并同步",PriceStr); }

            // Only a combo member whose quantity went down is checked, and the change passes as a
            // negative number; for example, going from 5 to 3 gives -2.
            if (isCombo && oldCount > count1 && this.promoShowEntity != null)
            {
                string checkNumStr = this.CheckComboCount(count1 - oldCount);
                if (!string.IsNullOrWhiteSpace(checkNumStr)) return checkNumStr;
            }

            return "";
        }

        private string CheckComboCount(decimal addCount)
        {
            PromoBiz promoOp = new PromoBiz(CurrentAuthHelper.CurrentUser.CompanyID);
            PromotionShowEntity showEntity = promoOp.GetPromoShowEntity(promoShowEntity.Vchcode.ToString());
            string result = "";
            return result;
        }
        /// <summary>
        /// 确定操作
        /// </summary>
        public void OkCommand()
        {
            #region 有效性验证

            string msg = CheckInfo();
            if (!string.IsNullOrWhiteSpace(msg))
            {
                TipMessageManager.ShowMessage(msg);
                return;
            }
            #endregion

            decimal count = decimal.Parse(InputCount);
            decimal discount = decimal.Parse(InputDiscount);
            decimal jPrice = decimal.Parse(JPrice);
            decimal Price = decimal.Parse(SalePrice);
            // decimal keeps the scale of the text it parses, so "2.0" yields a value whose string
            // contains a dot and is rejected along with "2.5".
            if (PtypeShowEntity.IsCombos && count.ToString().Contains('.'))
            {
                TipMessageManager.ShowMessage("套餐不支持修改为小数");
                return;
            }

            // The entity passed to the constructor is updated in place and then handed to the
            // callback; IsInOperation is set on every confirmed edit.
            PtypeShowEntity.Count = count;
            PtypeShowEntity.Discount = discount;
            PtypeShowEntity.Price = Price;
            PtypeShowEntity.JPrice = jPrice;
            PtypeShowEntity.LightTotal = LightTotal;
            PtypeShowEntity.IsInOperation = true;

            callback(PtypeShowEntity);
            this.DoClose();
        }

        private void ShowStorePassView()
        {
        }

        private void RegisterMVVMCommand()
        {
            #region 子窗体返回
            // Closing reports null through the callback before the dialog closes, and the entity
            // is left as it was.
            base.CloseCommand = new RelayCommand<object>(args =>
            {
                callback(null);
                this.DoClose();
            });

            EnterOkCommand = new RelayCommand<object>((args) =>
            {
                OkCommand();
            });

            ShowStorePassCommand = new RelayCommand<object>((args) =>
            {
                ShowStorePassView();
            });
            #endregion
        }
    }
}
