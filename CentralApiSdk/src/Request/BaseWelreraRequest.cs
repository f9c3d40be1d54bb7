/*
 * Holds the state shared by every API request type: a header dictionary, a batch session string
 * and a batch order number. Subclasses supply the API name, the parameters and the validation. The
 * header dictionary is created once per instance and handed out directly, so callers add headers
 * by changing the dictionary that GetHeaderParameters returns.
 */
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 请求基类：保存附加参数、请求头与BatchAPI信息，子类只需给出API名称、参数与校验
    /// </summary>
    public abstract class BaseWelreraRequest<T> : IWelreraRequest<T> where T : WelreraResponse
    {
        /// <summary>
        /// 附加参数，子类在GetParameters最后合并
        /// </summary>
        protected IDictionary<string, string> otherParams;

        /// <summary>
        /// 请求头，每次调用返回同一个实例
        /// </summary>
        private readonly IDictionary<string, string> headerParams = new WelreraDictionary();

        /// <summary>
        /// Starts as an empty string rather than null, so GetBatchApiSession returns empty until
        /// SetBatchApiSession is called.
        /// </summary>
        private string batchApiSession = string.Empty;

        private int batchApiOrder;

        public abstract string GetApiName();

        public abstract IDictionary<string, string> GetParameters();

        public abstract void Validate();

        public virtual string GetTargetAppKey()
        {
            // Returns null unless a subclass overrides it.
            return null;
        }

        public IDictionary<string, string> GetHeaderParameters()
        {
            return this.headerParams;
        }

        public string GetBatchApiSession()
        {
            return this.batchApiSession;
        }

        public void SetBatchApiSession(string session)
        {
            this.batchApiSession = session;
        }

        public int GetBatchApiOrder()
        {
            return this.batchApiOrder;
        }

        public void SetBatchApiOrder(int order)
        {
            this.batchApiOrder = order;
        }
    }
}
