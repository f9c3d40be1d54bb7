using System.Collections.Generic;

namespace CentralApiSdk
{
    /// <summary>
    /// Welrera request接口
    /// 要求所有接口的请求类必须实现这个接口
    /// </summary>
    public interface IWelreraRequest<T> where T : WelreraResponse
    {
        /// <summary>
        /// 返回本次请求的API名称
        /// </summary>
        /// <returns></returns>
        string GetApiName();

        /// <summary>
        /// 返回本次请求的AppKey
        /// </summary>
        /// <returns></returns>
        string GetTargetAppKey();

        /// <summary>
        /// Returns the request's business parameters as string pairs, so every value must already
        /// be turned into text before it is sent.
        /// </summary>
        IDictionary<string, string> GetParameters();

        /// <summary>
        /// Returns the values sent as request headers, kept apart from the business parameters.
        /// </summary>
        IDictionary<string, string> GetHeaderParameters();

        /// <summary>
        /// 获取本次请求对应的BatchAPI对应的session,默认返回""，
        /// 如果是在BatchAPI环境下的自调用接口应对它覆盖此方法以返回对应的session
        /// </summary>
        /// <returns></returns>
        string GetBatchApiSession();

        /// <summary>
        /// Pairs with GetBatchApiSession; the BatchAPI caller sets the session here before the
        /// request runs.
        /// </summary>
        void SetBatchApiSession(string session);

        /// <summary>
        /// 获取本次调用BatchAPI内部API执行的顺序，以避免并行执行时的顺序可能被打乱，在BatchAPI内部自我调用时使用
        /// </summary>
        /// <returns></returns>
        int GetBatchApiOrder();

        /// <summary>
        /// Pairs with GetBatchApiOrder so the BatchAPI caller can fix the execution order of each
        /// inner request.
        /// </summary>
        void SetBatchApiOrder(int order);

        /// <summary>
        /// 加入预校验接口,开启此接口，需要开启web配置文件中enableValidation=1
        /// </summary>
        void Validate();
    }
}
