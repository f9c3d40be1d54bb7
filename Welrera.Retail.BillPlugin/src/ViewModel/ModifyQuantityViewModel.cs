/*
 * Backs a quantity-editing popup for one selected item. Keypad commands edit the quantity string,
 * each change recomputes the subtotal from the price, and confirmation validates the input before
 * writing count and subtotal back into the item. The view must assign textDisOrPre before the
 * keypad or backspace commands run, because the keypad command reads that box's text and selection
 * directly. The caller's callback receives the updated item on confirm and null on cancel, and in
 * both cases the popup then closes through the base class.
 */
using System;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using System.Collections.Generic;
using System.Windows;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Controls.ViewModel;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 修改数量的控件附带的ViewModel
    /// </summary>
    public class ModifyQuantityViewModel : SelectorBaseViewModel
    {
        #region 公共属性
        /// <summary>
        /// 数量输入框
        /// </summary>
        public TextBox textDisOrPre { get; set; }
        /// <summary>
        /// 关闭命令
        /// </summary>
        public RelayCommand<object> CancelArgCommand { get; set; }
        /// <summary>
        /// 回退命令
        /// </summary>
        public RelayCommand<object> BackArgCommand { get; private set; }
        /// <summary>
        /// 确定命令
        /// </summary>
        public RelayCommand<object> ConfrimArgCommand { get; private set; }
        /// <summary>
        /// 按钮执行命令
        /// </summary>
        public RelayCommand<object> OperateCommand { get; private set; }
        /// <summary>
        /// 选中的商品对象
        /// </summary>
        public PtypeShowEntity PtypeShowEntity
        {
            get { return ptypeShowEntity; }
            set
            {
                ptypeShowEntity = value;
                RaisePropertyChanged("PtypeShowEntity");
            }
        }
        /// <summary>
        /// 数量的类型 POS 或者 RETURN
        /// </summary>
        public string NumType { get; set; }
        /// <summary>
        /// 输入的数量
        /// </summary>
        public string TxtDisOrPre
        {
            get
            {
                // Null or empty text is replaced by "0" and stored, so reads never see an empty
                // string and the box shows 0 after the last digit is removed.
                if (string.IsNullOrEmpty(txtDisOrPre))
                {
                    txtDisOrPre = "0";
                }
                return txtDisOrPre;
            }
            set
            {
                txtDisOrPre = value;
                RaisePropertyChanged("TxtDisOrPre");

                // Every assignment, whether from the keypad, backspace or constructor, recomputes
                // LightTotal.
                ModifyLightTotal();
            }
        }
        /// <summary>
        /// 保存的小计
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
        /// <summary>
        /// 退货单价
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
        /// 允许小数
        /// </summary>
        public bool AllowDeci { get; set; }

        #endregion

        #region 私有属性
        /// <summary>
        /// 选中的商品对象字段
        /// </summary>
        private PtypeShowEntity ptypeShowEntity;

        private string txtDisOrPre;
        private decimal lightTotal;
        private string jPrice;
        private Action<PtypeShowEntity> callback;
        #endregion


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pModel">商品实体</param>
        /// <param name="type">数量类型</param>
        /// <param name="callback">回调</param>
        /// <param name="vchType">小票类型</param>
         public ModifyQuantityViewModel(PtypeShowEntity pModel, string type, Action<PtypeShowEntity> callback, VchTypes vchType, bool allowDeci = false)
         {
            this.callback = callback;
            RegisterMVVMCommand();

            PtypeShowEntity = pModel;
            // At this point jPrice is still null, so the recompute triggered by this setter finds
            // no price and leaves LightTotal untouched. The subtotal is then copied from the item
            // on the next line, not recomputed.
            TxtDisOrPre = pModel.Count.ToString();

            this.lightTotal = pModel.LightTotal;
            NumType = type;
            // The fields are set directly here, so no change notification is raised for the price
            // or the subtotal.
            this.jPrice = pModel.JPrice.ToString();
            this.AllowDeci = allowDeci;
         }
         /// <summary>
         /// 注册命令
         /// </summary>
        private void RegisterMVVMCommand()
         {
            BackArgCommand = new RelayCommand<object>((args) =>
            {
                //写回退的逻辑
                if (!string.IsNullOrEmpty(this.TxtDisOrPre))
                {
                    // Drops the last character. Because the getter never returns empty, the check
                    // always passes. Backspacing "5" gives "", which reads back as "0" with a
                    // subtotal of 0, and backspacing "0" ends the same way.
                    this.TxtDisOrPre = TxtDisOrPre.Substring(0, this.TxtDisOrPre.Length - 1);
                }
                SetTxtFocus();
            });
            OperateCommand = new RelayCommand<object>((args) =>
            {
                // The candidate value is the box text with the selected text removed and the
                // pressed key appended, so typing over a selection replaces it. A null key
                // argument appends nothing.
                string selStr = textDisOrPre.SelectedText;
                string originalStr = textDisOrPre.Text;
                string originalStrByRemoveSelectString = this.DeleteSelectString(originalStr, selStr);

                string returnStr = originalStrByRemoveSelectString + (args ?? "").ToString();
                // Keys that would produce a non-matching string are ignored and the quantity stays
                // as it was, so signs cannot be typed here.
                if(this.IsNumberString(returnStr))
                    this.TxtDisOrPre = returnStr;
                SetTxtFocus();
            });
            CancelArgCommand = new RelayCommand<object>((args) =>
            {
                //执行关闭窗口的方法
                callback(null);
                // The null passed just before tells the caller that the edit was abandoned.
                DoClose();
            });
            ConfrimArgCommand = new RelayCommand<object>((args) =>
            {
                var infos = CheckInfo();
                // An empty result from CheckInfo means valid. Any other text is shown as a message
                // and the popup stays open.
                if (!string.IsNullOrWhiteSpace(infos))
                {
                    TipMessageManager.ShowMessage(infos);
                    return;
                }
                decimal count = decimal.Parse(TxtDisOrPre);
                // The same item instance passed to the constructor is changed here and then handed
                // back through the callback.
                PtypeShowEntity.Count = count;
                PtypeShowEntity.LightTotal = LightTotal;
                callback(PtypeShowEntity);
                base.DoClose();
            });
         }
         /// <summary>
         /// 修改小计
         /// </summary>
        private void ModifyLightTotal()
        {
            //修改小计
            if (string.IsNullOrWhiteSpace(TxtDisOrPre))
            {
                // If the quantity and the price do not both parse, the earlier subtotal is kept
                // unchanged.
                LightTotal = 0;
            }
            else
            {
                decimal num;//数量
                decimal jP = 0;//数量对应的价格
                //数量
                if (!string.IsNullOrWhiteSpace(TxtDisOrPre) &&
                    decimal.TryParse(TxtDisOrPre, out num) && !string.IsNullOrWhiteSpace(JPrice) && decimal.TryParse(JPrice, out jP))
                {
                    // Example: price "12.5" and quantity "3" give 37.5, rounded to two decimal
                    // places before formatting.
                    LightTotal = StringUtils.GetDecimalFormat(Math.Round(jP*num, 2), 2);
                }
            }          
        }
        /// <summary>
        /// 检查改变的数据的合法性
        /// </summary>
        /// <returns></returns>
        private string CheckInfo()
        {
            // Checks run in order, and the first failing one returns its message.
            if (string.IsNullOrWhiteSpace(TxtDisOrPre))
            {
                return "请输入数量";
            }
            //数量不能为小数
            int c = 0;
            // With decimals disallowed, "2.5" fails the integer parse and is rejected, while "3"
            // passes.
            if (!AllowDeci && !int.TryParse(TxtDisOrPre, out c))
            {
                return "数量只能是整数";
            }
            // The comparison is case-sensitive against lowercase "pos". Only that type rejects
            // negative quantities.
            if (NumType == "pos")
            {
                //数量必须大于0
                decimal quantity = decimal.Parse(TxtDisOrPre);
                if (quantity < decimal.Zero)
                {
                    return "数量必须大于等于0";
                }
            }
            //修改价格时价格验证
            decimal returnPrice = decimal.Parse(JPrice);
            if (returnPrice < 0)
            {
                return "退货单价不能小于0";
            }

            return "";
        }
        private void SetTxtFocus()
        {
            if (textDisOrPre != null)
            {
                int length = textDisOrPre.Text.Length;
                // Moves the caret to the end so the next keypad input is appended.
                textDisOrPre.SelectionStart = length;
                textDisOrPre.Focus();
            }
        }

        public bool IsNumberString(string num)
        {
            // Accepts digits with an optional dot and up to four decimals. "12", "12." and
            // "0.1234" match. ".5", "-1" and "1.23456" do not.
            string pattr = @"^\d+(\.\d{0,4})?$";
            return System.Text.RegularExpressions.Regex.IsMatch(num, pattr);
        }
        private string DeleteSelectString(string originalStr, string selStr)
        {
            string returnStr = string.Empty;
            // Empty text yields empty, and no selection returns the text unchanged.
            if (string.IsNullOrEmpty(originalStr)) return returnStr;
            if (string.IsNullOrEmpty(selStr))
            {
                returnStr = originalStr;
                return returnStr;
            }
            // Removes the first occurrence of the selected text found in the string.
            int ind = originalStr.IndexOf(selStr);
            returnStr = originalStr.Remove(ind, selStr.Length);

            return returnStr;
        }
    }
}
