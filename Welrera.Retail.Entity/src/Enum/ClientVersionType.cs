using System;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// 客户端1.0-2.0的版本枚举
    /// </summary>
    public enum ClientVersionType
    {
        /// <summary>
        /// 版本1.2
        /// </summary>
        ClientVersion12 = 1,

        /// <summary>
        /// 版本1.3
        /// </summary>
        ClientVersion13,

        /// <summary>
        /// 版本2.0
        /// </summary>
        ClientVersion20,

        /// <summary>
        /// 版本3.0
        /// </summary>
        ClientVersion30,

        /// <summary>
        /// 版本4.0
        /// </summary>
        ClientVersion40
    }
}
