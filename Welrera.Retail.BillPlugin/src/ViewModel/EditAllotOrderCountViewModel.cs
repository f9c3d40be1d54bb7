/*
 * Backs a keypad dialog for changing the in or out quantity of one transfer line. The constructor
 * shows the line's InAssQty when changeType is "InCount" and OutAssQty otherwise, formatted to 4
 * places. The digit and backspace commands edit the bound text and refocus the TextBox that the
 * view places in textDisOrPre. Confirm reads that TextBox, rejects empty text and "0", passes the
 * text to the callback and closes the top popup, while cancel only closes it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using CentralApiSdk.Domain;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class EditAllotOrderCountViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region 按钮事件
        /// <summary>
        /// 数字输入按钮
        /// </summary>
        public RelayCommand<object> OperateCommand { get; private set; }

        /// <summary>
        /// 退格按钮
        /// </summary>
        public RelayCommand<object> BackArgCommand { get; private set; }

        /// <summary>
        /// 确认按钮
        /// </summary>
        public RelayCommand<object> AllotCountOkCommand { get; private set; }

        /// <summary>
        /// 取消按钮
        /// </summary>
        public RelayCommand<object> AllotCountCancelCommand { get; private set; }

        private string txtDisOrPre;
        /// <summary>
        /// 输入的数量
        /// </summary>
        public string TxtDisOrPre
        {
            get
            {
                // An empty or null value is replaced by "0" and stored, so readers never get an
                // empty string.
                if (string.IsNullOrEmpty(txtDisOrPre))
                {
                    txtDisOrPre = "0";
                }
                return txtDisOrPre;
            }
            set
            {
                txtDisOrPre = value;
                this.RaisePropertyChanged("TxtDisOrPre");
            }
        }
        #endregion

        /// <summary>
        /// Assigned by the view; OperateCommand and AllotCountOkCommand read it without a null
        /// check.
        /// </summary>
        public TextBox textDisOrPre = null;
        DlyTransEntity entity = null;
        System.Action<string> callBack = null;
        public EditAllotOrderCountViewModel(DlyTransEntity entity, string changeType, System.Action<string> callBack)
        {
            this.entity = entity;
            this.callBack = callBack;
            if (entity != null)
            {
                if(changeType=="InCount")
                {
                    this.TxtDisOrPre = StringUtils.GetDecimalFormat(entity.InAssQty, 4).ToString();
                }
                else
                {
                    this.TxtDisOrPre = StringUtils.GetDecimalFormat(entity.OutAssQty, 4).ToString();
                }
               
            }
            RegisterMVVMCommand();
        }

        private void RegisterMVVMCommand()
        {

            //回格事件
            BackArgCommand = new RelayCommand<object>(args =>
            {
                if (!string.IsNullOrEmpty(this.TxtDisOrPre))
                {
                    // Removes the last character; after a lone digit is deleted, the getter turns
                    // the empty text back into "0". Example: "12.5" becomes "12.".
                    this.TxtDisOrPre = this.TxtDisOrPre.Substring(0, this.TxtDisOrPre.Length - 1);
                }
                SetTxtFocus();
            });
            OperateCommand = new RelayCommand<object>(args =>
            {
                // The pressed key replaces the selected text: the selection is cut out first and
                // the key is appended. Example: "0", fully selected by SetTxtFocus, plus 7 gives
                // "7".
                string selText = textDisOrPre.SelectedText;
                string originalText = textDisOrPre.Text;
                string aftStr = DeleteSelectString(originalText, selText);
                string operatingStr = aftStr + (args == null ? null : args.ToString());
                // Keys that would make an invalid number are ignored, e.g. "12.3456" plus 7 would
                // have five decimals and is dropped.
                if (IsNumberString(operatingStr))
                {
                    this.TxtDisOrPre = operatingStr;
                }
                SetTxtFocus();
            });

            //取消事件
            this.AllotCountCancelCommand = new RelayCommand<object>(args =>
            {
                PopWindowHelperNew.CloseLastWindow();
            });

            //确认按钮
            this.AllotCountOkCommand = new RelayCommand<object>(args =>
            {
                // Reads the TextBox directly rather than TxtDisOrPre.
                string text = textDisOrPre.Text;
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                else if (text == "0")
                {
                    // The warning is posted to the UI thread through DispatcherHelper.
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        TipMessageManager.ShowMessage("数量必须大于0");
                    });
                    return;
                }

                if (callBack != null)
                {
                    callBack(text);
                }

                // Closes the top popup only after the callback has run, or right away if there is
                // no callback.
                PopWindowHelperNew.CloseLastWindow();
            });
        }

        /// <summary>
        /// 设置文本框焦点
        /// </summary>
        private void SetTxtFocus()
        {
            if (textDisOrPre != null)
            {
                // Moves the caret to the end; text of exactly "0" is selected whole so that the
                // next digit replaces it.
                int endIndex = textDisOrPre.Text.Length;
                textDisOrPre.SelectionStart = endIndex;
                textDisOrPre.Focus();
                if (textDisOrPre.Text == "0")
                {
                    textDisOrPre.SelectAll();
                }
            }
        }

        /// <summary>
        /// 验证是否为最多四位小数的非负数字
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public bool IsNumberString(string num)
        {
            // Needs at least one digit before an optional point followed by up to four digits:
            // "5", "5." and "5.1234" match, while ".5" and "-1" do not.
            string pattern = @"^\d+(\.\d{0,4})?$";
            return Regex.IsMatch(num, pattern);
        }

        /// <summary>
        /// 从字符串删除选中的字符串
        /// </summary>
        /// <param name="originalStr"></param>
        /// <param name="selStr"></param>
        /// <returns></returns>
        private string DeleteSelectString(string originalStr, string selStr)
        {
            string newStr = string.Empty;
            if (string.IsNullOrEmpty(originalStr))
            {
                return newStr;
            }
            else if (string.IsNullOrEmpty(selStr))
            {
                newStr = originalStr;
                return newStr;
            }
            // Cuts out the first occurrence found by IndexOf. Empty original text returns an empty
            // string, and an empty selection returns the original unchanged.
            int index = originalStr.IndexOf(selStr);
            newStr = originalStr.Remove(index, selStr.Length);
            return newStr;
        }
    }
}
