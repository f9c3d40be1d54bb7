namespace CentralApiSdk
{
    using System;


    /// <summary>
    /// ExecuteResult catches this from Validate and turns ErrorCode and ErrorMsg into an error
    /// result.
    /// </summary>
    public class WelreraException : Exception
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode{get;set;}
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
    }
}
