/*
 * Code-behind for the shortcut editor. Focusing a text box selects a shortcut by its displayed
 * text. The next key press becomes a stored key string and a display string, and when both are
 * free the entry is moved in two lookup dictionaries and persisted. The handlers share state
 * through instance fields, so GotFocus must run before PreviewKeyDown and LostFocus for an edit to
 * apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Welrera.Retail.SysPlugin.ViewModel;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.SysPlugin.Model;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// KeyboardView.xaml 的交互逻辑
    /// </summary>
    public partial class KeyboardViewNew : UserControl
    {
        #region 全局变量
        //需要屏蔽的按键
        private static List<string> lstShieldKey = null;

        //默认键位与显示字符的映射表
        private static Dictionary<string, string> dicKeyMap = null;

        /// <summary>
        /// Holds the stored key of the shortcut being edited: KeyBoard, or DefaultKey when KeyBoard
        /// is empty. It is the dicShortcut entry removed when the shortcut moves.
        /// </summary>
        private string keyShortcut = string.Empty;
        /// <summary>
        /// One dictionary holds the entities keyed by stored key, for example Control+F5, and the
        /// other holds the same entities keyed by displayed text. Both are always changed together.
        /// </summary>
        Dictionary<string, ShortcutEntity> dicShortcut = null;
        Dictionary<string, ShortcutEntity> dicShortcutTxt = null;

        //txtbox上次原值
        string txtModel = string.Empty;
        ShortcutEntity sh = null;
        TextBox textBox = null;
        #endregion
        
        public KeyboardViewNew()
        {
            KeyMapping keyMap = KeyMapping.Instance;
            lstShieldKey = keyMap.ShieldKey;
            dicKeyMap = keyMap.DefaultKeyShowMapping;
            this.InitializeComponent();
           
            KeyboardViewModel viewModel = new KeyboardViewModel();
            // After a reset, a new view model is built only to reload both dictionaries;
            // DataContext keeps the first view model.
            viewModel.callback = delegate
            {
                var model = new KeyboardViewModel();
                dicShortcut = model.dicShortcut;
                dicShortcutTxt = model.dicShortcutText;
                TipMessageManager.ShowMessage("重置快捷键成功！");
            };
            dicShortcut = viewModel.dicShortcut;
            dicShortcutTxt = viewModel.dicShortcutText;
            this.DataContext = viewModel;
        }

        #region 按钮事件
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            textBox = (TextBox)sender;
            txtModel = textBox.Text;
            // Esc is refused case-insensitively. Clearing txtModel makes LostFocus return early,
            // which leaves the box unfocusable.
            if (txtModel.ToLower() == "esc")
            {
                TipMessageManager.ShowMessage("回退快捷键不允许自定义");
                sh = null;
                txtModel = string.Empty;
                textBox.Focusable = false;
                e.Handled = true;
            }
            else
            {
                sh = null;
                // Only text that matches a known shortcut selects an entity; otherwise sh stays
                // null and later key presses are not saved.
                if (dicShortcutTxt.Keys.Contains(txtModel))
                {
                    sh = dicShortcutTxt[txtModel];
                    keyShortcut = string.IsNullOrEmpty(sh.KeyBoard) ? sh.DefaultKey : sh.KeyBoard;
                }
                textBox.Text = string.Empty;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtModel))
            {
                return;
            }
            TextBox tbx = (TextBox)sender;
            //还原txtbox内容
            if(sh != null)
            {
                // sh.KeyTxt already holds the new display text if PreviewKeyDown saved a key, and
                // its old text otherwise.
                tbx.Text = sh.KeyTxt;
            }
            //如果还未输入值
            if (string.IsNullOrEmpty(tbx.Text))
            {
                tbx.Text = txtModel;
            }
            tbx.Focusable = true;
        }
        #endregion

        #region 处理输入事件

        void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (textBox == null || !textBox.IsFocused) return;
            string keyShow = string.Empty;
            UserControl uc = (UserControl)sender;
            string keyBoard = e.Key.ToString();
            string keyDB = e.Key.ToString();
            if(e.Key >= Key.D0 && e.Key <= Key.D9 || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                TipMessageManager.ShowMessage("数字键不能作为快捷键！");
                e.Handled = true;
                return;
            }
            //控制按键
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                // The comparison is against the full modifier set, so only Shift on its own is
                // refused; Shift combined with Control passes on.
                TipMessageManager.ShowMessage("Shift键不能设置为快捷键！");
                e.Handled = true;
                return;
            }
            // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so both
            // strings switch to it.
            if (keyBoard.ToLower() == "system")
            {
                keyDB = e.SystemKey.ToString();
                keyBoard = e.SystemKey.ToString();
            }
            
            //屏蔽按键
            if (lstShieldKey.Contains(keyBoard))
            {
                // ImeProcessed means an input method editor consumed the key; other shielded keys
                // are ignored silently.
                if(keyBoard == "ImeProcessed")
                {
                    TipMessageManager.ShowMessage("快捷键设置只支持英文输入法！");
                }
                return;
            }
            // Modifiers.ToString gives names such as "Control" or "Control, Alt", and only an
            // exact dicKeyMap match becomes a prefix. For example, Control with F5 gives keyDB
            // "Control+F5", and keyShow is the mapped Control label, a plus sign, then F5 or its
            // label.
            var controlmode = e.KeyboardDevice.Modifiers.ToString();
            if (dicKeyMap.Keys.Contains(controlmode))
            {
                keyDB = string.Format("{0}+{1}", controlmode, keyBoard);
                keyShow = string.Format("{0}+",dicKeyMap[controlmode]);
            }
            //获取映射的字符串
            if (dicKeyMap.Keys.Contains(keyBoard))
            {
                keyShow += dicKeyMap[keyBoard];
            }
            else
            {
                keyShow += keyBoard;
            }
            //判断是否已使用
            if(dicShortcutTxt.Keys.Contains(keyShow))
            {
                // Pressing the shortcut's own current key also lands here, because its display
                // text is still in dicShortcutTxt.
                TipMessageManager.ShowMessage(string.Format("【{0}】键已使用！", keyShow));
                return;
            }
            
                //判断是否已获
            if (!dicShortcut.Keys.Contains(keyDB) && sh != null)
            {
                
                // The old entries are removed by the original text and the stored key before the
                // entity is re-added under its new keys. The change is then persisted through a
                // separate KeyboardViewModel.
                dicShortcutTxt.Remove(txtModel);
                dicShortcut.Remove(keyShortcut);
                sh.KeyTxt = keyShow;
                sh.KeyBoard = keyDB;
                dicShortcut.Add(sh.KeyBoard, sh);
                dicShortcutTxt.Add(sh.KeyTxt, sh);
                var model = new KeyboardViewModel();
                model.UpdateShortcutKey(sh);
                var view = new KeyboardView();
                TipMessageManager.ShowMessage("快捷键设置成功！");
            }
            else if (dicShortcut.Keys.Contains(keyDB))
            {
                ShortcutEntity shNew = dicShortcut[keyDB];
                TipMessageManager.ShowMessage(string.Format("【{0}】键已使用！",shNew.KeyTxt ));
            }
            // This line is reached after a save, after a stored-key clash, or when no shortcut was
            // selected.
            textBox.Focusable = false;
        }
        #endregion
    }
}
