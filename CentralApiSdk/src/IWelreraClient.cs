using System;

namespace CentralApiSdk
{
    /// <summary>
    /// Welrera Request接口
    /// </summary>
    public interface IWelreraClient
    {
        /// <summary>
        /// # 调用API(返回原始类型数据并包含错误信息)
        /// </summary>
        /// <typeparam name="T">接口对应的响应类型</typeparam>
        /// <param name="request">IOpenRequest的实现类</param>
        /// <returns></returns>
        WelreraResult<T> Execute<T>(IWelreraRequest<T> request) where T : WelreraResponse;

        /// <summary>
        /// # 调用API(返回原始类型数据并包含错误信息)
        /// </summary>
        /// <typeparam name="T">接口对应的响应类型</typeparam>
        /// <param name="request">IOpenRequest的实现类</param>
        /// <param name="session">会话令牌，可能是appsession,usersession等，视接口权限而定</param>
        /// <returns>
        /// XXXResponse类型，这个类型返回的结果中又包含了一个Code属性，用来标识系统错误,接口异常,客户端异常</returns>
        /// <list type="bullet">
        /// <item><description><para><strong>正常情况下</strong>code始终= 0x0,data表示返回结果</para></description></item>
        /// <item><description><para><strong>系统级错误:</strong>code=WelreraException.ErrorCode，表示BeefunException的系统级错误码，开发可根据code对应BeefunErrors来定位问题。data==null,brief为错误描述字符串</para></description></item>
        /// <item><description><para><strong>接口级错误:</strong>code=0x800~0xFF00，开发可参考对应接口返回的错误码，定位问题。data!=null,brief为错误描述字符串。</para></description></item>
        /// <item><description><para><strong>客户端错误:</strong>code=SystemError.RequestLimitedByLocal，调用太频繁被客户端限制，可稍后重试。data==null，brief为：too many requests.</para></description></item>
        /// </list>
        WelreraResult<T> Execute<T>(IWelreraRequest<T> request, string session) where T : WelreraResponse;

        /// <summary>
        /// # 调用API(返回原始类型数据并包含错误信息)
        /// </summary>
        /// <typeparam name="T">接口对应的响应类型</typeparam>
        /// <param name="request">IOpenRequest的实现类</param>
        /// <param name="session">会话令牌，可能是appsession,usersession等，视接口权限而定</param>
        /// <param name="timestamp">手动指定时间戳,指定null为使用服务器当前时间</param>
        /// <returns>XXXResponse类型，这个类型返回的结果中又包含了一个code属性，用来标识系统错误,接口异常,客户端异常
        ///1-正常情况下code始终为0,data里表示返回结果
        ///2-系统级错误:code=SystemError，表示open-api的系统级错误码，开发可根据code对应OpenSystemErrors来定位问题
        ///       data==null,brief为错误描述字符串
        ///3-接口级错误:code范围在0x800到0xFF00，开发可参考对应接口返回的错误码，定位问题
        ///       data!=null,brief为错误描述字符串
        ///4-客户端错误:code=OpenSystemError.RequestLimitedByLocal，调用太频繁被客户端限制，可稍后重试
        ///       data==null，brief为：too many requests.</returns>
        WelreraResult<T> ExecuteResult<T>(IWelreraRequest<T> request, string session, DateTime timestamp) where T : WelreraResponse;
    }
}
