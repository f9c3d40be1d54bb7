/*
 * Holds one shared set of key lookup tables, filled once in the private constructor: key names
 * refused as shortcuts, pairs of equivalent main-keyboard and numeric-keypad keys, and display
 * names for keys.
 */
using System.Collections.Generic;

namespace Welrera.Retail.Common.Keyboard
{
    /// <summary>
    /// 按键映射：屏蔽的按键、等价按键和按键的显示名称
    /// </summary>
    public class KeyMapping
    {
        public static readonly KeyMapping Instance = new KeyMapping();

        /// <summary>
        /// 不能作为快捷键的按键（WPF Key 名称）
        /// </summary>
        public List<string> ShieldKey { get; private set; }
        /// <summary>
        /// 等价按键（小写）：主键盘与小键盘上相同含义的按键互相映射
        /// </summary>
        public Dictionary<string, string> KeyDownMapping { get; private set; }
        /// <summary>
        /// 按键及修饰键的显示名称
        /// </summary>
        public Dictionary<string, string> DefaultKeyShowMapping { get; private set; }

        private KeyMapping()
        {
            // The names match WPF Key enum names, including case.
            ShieldKey = new List<string> { "ImeProcessed", "LeftCtrl", "RightCtrl", "LeftAlt", "RightAlt", "LeftShift", "RightShift", "LWin", "RWin", "Capital", "NumLock", "Scroll", "Apps" };
            // Each pair is entered in both directions, so either key looks up its twin: "add"
            // gives "oemplus", and "oemplus" gives "add". The keys are lowercase, so callers must
            // lowercase a key name before the lookup.
            KeyDownMapping = new Dictionary<string, string>
            {
                { "oemplus", "add" }, { "add", "oemplus" },
                { "oemminus", "subtract" }, { "subtract", "oemminus" },
                { "oemperiod", "decimal" }, { "decimal", "oemperiod" },
                { "oem2", "divide" }, { "divide", "oem2" }
            };
            DefaultKeyShowMapping = new Dictionary<string, string>
            {
                { "Control", "Ctrl" }, { "Alt", "Alt" },
                { "Space", "空格" }, { "Escape", "Esc" }, { "Return", "Enter" },
                { "Multiply", "*" }, { "Divide", "/" }, { "Decimal", "." }, { "Subtract", "-" }, { "Add", "+" }
            };
            // Adds d0–d9 and numpad0–numpad9 in both directions, for example "d7" with "numpad7",
            // and displays D7 as "7". These names don't clash with the initializer entries, which
            // Dictionary.Add would reject.
            for (int i = 0; i <= 9; i++)
            {
                KeyDownMapping.Add("d" + i, "numpad" + i);
                KeyDownMapping.Add("numpad" + i, "d" + i);
                DefaultKeyShowMapping.Add("D" + i, i.ToString());
            }
        }
    }
}
