/*
 * A Dapper.Contrib row for table BF_Shortcut describing one keyboard shortcut: its default and
 * current key, the function name it is bound to, its display text, trigger type and a nullable
 * creation time.
 */
using System;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity {
    [Table("BF_Shortcut")]
    public class ShortcutEntity {
        /// <summary>
        /// ExplicitKey: the ID comes from the caller on insert and is not generated by the
        /// database.
        /// </summary>
        [ExplicitKey]
        public string ID {
            get;
            set;
        }
        /// <summary>
        /// 默认快捷键
        /// </summary>
        public string DefaultKey {
            get;
            set;
        }
        /// <summary>
        /// 快捷键值
        /// </summary>
        public string KeyBoard {
            get;
            set;
        }
        /// <summary> 
        /// 绑定函数名称
        /// </summary>
        public string FunctionName {
            get;
            set;
        }
        /// <summary>
        /// 快捷键显示名称
        /// </summary>
        public string KeyTxt {
            get;
            set;
        }
        /// <summary>
        /// 快捷键触发事件类型{0：按下，1：抬起}
        /// </summary>
        public int KeyType {
            get;
            set;
        }
        public DateTime? CreateTime {
            get;
            set;
        }
    }
}
