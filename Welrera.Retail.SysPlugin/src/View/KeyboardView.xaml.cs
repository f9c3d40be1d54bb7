/*
 * Code-behind that lets the user rebind a shortcut by focusing its text box and pressing a key
 * combination. Two dictionaries from KeyboardViewModel index the same ShortcutEntity objects: one
 * by combination string such as Control+F, one by the text shown to the user. Both are changed
 * together when a binding changes. GotFocus records which entry is being edited and clears the
 * box. PreviewKeyDown on the whole control builds and checks the new combination, and LostFocus
 * writes the entry's display text back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Caching;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.SysPlugin.ViewModel;
using Welrera.Retail.Common.Keyboard;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// KeyboardView.xaml 的交互逻辑
    /// </summary>
    public partial class KeyboardView : UserControl
    {
        /// <summary>
        /// Key names that are never accepted as shortcuts. The list is shared by all instances and
        /// reassigned from KeyMapping by each constructor.
        /// </summary>
        private static List<string> lstShieldKey = null;
        /// <summary>
        /// Maps key and modifier names to display text; a key missing from it is shown by its raw
        /// Key name.
        /// </summary>
        private static Dictionary<string, string> dicKeyMap = null;
        /// <summary>
        /// The edited entry's current combination (KeyBoard, or DefaultKey when that is empty),
        /// used to remove its old dicShortcut entry.
        /// </summary>
        private string keyShortcut = String.Empty;
        private Dictionary<string, ShortcutEntity> dicShortcut = null;
        private Dictionary<string, ShortcutEntity> dicShortcutTxt = null;
        /// <summary>
        /// Text the box held when it gained focus. Empty means no edit is in progress, and
        /// LostFocus then leaves the box alone.
        /// </summary>
        private string txtModel = String.Empty;
        /// <summary>
        /// Entry being edited, or null when the focused text matches no shortcut; while it is null,
        /// a free combination is not saved.
        /// </summary>
        private ShortcutEntity sh = null;
        private TextBox textBox = null;

        public KeyboardView()
        {
           KeyMapping dic =  KeyMapping.Instance;
           lstShieldKey = dic.ShieldKey;
           dicKeyMap = dic.DefaultKeyShowMapping;
            InitializeComponent();
            KeyboardViewModel viewModel = new KeyboardViewModel();
            // After a reset, a fresh KeyboardViewModel reloads both dictionaries, so later edits
            // are checked against the reset bindings.
            viewModel.callback = new Action(() =>
            {
                KeyboardViewModel vm = new KeyboardViewModel();
                dicShortcut = vm.dicShortcut;
                dicShortcutTxt = vm.dicShortcutText;
                TipMessageManager.ShowMessage("重置快捷键成功！");
            });
            dicShortcut = viewModel.dicShortcut;
            dicShortcutTxt = viewModel.dicShortcutText;
            this.DataContext = viewModel;

        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            textBox = (TextBox) sender;
            txtModel = textBox.Text;
            // Esc, + and - cannot be rebound. The box is made unfocusable and txtModel is cleared
            // so that LostFocus does nothing.
            if (txtModel.ToLower() == "esc")
            {
                TipMessageManager.ShowMessage("回退快捷键不允许自定义");
                sh = null;
                txtModel = String.Empty;
                textBox.Focusable = false;
                e.Handled = true;
                return;
            }

            if (txtModel == "-" || txtModel == "+")
            {
                sh = null;
                txtModel = String.Empty;
                textBox.Focusable = false;
                e.Handled = true;
                return;
            }
            sh = null;
            if (dicShortcutTxt.Keys.Contains(txtModel))
            {
                sh = dicShortcutTxt[txtModel];
                keyShortcut = String.IsNullOrEmpty(sh.KeyBoard) ? sh.DefaultKey : sh.KeyBoard;
              
            }
            // Emptied so the box shows nothing while it waits for the new key.
            textBox.Text = String.Empty;
        }


        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Restores the display text: the entry's KeyTxt (the new text if a binding was saved,
            // the old one otherwise), or the original text if the box is still empty. It then
            // makes the box focusable again after PreviewKeyDown turned that off.
            if (String.IsNullOrEmpty(txtModel))
                return;
            TextBox textBox = (TextBox) sender;
            if (sh != null)
            {
                textBox.Text = sh.KeyTxt;
            }
            if (String.IsNullOrEmpty(textBox.Text))
            {
                textBox.Text = txtModel;
            }
            textBox.Focusable = true;
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only while the text box captured in GotFocus still has focus.
            if (textBox == null || !textBox.IsFocused)
                return;
            String showKey = String.Empty;
            UserControl userControl = (UserControl) sender;
            string key = e.Key.ToString();
            string shortcut = e.Key.ToString();
            if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                TipMessageManager.ShowMessage("数字键不能作为快捷键！");
                e.Handled = true;
                return;
            }

            // Compares the whole Modifiers value, so only Shift on its own is rejected; Shift
            // together with Control passes this check.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                TipMessageManager.ShowMessage(String.Format("Shift键不能设置为快捷键！"));
                e.Handled = true;
                return;
            }

            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            if (key.ToLower() == ("system"))
            {
                showKey = e.SystemKey.ToString();
                key = e.SystemKey.ToString();
            }
            // Shielded keys are ignored without a message, except ImeProcessed, which WPF reports
            // for keystrokes taken by an input method.
            if (lstShieldKey.Contains(key))
            {
                if (key == "ImeProcessed")
                {
                    TipMessageManager.ShowMessage(String.Format("快捷键设置只支持英文输入法！"));
                }
                return;
            }
            // Example: Control held with F gives modifier Control. If dicKeyMap has Control,
            // shortcut becomes Control+F and showKey becomes Control's display text plus "+",
            // followed by F or F's mapped text.
            String modifier = e.KeyboardDevice.Modifiers.ToString();
            if (dicKeyMap.Keys.Contains(modifier))
            {
                shortcut = String.Format("{0}+{1}", modifier, key);
                showKey = String.Format("{0}+", dicKeyMap[modifier]);
            }
            if (dicKeyMap.Keys.Contains(key))
            {
                showKey += dicKeyMap[key];
            }
            else
                showKey += key;
            // A combination is refused if either its display text or its combination string is
            // already bound.
            if (dicShortcutTxt.Keys.Contains(showKey))
            {
                TipMessageManager.ShowMessage(String.Format("【{0}】键已使用！", showKey));
                return;
            }
            if (!dicShortcut.Keys.Contains(shortcut))
            {
                // Re-keys both dictionaries by removing the old keys, updating the entity and
                // adding it under the new keys, then saves through UpdateShortcutKey. The checks
                // above ensure neither new key is present, so Add does not collide.
                if (sh != null)
                {
                    dicShortcutTxt.Remove(txtModel);
                    dicShortcut.Remove(keyShortcut);
                    sh.KeyTxt = showKey;
                    sh.KeyBoard = shortcut;
                    dicShortcut.Add(sh.KeyBoard, sh);
                    dicShortcutTxt.Add(sh.KeyTxt, sh);
                    KeyboardViewModel viewModel = new KeyboardViewModel();
                    viewModel.UpdateShortcutKey(sh);
                    KeyboardView view = new KeyboardView();
                    TipMessageManager.ShowMessage("快捷键设置成功！");
                }
            }
            else
            {
                ShortcutEntity keyShortcutEntity = dicShortcut[shortcut];
                TipMessageManager.ShowMessage(String.Format("【{0}】键已使用！", keyShortcutEntity.KeyTxt));
            }
            // Reached after a save or a taken-combination message; LostFocus later makes the box
            // focusable again.
            textBox.Focusable = false;
        }
    }
}
