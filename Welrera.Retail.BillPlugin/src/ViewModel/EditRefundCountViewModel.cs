/*
 * Lets the user change the sale price of one bill line while the line's discount and quantity stay
 * fixed. The constructor seeds the fields from the line and sets EnableCount from the user's
 * permissions. Each edit of SalePrice runs ModifySale, which recalculates the discounted price and
 * then the total. OkCommand checks only the price, writes the price, discounted price and total
 * into the line object the caller passed in, hands that object to the callback and closes. Closing
 * the window instead passes null to the same callback.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Controls;
using Welrera.Retail.Common.CommonEnums;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 修改退货价格
    /// </summary>
    public class EditRefundCountViewModel : SelectorBaseViewModel
    {
        /// <summary>
        /// Receives the edited line on confirm, or null when the window is closed, and is called
        /// once before the dialog closes.
        /// </summary>
        private Action<PtypeShowEntity> callback;
        public Action BackAction;

        public EditRefundCountViewModel(PtypeShowEntity pModel, VchTypes orderType, Action<PtypeShowEntity> callback)
        {
            this.callback = callback;
            PtypeShowEntity = pModel;
            // The backing fields are assigned directly, not through the properties. Going through
            // SalePrice would run ModifySale before the discount and quantity fields had been
            // seeded.
            salePrice = pModel.Price.ToString();
            inputDiscount = pModel.Discount.ToString();
            jPrice = pModel.JPrice.ToString();
            inputCount = pModel.Count.ToString();
            // The total starts as the line's own value and changes only when the price is edited.
            lightTotal = pModel.LightTotal;
            // On sales orders editing needs the unit-price right; on any other order type it needs
            // the return price/discount right.
            if (orderType == VchTypes.RetailBill)
            {
                EnableCount = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)OperatorPermissionCode.修改单价);
            }
            else
            {
                EnableCount = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)OperatorPermissionCode.修改退货折扣);
            }
            RegisterMVVMCommand();
            this.PriceStr = "折后单价";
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

        public RelayCommand<object> EnterOkCommand { get; private set; }

        /// <summary>
        /// 是否能够操作
        /// </summary>
        private bool enableCount;
        /// <summary>
        /// Set once in the constructor from the permission check and not changed anywhere else in
        /// this class.
        /// </summary>
        public bool EnableCount
        {
            get { return enableCount; }
            set
            {
                enableCount = value;
                RaisePropertyChanged("EnableCount");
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
                // Every change, including a half-typed or non-numeric value, runs ModifySale. If
                // the text does not parse, JPrice keeps its old value and the total is recomputed
                // from that old value.
                salePrice = value;
                RaisePropertyChanged("SalePrice");
                //联动计算单价
                ModifySale();
            }
        }

        /// <summary>
        /// 折扣单价
        /// </summary>
        private string jPrice;
        public string JPrice
        {
            get { return jPrice; }
            set
            {
                jPrice = value;
                RaisePropertyChanged("JPrice");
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
            // Nothing in this class changes the discount after the constructor, and setting it
            // triggers no recalculation, so it acts as a fixed input to ModifySale.
            set { inputDiscount = value; RaisePropertyChanged("InputDiscount"); }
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
            }
        }

        /// <summary>
        /// 联动计算
        /// </summary>
        private void ModifySale()
        {
            // Clearing the price resets the discounted price and the total to zero.
            if (string.IsNullOrWhiteSpace(SalePrice))
            {
                JPrice = "0";
                LightTotal = 0;
                return;
            }
            // Only discount is initialised here. count and sale get their values from the TryParse
            // calls they appear in.
            decimal count, discount = 0;
            decimal sale;
            if (!string.IsNullOrWhiteSpace(SalePrice) && decimal.TryParse(SalePrice, out sale) && !string.IsNullOrWhiteSpace(InputDiscount) && decimal.TryParse(InputDiscount, out discount))
            {
                
                // Discounted price = price × the fixed discount, rounded to 4 places, e.g. 20 ×
                // 0.9 = 18.0000.
                JPrice = StringUtils.GetDecimalFormat(Math.Round(sale * discount, 4), 4).ToString();
            }

            // sale is reused to hold the parsed JPrice, so the total always uses the JPrice
            // current at this point. That is the one just written when the discount parsed, or the
            // earlier one otherwise.
            if (!string.IsNullOrWhiteSpace(InputCount) && decimal.TryParse(InputCount, out count) && !string.IsNullOrWhiteSpace(JPrice) && decimal.TryParse(JPrice, out sale))
            {
                // Total = discounted price × the fixed quantity, rounded to 2 places, e.g. 18 × 2
                // = 36.00.
                var total = Math.Round(sale * count, 2);
                LightTotal = StringUtils.GetDecimalFormat(total, 2);
            }
        }

        private string CheckInfo()
        {
            // Only the price is checked; text that is not a number is reported
            // as a message.
            if (string.IsNullOrWhiteSpace(SalePrice)) { return "请输入价格"; }
            decimal salePrice;
            // A value that does not parse gets the same message as an empty box.
            if (!decimal.TryParse(SalePrice, out salePrice)) { return "请输入价格"; }
            if (salePrice < 0) { return "价格不能小于0"; }
            return "";
        }

        /// <summary>
        /// 确定操作
        /// </summary>
        public void OkCommand()
        {
            string checkInfo = CheckInfo();
            if (!string.IsNullOrWhiteSpace(checkInfo))
            {
                TipMessageManager.ShowMessage(checkInfo);
                return;
            }

            decimal salePrice = decimal.Parse(SalePrice);
            // CheckInfo does not check JPrice. Its text is either the line's seeded JPrice or the
            // formatted result of ModifySale.
            decimal jPrice = decimal.Parse(JPrice);
            // Only the price, discounted price and total are written back; the discount and
            // quantity on the line stay as they were.
            PtypeShowEntity.Price = salePrice;
            PtypeShowEntity.JPrice = jPrice;
            // LightTotal has already been rounded to 2 places by ModifySale, or it is the line's
            // original total.
            PtypeShowEntity.LightTotal = LightTotal;
            // The callback receives the same object the caller passed in, already updated above.
            callback(PtypeShowEntity);
            this.DoClose();
        }

        private void RegisterMVVMCommand()
        {
            #region 子窗体返回
            // This replaces the base class's close command, so closing reports to the callback
            // before the window goes away.
            base.CloseCommand = new RelayCommand<object>(args =>
            {
                // Closing the window reports null so the caller can tell a cancel from a confirm.
                callback(null);
                this.DoClose();
            });

            EnterOkCommand = new RelayCommand<object>((args) =>
            {
                OkCommand();
            });
            #endregion
        }
    }
}
