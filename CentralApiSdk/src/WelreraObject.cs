/*
 * Empty serializable base class that the domain entities derive from.
 */
namespace CentralApiSdk
{
    using System;

    /// <summary>
    /// 对象基础类
    /// </summary>
    [Serializable]
    public class WelreraObject
    {
        public WelreraObject()
        {
        }
    }
}
