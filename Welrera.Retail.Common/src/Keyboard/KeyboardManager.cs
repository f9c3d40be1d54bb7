/*
 * Keeps the registered shortcut actions together with two tables loaded from the shortcut store,
 * one keyed by effective key and one by function name. StartShortcut rebuilds both tables and then
 * copies keys onto every registered action. DoRegisterAction copies keys onto a new action from
 * whatever tables exist at that moment. Saving or resetting writes to the store before reloading,
 * and only a successful single-key save notifies the main and refund views.
 */
using System;
using System.Collections.Generic;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Common.Keyboard
{
    /// <summary>
    /// 快捷键管理：插件注册的快捷键动作，以及从 BF_Shortcut 读取的快捷键表
    /// </summary>
    public class KeyboardManager
    {
        public static readonly KeyboardManager Instance = new KeyboardManager();

        private readonly ShortcutDB shortcutDB = new ShortcutDB();

        /// <summary>
        /// 已注册的快捷键动作
        /// </summary>
        public List<KeyAction> ShortcutActions { get; private set; }
        /// <summary>
        /// 生效的按键（小写，用户设置优先于默认键）对应的快捷键
        /// </summary>
        public Dictionary<string, ShortcutEntity> dicKey { get; private set; }
        /// <summary>
        /// 功能名称对应的快捷键
        /// </summary>
        public Dictionary<string, ShortcutEntity> dicFunKey { get; private set; }
        /// <summary>
        /// 快捷键修改后通知主界面
        /// </summary>
        public Action UpdateKeyAction { get; set; }
        /// <summary>
        /// 快捷键修改后通知退货界面
        /// </summary>
        public Action RefundUpdateKeyAction { get; set; }

        private KeyboardManager()
        {
            ShortcutActions = new List<KeyAction>();
            dicKey = new Dictionary<string, ShortcutEntity>();
            dicFunKey = new Dictionary<string, ShortcutEntity>();
        }

        /// <summary>
        /// 注册快捷键动作，name 为 BF_Shortcut 中的功能名称；同名动作被替换
        /// </summary>
        public void DoRegisterAction(KeyAction action, string name)
        {
            action.Name = name;
            // Removes any earlier action with the same name, so each name has at most one entry.
            ShortcutActions.RemoveAll(a => a.Name == name);
            ShortcutActions.Add(action);
            // Before the first StartShortcut the tables are empty, so Keys stays as given; the
            // next reload fills it in.
            ApplyKeys(action);
        }

        /// <summary>
        /// 按功能名称执行已注册的动作
        /// </summary>
        public void InvokeByName(string name, object arg)
        {
            // ActionArgu is never called here, and an unknown name or a null Action does nothing.
            var action = ShortcutActions.Find(a => a.Name == name);
            if (action != null && action.Action != null)
            {
                action.Action(arg);
            }
        }

        /// <summary>
        /// 从数据库重新加载快捷键表
        /// </summary>
        public void StartShortcut()
        {
            // The tables are built in fresh dictionaries and swapped in at the end, so readers see
            // either the whole old table or the whole new one.
            var keys = new Dictionary<string, ShortcutEntity>();
            var funKeys = new Dictionary<string, ShortcutEntity>();
            foreach (var item in shortcutDB.GetAllShortcutEntity())
            {
                // The user key wins over the default: with KeyBoard empty and DefaultKey "F5", the
                // entry is stored under "f5". Entries with neither key all share "".
                var key = (string.IsNullOrEmpty(item.KeyBoard) ? item.DefaultKey : item.KeyBoard) ?? string.Empty;
                // When two entries have the same key, the first one read wins.
                if (!keys.ContainsKey(key.ToLower()))
                {
                    keys.Add(key.ToLower(), item);
                }
                // Entries with no function name are skipped, and a repeated name keeps its first
                // entry.
                if (item.FunctionName != null && !funKeys.ContainsKey(item.FunctionName))
                {
                    funKeys.Add(item.FunctionName, item);
                }
            }
            dicKey = keys;
            dicFunKey = funKeys;
            ShortcutActions.ForEach(ApplyKeys);
        }

        public List<ShortcutEntity> GetAllShortcutEntity()
        {
            return shortcutDB.GetAllShortcutEntity();
        }

        /// <summary>
        /// 保存一个快捷键并重新加载
        /// </summary>
        public bool UpdateShortcutKey(ShortcutEntity entity)
        {
            var result = shortcutDB.UpdateKey(entity.FunctionName, entity.KeyBoard, entity.KeyTxt);
            if (result)
            {
                UpdateShortcutKey(true);
            }
            return result;
        }

        /// <summary>
        /// 重新加载快捷键表并通知界面
        /// </summary>
        public void UpdateShortcutKey(bool notify)
        {
            StartShortcut();
            if (!notify)
                return;
            if (UpdateKeyAction != null)
                UpdateKeyAction();
            if (RefundUpdateKeyAction != null)
                RefundUpdateKeyAction();
        }

        /// <summary>
        /// 恢复默认快捷键
        /// </summary>
        public bool ResetToDefaultKey()
        {
            var result = shortcutDB.ResetToDefaultKey();
            // The tables are reloaded even when the reset fails, and neither view is notified.
            StartShortcut();
            return result;
        }

        private void ApplyKeys(KeyAction action)
        {
            ShortcutEntity entity;
            if (action.Name != null && dicFunKey.TryGetValue(action.Name, out entity))
            {
                action.Keys = entity.KeyBoard;
                action.DefaultKeys = entity.DefaultKey;
            }
            // With no matching entry, Keys keeps its old value, and a null DefaultKeys becomes "".
            action.DefaultKeys = action.DefaultKeys ?? string.Empty;
        }
    }
}
