/*
 * Backs a popup keypad that edits one sale line, a PtypeShowEntity, in one of five modes given by
 * the type string: "数量", "单价", "退货单价", "折扣" or "折后单价". The constructor copies the line's values
 * into string properties, sets the layout, sets permissions and can start a polling thread. Keypad
 * commands then append to or delete from Number or DiscountPrice. In the two discount modes, the
 * setters of those properties push the value into InputDiscount or JPrice and recompute the other
 * price and the line total. On confirm, the edited text is copied into its target, CheckInfo
 * validates all four values, and on success the entity is updated, the callback invoked and the
 * popup closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity.Enum;
using System.Threading;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
namespace Welrera.Retail.Common.ViewModel
{
    public class CalcAppNewViewModel : ViewModelBase
    {
        #region Common
        public RelayCommand<object> OperateCommand { get; private set; }
        /// <summary>
        /// 取消
        /// </summary>
        public RelayCommand<object> CancelArgCommand { get; private set; }
        /// <summary>
        /// 退格
        /// </summary>
        public RelayCommand<object> BackArgCommand { get; private set; }
        /// <summary>
        /// 确认
        /// </summary>
        public RelayCommand<object> ConfrimArgCommand { get; private set; }
        #endregion

        #region Modify Property
        /// <summary>
        /// True when the line has a PromoVchCode other than empty or "0"; it blocks editing in the
        /// price and discount modes and rejects fractional quantities on confirm.
        /// </summary>
        private bool isCombo;
        private decimal lightTotal;
        /// <summary>
        /// The line total: count times discounted unit price, passed through GetDecimalFormat(2)
        /// wherever it is recomputed.
        /// </summary>
        public decimal LightTotal
        {
            get { return lightTotal; }
            set
            {
                lightTotal = value;
                RaisePropertyChanged("LightTotal");
            }
        }
        private Entity.Enum.VchTypes orderType;
        //付款的时候
        private string type;
        /// <summary>
        /// Setting the price also recomputes JPrice and LightTotal through ModifySale.
        /// </summary>
        private string salePrice;
        public string SalePrice
        {
            get { return salePrice; }
            set
            {
                salePrice = value;
                RaisePropertyChanged("SalePrice");
                ModifySale();
            }
        }
        private string jPrice;
        PtypeShowEntity ptypeModel;
        /// <summary>
        /// Plain setter: a new JPrice does not recompute anything by itself; the callers that
        /// change it do the recomputing.
        /// </summary>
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
            }
        }
        private string inputCount;
        /// <summary>
        /// Setting the count recomputes LightTotal from the current JPrice.
        /// </summary>
        public string InputCount
        {
            get { return inputCount; }
            set
            {
                inputCount = value;
                RaisePropertyChanged("InputCount");
                ModifyLightTotal();
            }
        }
        /// <summary>
        /// 是否给输入框获得焦点
        /// </summary>
        private bool isTxtEnable;
        /// <summary>
        /// Besides driving the view, OperateCommand and BackArgCommand do nothing while this is
        /// false.
        /// </summary>
        public bool IsTxtEnable
        {
            get { return isTxtEnable; }
            set { isTxtEnable = value; RaisePropertyChanged("IsTxtEnable"); }
        }
        private string firstRowHeight;
        public string FirstRowHeight
        {
            get { return firstRowHeight; }
            set { firstRowHeight = value; RaisePropertyChanged("FirstRowHeight"); }
        }
        private string secRowHeight;
        public string SecRowHeight
        {
            get { return secRowHeight; }
            set { secRowHeight = value; RaisePropertyChanged("SecRowHeight"); }
        }
        /// <summary>
        /// Shown only in the two discount modes, where the discounted price has its own box.
        /// </summary>
        private Visibility disPriceVisi;

        public Visibility DisPriceVisi
        {
            get { return disPriceVisi; }
            set { disPriceVisi = value; RaisePropertyChanged("DisPriceVisi"); }
        }
        private string discountPrice;

        /// <summary>
        /// The discounted-price box. In the discount modes, once the view has set txtDisPrice, a
        /// non-empty value becomes JPrice and the discount and total are recomputed.
        /// </summary>
        public string DiscountPrice
        {
            get { return discountPrice; }
            set
            {
                discountPrice = value;
                if (txtDisPrice != null && !string.IsNullOrEmpty(discountPrice) && (type == "折扣" || type == "折后单价"))
                {
                    JPrice = discountPrice;
                    // isChange is false when ModifyJpriceAndLightTotal itself set this value; in
                    // that case the call only resets the flag, which stops the two setters from
                    // updating each other in a loop.
                    ModifyDisAndLighttotal(isChange);
                }

                RaisePropertyChanged("DiscountPrice");
            }
        }
        private string number;

        /// <summary>
        /// The main keypad box. In the discount modes a non-empty value becomes InputDiscount and
        /// JPrice is recomputed; in the other modes it is only copied to its target on confirm.
        /// </summary>
        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                if (txtNumber != null && !string.IsNullOrEmpty(number) && (type == "折扣" || type == "折后单价"))
                {
                    InputDiscount = number;
                    ModifyJpriceAndLightTotal(isChange);
                }

                RaisePropertyChanged("Number");
            }
        }
        private string numType;

        public string NumType
        {
            get { return numType; }
            set { numType = value; RaisePropertyChanged("NumType"); }
        }
        private string priceStr;

        /// <summary>
        /// Label for the discounted price; it is also used in CheckInfo's messages.
        /// </summary>
        public string PriceStr
        {
            get { return priceStr; }
            set { priceStr = value; RaisePropertyChanged("PriceStr"); }
        }
        #endregion

        /// <summary>
        /// Together with RetailBackBill, this limits the returned quantity to the entity's
        /// OldCount.
        /// </summary>
        public bool isBillReturn = false;
        decimal oldCount = 0;
        Action<PtypeShowEntity> callBack = null;
        /// <summary>
        /// Assigned by the view after construction. While it and txtDisPrice are null, changing
        /// Number or DiscountPrice does not propagate, so SetControlTxt in the constructor only
        /// fills the display.
        /// </summary>
        public TextBox txtNumber = null;
        public TextBox txtDisPrice = null;
        /// <summary>
        /// Cleared on cancel or confirm, but only when a callback was given, to end the RunFunc
        /// loop.
        /// </summary>
        public bool isRunThread = true;

        /// <summary>
        /// Set by the view to "num" or "dis"; it chooses which box keypad input and backspace act
        /// on in the discount modes.
        /// </summary>
        public string txtType = "";
        public CalcAppNewViewModel(Welrera.Retail.Entity.PtypeShowEntity pModel, string type, Entity.Enum.VchTypes vchType, Action<PtypeShowEntity> callAction, bool isBillReturn, Func<decimal> func)
        {
            this.IsTxtEnable = true;
            this.type = type;
            this.orderType = vchType;
            this.ptypeModel = pModel;
            this.callBack = callAction;
            this.isBillReturn = isBillReturn;
            // SalePrice is set while InputDiscount and InputCount are still null, so ModifySale
            // changes nothing yet. InputCount's setter then computes a total from JPrice, which
            // the next line replaces with the entity's own LightTotal.
            this.SalePrice = pModel.Price.ToString();
            this.InputDiscount = pModel.Discount.ToString();
            this.JPrice = pModel.JPrice.ToString();
            this.InputCount = pModel.Count.ToString();
            this.LightTotal = pModel.LightTotal;

            if (vchType == Entity.Enum.VchTypes.RetailBackBill)
            {
                PriceStr = "折后(退货)单价";
            }
            else
            {
                PriceStr = "折后单价";
            }

            this.isCombo = string.IsNullOrEmpty(ptypeModel.PromoVchCode)
                   || ptypeModel.PromoVchCode == "0" ? false : true;
            oldCount = pModel.Count;
            // Order matters: layout first, then commands, then the box texts, which need type.
            // Permissions come next because they need isCombo, and polling starts last.
            SetControlProperty(type);
            RegisterMVVMCommand();
            SetControlTxt();
            SetPermission();
            this.RunFunc(func);
        }

        #region Func
        /// <summary>
        /// Polls func up to 100 times, once a second, writing each result into Number from a pool
        /// thread. Any exception, including one from func, ends the loop and is shown on the UI
        /// thread.
        /// </summary>
        private void RunFunc(Func<decimal> func)
        {
            if (func != null)
            {
                ThreadPool.QueueUserWorkItem(par =>
                    {
                        try
                        {
                            for (int i = 0; i < 100; i++)
                            {
                                if (!isRunThread)
                                {
                                    break;
                                }
                                this.Number = func().ToString();
                                Thread.Sleep(1000);
                            }
                        }
                        catch (Exception ex)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                Message.TipMessageManager.ShowMessage(ex.Message);
                            }));
                        }
                    }
                );
            }
        }
        #endregion

        /// <summary>
        /// Only the price and discount modes are checked; "数量" keeps the true value set in the
        /// constructor. Within a mode, the return-bill or red-reversal permission replaces the
        /// general one when the order type matches.
        /// </summary>
        private void SetPermission()
        {
            switch (type)
            {
                case "单价":
                case "退货单价":
                    if (isCombo)
                    {
                        IsTxtEnable = false;
                    }
                    else
                    {
                        IsTxtEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)CommonEnums.OperatorPermissionCode.修改单价);
                        if (Entity.Enum.VchTypes.RetailBackBill == this.orderType)
                        {
                            IsTxtEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)CommonEnums.OperatorPermissionCode.修改退货单价);
                        }
                        if (this.orderType == VchTypes.RedWay)
                        {
                            IsTxtEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)CommonEnums.OperatorPermissionCode.红冲单修改单价);
                        }
                    }

                    break;
                case "折扣":
                case "折后单价":
                    if (isCombo)
                    {
                        IsTxtEnable = false;
                    }
                    else
                    {
                        IsTxtEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)CommonEnums.OperatorPermissionCode.修改折扣);
                        if (Entity.Enum.VchTypes.RetailBackBill == this.orderType)
                        {
                            IsTxtEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)CommonEnums.OperatorPermissionCode.修改退货折扣);
                        }
                        if (this.orderType == VchTypes.RedWay)
                        {
                            IsTxtEnable = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, (int)CommonEnums.OperatorPermissionCode.红冲单修改折扣);
                        }
                    }

                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// In the discount modes both boxes are filled; the other modes show only Number.
        /// </summary>
        private void SetControlTxt()
        {
            switch (type)
            {
                case "折扣":
                case "折后单价":
                    Number = this.InputDiscount;
                    DiscountPrice = this.JPrice;
                    break;
                case "数量":
                    Number = this.InputCount;
                    break;
                case "单价":
                    Number = this.SalePrice;
                    break;
                case "退货单价":
                    Number = this.SalePrice;
                    break;
            }
        }
        /// <summary>
        /// The discount modes make the first row taller and show the second row for the discounted
        /// price.
        /// </summary>
        private void SetControlProperty(string numberType)
        {
            this.NumType = numberType;
            if (numberType == "折扣" || numberType == "折后单价")
            {
                this.FirstRowHeight = "295";
                this.SecRowHeight = "93";
                this.DisPriceVisi = Visibility.Visible;
            }
            else
            {
                this.FirstRowHeight = "244";
                this.SecRowHeight = "42";
                this.DisPriceVisi = Visibility.Collapsed;
            }
        }
        private void RegisterMVVMCommand()
        {
            // Each key removes the selected text, appends the key and keeps the result only if it
            // still parses with the allowed decimals. For example, in a discount mode "0.855" plus
            // "1" fails the 3-decimal limit, so Number stays "0.855". Every intermediate
            // assignment to Number runs its setter and recomputation.
            OperateCommand = new RelayCommand<object>((args) =>
            {
                if (!this.IsTxtEnable)
                {
                    return;
                }

                string txtType = this.txtType;
                // Four decimals by default; the discount box allows 3, while the discounted-price
                // box keeps 4.
                int decmialLen = 4;
                if (this.type == "折扣" || this.type == "折后单价")
                {
                    decmialLen = 3;
                    if (this.txtType == "num")
                    {
                        var tmpStr = this.txtNumber.SelectedText;
                        var currStr = this.txtNumber.Text;

                        this.Number = DeleteSelectString(currStr, tmpStr);
                        string tmp = this.Number + args;
                        if (IsNumberString(tmp, decmialLen))
                        {
                            this.Number = tmp;
                        }
                        //光标
                        if (this.txtNumber != null)
                        {
                            // Moving the caret to the end and refocusing makes the next key append
                            // rather than insert.
                            int len = this.txtNumber.Text.Length;
                            this.txtNumber.SelectionStart = len;
                            this.txtNumber.Focus();
                        }
                    }
                    else if (this.txtType == "dis")
                    {
                        var tmpStr = this.txtDisPrice.SelectedText;
                        var currStr = this.txtDisPrice.Text;

                        this.DiscountPrice = DeleteSelectString(currStr, tmpStr);
                        string tmp = this.DiscountPrice + args;
                        if (IsNumberString(tmp, 4))
                        {
                            this.DiscountPrice = tmp;
                        }
                        //光标
                        if (this.txtDisPrice != null)
                        {
                            int len = this.txtDisPrice.Text.Length;
                            this.txtDisPrice.SelectionStart = len;
                            this.txtDisPrice.Focus();
                        }
                    }
                }
                else
                {
                    var tmpStr = this.txtNumber.SelectedText;
                    var currStr = this.txtNumber.Text;

                    this.Number = DeleteSelectString(currStr, tmpStr);
                    string tmp = this.Number + args;
                    if (IsNumberString(tmp, decmialLen))
                    {
                        this.Number = tmp;
                    }
                    //光标
                    if (this.txtNumber != null)
                    {
                        int len = this.txtNumber.Text.Length;
                        this.txtNumber.SelectionStart = len;
                        this.txtNumber.Focus();
                    }
                }
            });
            // Closes without writing anything back into the entity.
            CancelArgCommand = new RelayCommand<object>((args) =>
            {
                if (this.callBack != null)
                {
                    isRunThread = false;
                }
                Helper.PopWindowHelperNew.CloseLastWindow();
            });
            BackArgCommand = new RelayCommand<object>((args) =>
            {
                if (this.IsTxtEnable == false)
                {
                    return;
                }
                if (txtType == "dis")
                {
                    if (!string.IsNullOrEmpty(this.DiscountPrice))
                    {
                        // With the whole text selected the box is cleared; otherwise the last
                        // character is dropped wherever the caret is, e.g. "12.5" becomes "12.".
                        if (this.txtDisPrice.SelectedText.Length == this.txtDisPrice.Text.Length)
                        {
                            this.DiscountPrice = string.Empty;
                        }
                        else
                        {
                            this.DiscountPrice = this.DiscountPrice.Substring(0, this.DiscountPrice.Length - 1);
                        }
                    }
                    //光标
                    if (this.txtDisPrice != null)
                    {
                        int len = this.txtDisPrice.Text.Length;
                        this.txtDisPrice.SelectionStart = len;
                        this.txtDisPrice.Focus();
                    }
                }
                else if (this.txtType == "num")
                {
                    if (!string.IsNullOrEmpty(this.Number))
                    {
                        if (this.txtNumber.SelectedText.Length == this.txtNumber.Text.Length)
                        {
                            this.Number = string.Empty;
                        }
                        else
                        {
                            this.Number = this.Number.Substring(0, this.Number.Length - 1);
                        }
                    }
                    //光标
                    if (this.txtNumber != null)
                    {
                        int len = this.txtNumber.Text.Length;
                        this.txtNumber.SelectionStart = len;
                        this.txtNumber.Focus();
                    }
                }
            });
            ConfrimArgCommand = new RelayCommand<object>((args) =>
            {
                ConfrimModify();
            });
        }
        /// <summary>
        /// Empty original text gives an empty string and an empty selection leaves it unchanged;
        /// otherwise the first occurrence of selStr is removed, so "1212" with "12" selected gives
        /// "12".
        /// </summary>
        private string DeleteSelectString(string originalStr, string selStr)
        {
            string returnStr = string.Empty;
            if (string.IsNullOrEmpty(originalStr))
            {
                return returnStr;
            }
            if (string.IsNullOrEmpty(selStr))
            {
                returnStr = originalStr;
                return returnStr;
            }
            int startIndex = originalStr.IndexOf(selStr);
            returnStr = originalStr.Remove(startIndex, selStr.Length);

            return returnStr;
        }
        /// <summary>
        /// Copying the text back runs the target's setter, so in the quantity and price modes
        /// LightTotal and JPrice are recomputed before validation.
        /// </summary>
        private void ConfrimModify()
        {
            switch (type)
            {
                case "折扣":
                case "折后单价":
                    this.InputDiscount = Number;
                    this.JPrice = DiscountPrice;
                    break;
                case "数量":
                    this.InputCount = Number;
                    break;
                case "单价":
                    this.SalePrice = Number;
                    break;
                case "退货单价":
                    this.SalePrice = Number;
                    break;
            }

            string result = CheckInfo();
            if (!string.IsNullOrWhiteSpace(result))
            {
                Message.TipMessageManager.ShowMessage(result);
            }
            else
            {
                // CheckInfo has already matched all four strings against the
                // digits-with-optional-decimals pattern before they are parsed here.
                decimal count = decimal.Parse(InputCount);
                decimal discount = decimal.Parse(InputDiscount);
                decimal jPrice = decimal.Parse(JPrice);
                decimal price = decimal.Parse(SalePrice);
                if (this.isCombo)
                {
                    // For promotion or package lines, a quantity such as 2.5 is refused here and
                    // the popup stays open.
                    if (count.ToString().Contains('.'))
                    {
                        Message.TipMessageManager.ShowMessage("套餐或者促销不支持修改为小数");
                        return;
                    }
                }
                this.ptypeModel.Count = count;
                this.ptypeModel.Discount = discount;
                this.ptypeModel.Price = price;
                this.ptypeModel.JPrice = jPrice;
                // The total is taken as last computed by the setters; it is not recomputed from
                // the parsed values.
                this.ptypeModel.LightTotal = LightTotal;
                if (this.callBack != null)
                {
                    this.callBack(this.ptypeModel);
                    isRunThread = false;
                }
                Helper.PopWindowHelperNew.CloseLastWindow();
            }
        }

        #region Modify LightTotal
        /// <summary>
        /// Shared guard between the two discount boxes. Typing in DiscountPrice computes
        /// InputDiscount, clears the flag and sets Number. Number's setter then calls
        /// ModifyJpriceAndLightTotal(false), which sets the flag back to true and returns, and the
        /// reverse path works the same way.
        /// </summary>
        private bool isChange = true;
        /// <summary>
        /// Derives the total and the discount ratio from JPrice. For example, JPrice 8, SalePrice
        /// 10 and count 3 give LightTotal 24 and InputDiscount 0.8 to 3 places, which is then
        /// mirrored into Number. A zero SalePrice sets the discount to "1" and skips the mirroring.
        /// </summary>
        private void ModifyDisAndLighttotal(bool isSelf)
        {
            if (!isSelf)
            {
                isChange = !isSelf;
                return;
            }
            // An empty discounted price zeroes the total and the discount.
            if (string.IsNullOrWhiteSpace(JPrice))
            {
                LightTotal = 0;
                InputDiscount = "0";
                return;
            }
            decimal jPrice, newCount;
            jPrice = 0;
            // For RetailBill, the discount is derived even when the count does not parse; for
            // other order types, both JPrice and the count must parse.
            if (this.orderType == Entity.Enum.VchTypes.RetailBill)
            {
                if (!string.IsNullOrWhiteSpace(InputCount)
                    && decimal.TryParse(InputCount, out newCount)
                    && !string.IsNullOrWhiteSpace(JPrice)
                    && decimal.TryParse(JPrice, out jPrice)
                    )
                {
                    LightTotal = (jPrice * newCount).GetDecimalFormat(2);
                }
                decimal curPrice;
                if (!string.IsNullOrWhiteSpace(SalePrice) && decimal.TryParse(SalePrice, out curPrice))
                {
                    if (curPrice == 0)
                    {
                        InputDiscount = "1";
                        return;
                    }
                    InputDiscount =
                        Math.Round(jPrice / curPrice, 3).GetDecimalFormat(3)
                        .ToString();
                    if (this.type == "折扣" || this.type == "折后单价")
                    {
                        isChange = false;
                        Number = InputDiscount;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(JPrice)
                    && decimal.TryParse(JPrice, out jPrice)
                    && !string.IsNullOrWhiteSpace(InputCount)
                    && decimal.TryParse(InputCount, out newCount))
                {
                    LightTotal = (newCount * jPrice).GetDecimalFormat(2);
                    decimal curPrice;
                    if (!string.IsNullOrWhiteSpace(SalePrice) && decimal.TryParse(SalePrice, out curPrice))
                    {
                        if (curPrice == 0)
                        {
                            InputDiscount = "1";
                            return;
                        }
                        InputDiscount =
                            Math.Round(jPrice / curPrice, 3).GetDecimalFormat(3)
                            .ToString();
                        if (this.type == "折扣" || this.type == "折后单价")
                        {
                            isChange = false;
                            Number = InputDiscount;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Derives JPrice and the total from the discount. For example, SalePrice 10 and discount
        /// 0.85 give JPrice 8.5 at 4 places, mirrored into DiscountPrice; with count 2 the total
        /// becomes 17.
        /// </summary>
        private void ModifyJpriceAndLightTotal(bool isSelf)
        {
            if (!isSelf)
            {
                isChange = !isSelf;
                return;
            }
            if (string.IsNullOrWhiteSpace(InputDiscount))
            {
                JPrice = "0";
                LightTotal = 0;
                return;
            }
            decimal discount, price;
            price = 0;
            if (!string.IsNullOrWhiteSpace(SalePrice) && decimal.TryParse(SalePrice, out price)
                && !string.IsNullOrWhiteSpace(InputDiscount) && decimal.TryParse(InputDiscount, out discount))
            {
                var tmpValue = Math.Round(price * discount, 4).GetDecimalFormat(4);
                JPrice = tmpValue.ToString();
                if (this.type == "折扣" || this.type == "折后单价")
                {
                    isChange = false;
                    this.DiscountPrice = JPrice;
                }
            }
            // Here the discount and price variables are reused to hold the parsed count and
            // JPrice.
            if (!string.IsNullOrWhiteSpace(InputCount) && decimal.TryParse(InputCount, out discount)
                && !string.IsNullOrWhiteSpace(JPrice) && decimal.TryParse(JPrice, out price)
                )
            {
                LightTotal = (price * discount).GetDecimalFormat(2);
            }
        }
        /// <summary>
        /// An empty count zeroes the total; a count or JPrice that does not parse leaves the old
        /// total in place.
        /// </summary>
        private void ModifyLightTotal()
        {
            if (string.IsNullOrWhiteSpace(InputCount))
            {
                LightTotal = 0;
                return;
            }
            decimal jPrice, newCount;
            jPrice = 0;

            if (!string.IsNullOrWhiteSpace(InputCount)
                    && decimal.TryParse(InputCount, out newCount)
                    && !string.IsNullOrWhiteSpace(JPrice)
                    && decimal.TryParse(JPrice, out jPrice)
                    )
            {
                LightTotal = (jPrice * newCount).GetDecimalFormat(2);
            }
        }
        #endregion
        /// <summary>
        /// Same arithmetic as ModifyJpriceAndLightTotal, but nothing is mirrored into
        /// DiscountPrice.
        /// </summary>
        private void ModifySale()
        {
            if (string.IsNullOrWhiteSpace(SalePrice))
            {
                JPrice = "0";
                LightTotal = 0;
                return;
            }
            decimal discount, price;
            price = 0;
            if (!string.IsNullOrWhiteSpace(SalePrice) && decimal.TryParse(SalePrice, out price)
             && !string.IsNullOrWhiteSpace(InputDiscount) && decimal.TryParse(InputDiscount, out discount))
            {
                var newPrice = Math.Round(price * discount, 4).GetDecimalFormat(4);
                JPrice = newPrice.ToString();
            }

            if (!string.IsNullOrWhiteSpace(InputCount) && decimal.TryParse(InputCount, out discount)
                && !string.IsNullOrWhiteSpace(JPrice) && decimal.TryParse(JPrice, out price)
                )
            {
                LightTotal = (price * discount).GetDecimalFormat(2);
            }
        }

        /// <summary>
        /// Returns the first failure message, focusing the related box, or an empty string when
        /// everything passes. The checks run in this order: format of price, count, discount and
        /// JPrice; the minimum price; the count rules by recharge type; the return limit; the
        /// discount range; and the zero-price rule.
        /// </summary>
        private string CheckInfo()
        {
            if (string.IsNullOrWhiteSpace(this.SalePrice) || !this.IsNumberString(this.SalePrice, 4))
            {
                if (txtNumber != null)
                {
                    txtNumber.Focus();
                }
                return "请输入正确的价格";
            }
            if (string.IsNullOrWhiteSpace(this.InputCount) || !this.IsNumberString(this.InputCount, 4))
            {
                if (txtNumber != null)
                {
                    txtNumber.Focus();
                }
                return "请输入正确的数量";
            }
            if (string.IsNullOrWhiteSpace(this.InputDiscount) || !this.IsNumberString(this.InputDiscount, 3))
            {
                if (txtNumber != null)
                {
                    txtNumber.Focus();
                }
                return "请输入正确的折扣";
            }
            if (
                (string.IsNullOrWhiteSpace(this.JPrice) || !this.IsNumberString(this.JPrice, 4))
                )
            {
                if (txtDisPrice != null)
                {
                    txtDisPrice.Focus();
                }
                return string.Format("请输入正确的{0}", PriceStr);
            }
            // The minimum price applies only to RetailBill and only outside the quantity mode.
            if (Convert.ToDecimal(JPrice) < this.ptypeModel.MinPrice
                && this.orderType == Entity.Enum.VchTypes.RetailBill
                && this.type != "数量")
            {
                return String.Format("折后单价不能小于最低售价【{0}】", this.ptypeModel.MinPrice);
            }

            decimal newCount = decimal.Parse(this.InputCount);
            // Recharge-by-count lines always need a positive count. For other lines a non-positive
            // count is refused, except for a free line of type RechargeMoney, which passes.
            if (this.ptypeModel.ReNumberOrMoney == CommonEnums.VIPRechargeType.RechargeNumber)
            {
                if (newCount <= 0)
                {
                    return "数量必须大于0";
                }
            }
            else
            {
                if (newCount <= 0)
                {
                    if ((this.ptypeModel.ReNumberOrMoney == CommonEnums.VIPRechargeType.RechargeMoney && !this.ptypeModel.IsFree))
                    {
                        return "金额必须大于0";
                    }
                    if (this.ptypeModel.ReNumberOrMoney == CommonEnums.VIPRechargeType.None && this.ptypeModel.IsFree)
                    {
                        return "数量必须大于0";
                    }
                    if (this.ptypeModel.ReNumberOrMoney == CommonEnums.VIPRechargeType.None && !this.ptypeModel.IsFree)
                    {
                        return "金额必须大于0";
                    }



                }
            }


            if (Entity.Enum.VchTypes.RetailBackBill == this.orderType && isBillReturn && newCount > this.ptypeModel.OldCount)
            {
                return "调原单退退货数量不能大于原来的数量";
            }

            decimal newDis = decimal.Parse(this.InputDiscount);

            // The discount must lie in the range greater than 0 up to and including 10.
            if (newDis <= 0 || newDis > 10)
            {
                return "折扣必须大于0，小于或等于10";
            }
            decimal newPrice = decimal.Parse(this.SalePrice);
            if (newPrice < 0)
            {
                return "价格不能小于0";
            }
            decimal newJPrice = decimal.Parse(this.JPrice);
            if (newJPrice < 0)
            {
                return "退货单价不能小于0";
            }
            // With a zero original price, only a zero discounted price is accepted.
            if (newPrice == 0 && newJPrice != 0)
            {
                return string.Format("原价为0,不能修改{0},请先修改ERP上的价格并同步", PriceStr);
            }
            return "";
        }

        /// <summary>
        /// Digits, optionally followed by a dot and up to deci digits. With deci 3, "12." and
        /// "1.234" match, while ".5", "-1" and "1.2345" do not.
        /// </summary>
        public bool IsNumberString(string num, int deci)
        {
            string isnum = @"^\d+(\.\d{0," + deci.ToString() + "})?$";
            return Regex.IsMatch(num, isnum);
        }
    }
}
