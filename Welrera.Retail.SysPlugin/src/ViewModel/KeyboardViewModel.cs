/*
 * Builds the lists behind a keyboard-shortcut settings screen: menu shortcuts (KeyType 1),
 * function shortcuts (KeyType 2) and up to ten payment methods with Control+digit default keys.
 * The constructor registers the reset command. It then calls LoadKeyActions, which reads every
 * shortcut from KeyboardManager, fills the two lookup dictionaries and replaces the three lists,
 * raising change notifications. UpdateShortcutKey saves one edited shortcut, and ResetCommand
 * restores the defaults and reloads. Both then send a "shortcut" plugin-action message to
 * BillPlugin.
 */
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Welrera.Retail.SysPlugin.ViewModel
{
    public class KeyboardViewModel : ViewModelBase
    {
        List<KeyAction> menuKeyActions;
        List<KeyAction> funcKeyActions;
        List<KeyAction> atypeKeyActions;
        /// <summary>
        /// Run by ResetCommand only when ResetToDefaultKey reports success; while it is null,
        /// nothing extra runs after a reset.
        /// </summary>
        public Action callback = null;
        Dictionary<string, string> dicDefaultKey = null;

        /// <summary>
        /// Maps the active key of each menu or function shortcut to its entity. The active key is
        /// KeyBoard, or DefaultKey when KeyBoard is null or empty. The first entity for a key wins
        /// and later duplicates are skipped.
        /// </summary>
        public Dictionary<string, ShortcutEntity> dicShortcut = new Dictionary<string, ShortcutEntity>();

        /// <summary>
        /// Maps the KeyTxt of every shortcut, whatever its KeyType, to the first entity with that
        /// text.
        /// </summary>
        public Dictionary<string, ShortcutEntity> dicShortcutText = new Dictionary<string, ShortcutEntity>();
        public KeyboardViewModel()
        {
            RegisterMVVMCommand();
            LoadKeyActions();
            dicDefaultKey = KeyMapping.Instance.DefaultKeyShowMapping;
        }

        /// <summary>
        /// Reloads all three action lists; it is also called after a reset. dicShortcut and
        /// dicShortcutText are rebuilt on each call.
        /// </summary>
        private void LoadKeyActions()
        {
            List<ShortcutEntity> allShortcutEntity = KeyboardManager.Instance.GetAllShortcutEntity();
            // Both dictionaries are cleared because LoadKeyActions runs again after a reset, and
            // the loaders only add missing keys. Without the clear, stale entries would survive.
            dicShortcut.Clear();
            dicShortcutText.Clear();
            // Entities with any other KeyType value reach only dicShortcutText.
            List<ShortcutEntity> menuShortcut = allShortcutEntity.FindAll(m => m.KeyType == 1).ToList();
            List<ShortcutEntity> funShortcut = allShortcutEntity.FindAll(m => m.KeyType == 2).ToList();
            // An empty group makes its loader return early, so that list keeps whatever it held
            // before rather than becoming empty.
            LoadMenuKeyAction(menuShortcut);
            LoadFunKeyAction(funShortcut);
            LoadShortcutText(allShortcutEntity);

            var biz = new Model.SysBiz();
            // 加载支付方式
            var payments = biz.GetPayments();
            // With no payments the method stops here, and AtypeKeyActions keeps its previous list.
            if (payments == null) return;

            // Payments are numbered from 1: the first nine get Control+1 to Control+9 and the
            // tenth gets Control+0. The loop stops after the tenth, so an eleventh payment gets no
            // entry.
            int index = 1;
            // The setter raises its change event here, while the new list is still empty; the Add
            // calls below raise none.
            AtypeKeyActions = new List<KeyAction>();
            foreach (var payment in payments)
            {
                string defkey = "Control+" + index;
                if (index == 10)
                {
                    defkey = "Control+0";
                }
                AtypeKeyActions.Add(new KeyAction
                {
                    Name = payment.FullName,
                    DefaultKeys = defkey
                });
                index++;
                if (index > 10)
                {
                    break;
                }
            }
        }

        private void LoadShortcutText(List<ShortcutEntity> lstShortcutEntity)
        {
            foreach (var item in lstShortcutEntity)
            {
                if (!dicShortcutText.Keys.Contains(item.KeyTxt))
                {
                    dicShortcutText.Add(item.KeyTxt, item);
                }
            }
        }


        /// <summary>
        /// Null is ignored. The BillPlugin message goes out only when KeyboardManager reports that
        /// the save succeeded. Neither the lists nor dicShortcut are reloaded here.
        /// </summary>
        public void UpdateShortcutKey(ShortcutEntity model)
        {
            if (model == null)
            {
                return;
            }
            bool flag = KeyboardManager.Instance.UpdateShortcutKey(model);
            if (flag)
            {
                MessagerManager.SendMessage(new MainMessage { Type = MessageType.PluginAction, Sender = new PluginMessage { Message = "shortcut", UniqueMark = "BillPlugin" } });
            }

            return;
        }


        void LoadFunKeyAction(List<ShortcutEntity> lstFunKey)
        {
            // Null or empty input leaves FuncKeyActions unchanged.
            if (lstFunKey == null || lstFunKey.Count == 0)
            {
                return;
            }
            KeyAction keyAction = null;
            List<KeyAction> lstKeyAction = new List<KeyAction>();
            foreach (var item in lstFunKey)
            {
                keyAction = new KeyAction();
                // The list shows KeyTxt as the key, while dicShortcut below is keyed by KeyBoard
                // or DefaultKey.
                keyAction.DefaultKeys = item.KeyTxt;
                keyAction.Name = item.FunctionName;

                if (string.IsNullOrEmpty(item.KeyBoard))
                {
                    if (!dicShortcut.Keys.Contains(item.DefaultKey))
                    {
                        dicShortcut.Add(item.DefaultKey, item);
                    }
                }
                else
                {
                    if (!dicShortcut.Keys.Contains(item.KeyBoard))
                    {
                        dicShortcut.Add(item.KeyBoard, item);
                    }
                }

                lstKeyAction.Add(keyAction);
            }
            this.FuncKeyActions = lstKeyAction;
        }

        /// <summary>
        /// Same steps as LoadFunKeyAction, but the result goes to MenuKeyActions. Both loaders add
        /// to the shared dicShortcut, and menu entries load first, so a menu shortcut keeps a key
        /// that both groups use.
        /// </summary>
        void LoadMenuKeyAction(List<ShortcutEntity> lstMenuKey)
        {
            if (lstMenuKey == null || lstMenuKey.Count == 0)
            {
                return;
            }
            KeyAction keyAction = null;
            List<KeyAction> lstKeyAction = new List<KeyAction>();
            foreach (var item in lstMenuKey)
            {
                keyAction = new KeyAction();
                keyAction.DefaultKeys = item.KeyTxt;
                keyAction.Name = item.FunctionName;
                if (string.IsNullOrEmpty(item.KeyBoard))
                {
                    if (!dicShortcut.Keys.Contains(item.DefaultKey))
                    {
                        dicShortcut.Add(item.DefaultKey, item);
                    }
                }
                else
                {
                    if (!dicShortcut.Keys.Contains(item.KeyBoard))
                    {
                        dicShortcut.Add(item.KeyBoard, item);
                    }
                }
                lstKeyAction.Add(keyAction);
            }
            this.MenuKeyActions = lstKeyAction;
        }



        public List<KeyAction> MenuKeyActions
        {
            get { return this.menuKeyActions; }
            set
            {
                this.menuKeyActions = value;
                RaisePropertyChanged("MenuKeyActions");
            }
        }

        public List<KeyAction> FuncKeyActions
        {
            get { return this.funcKeyActions; }
            set
            {
                this.funcKeyActions = value;
                RaisePropertyChanged("FuncKeyActions");
            }
        }

        public RelayCommand<object> ResetCommand { get; set; }
        //支付方式
        public List<KeyAction> AtypeKeyActions
        {
            get { return this.atypeKeyActions; }
            set
            {
                this.atypeKeyActions = value;
                RaisePropertyChanged("AtypeKeyActions");
            }
        }


        private void RegisterMVVMCommand()
        {
            // The reload runs whether or not the reset succeeded, so the screen shows what
            // KeyboardManager now holds. UpdateShortcutKey(true) and the BillPlugin message also
            // run on failure; only callback depends on the result.
            ResetCommand = new RelayCommand<object>(args =>
            {
                bool flag = true;
                flag = KeyboardManager.Instance.ResetToDefaultKey();
                LoadKeyActions();
                if (flag && callback != null)
                {
                    callback();
                }
                KeyboardManager.Instance.UpdateShortcutKey(true);
                MessagerManager.SendMessage(new MainMessage { Type = MessageType.PluginAction, Sender = new PluginMessage { Message = "shortcut", UniqueMark = "BillPlugin" } });
            });
        }
    }
}
