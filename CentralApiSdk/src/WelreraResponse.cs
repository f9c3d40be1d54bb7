using System;

namespace CentralApiSdk
{
    /// <summary>
    /// 响应基础类
    /// </summary>
    [Serializable]
    public abstract class WelreraResponse
    {

    }
}
