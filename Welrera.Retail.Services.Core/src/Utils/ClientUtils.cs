/*
 * Creates API clients from AuthParameters and tracks whether the server can be reached, in static
 * state shared across threads. m_CurrentStatus holds the last result and LastCheckDate records
 * when a check last updated it. ServerConnected checks again at most every 10 seconds,
 * BackgroundServerConnected only reads the cached flag, and NetConnected and
 * ImmediatelyServerConnected check at once and overwrite the flag. An instance started with
 * StartMonitorNet refreshes the flag every 3 seconds on a background thread and reports each
 * result to its callback.
 */
using CentralApiSdk;
using Welrera.Retail.Common;
using System;
using System.Linq;
using Welrera.Retail.Common.Utils;
using System.Threading;

namespace Welrera.Retail.Services.Core.Utils
{
    public class ClientUtils
    {
        static DateTime? LastCheckDate = null;
        static bool m_CurrentStatus = false;

        public static IWelreraClient CreateClient()
        {
            string appId = AuthParameters.AppKey;
            string secret = AuthParameters.AppSecret;
            string signKey = AuthParameters.SignKey;
            return new DefaultWelreraClient(AuthParameters.WebAddress, appId, secret, signKey);
        }

        public static IWelreraClient CreateClient(string appKey, string appSecret, string signKey, string address)
        {
            return new DefaultWelreraClient(address, appKey, appSecret, signKey);
        }

        public static int targetConfirm = 0;

        /// <summary>
        /// 后败服务是否连接
        /// </summary>
        /// <returns></returns>
        public static bool BackgroundServerConnected()
        {
            return m_CurrentStatus;
        }

        /// <summary>
        /// 服务器是否连接
        /// </summary>
        /// <returns></returns>
        public static bool ServerConnected()
        {
            // If the last check ran at 10:00:00, a call at 10:00:08 returns the cached flag, while
            // a call at 10:00:11 runs a new check.
            if (!LastCheckDate.HasValue || LastCheckDate.Value.AddSeconds(10) < DateTime.Now)
            {
                m_CurrentStatus = NetworkUtils.Connected(AuthParameters.WebAddress);
                LastCheckDate = DateTime.Now;
                return m_CurrentStatus;
            }
            else
            {
                return m_CurrentStatus;
            }
        }

        public static bool NetConnected()
        {
            bool connect = NetworkUtils.Connected(AuthParameters.WebAddress);
            try
            {
                LastCheckDate = DateTime.Now;
                m_CurrentStatus = connect;
                // The cached flag keeps the result of the HTTP check. The ping fallback changes
                // only what this call returns.
                if (!connect)
                    connect = NetworkUtils.PingConnected();
            }
            catch (Exception)
            {
                connect= false;
            }
            return connect;
        }

        public static bool ImmediatelyServerConnected(string address = "", int seconds = 5)
        { 
            if (string.IsNullOrEmpty(address))
            {
                address = AuthParameters.WebAddress;
            }
            if (string.IsNullOrEmpty(address))
            {
                address = "www.baidu.com";
            }
            // This method doesn't update LastCheckDate, so a ServerConnected call within 10
            // seconds can still run its own check.
            m_CurrentStatus = NetworkUtils.Connected(address, seconds);
            return m_CurrentStatus;
        }

        public System.Action<bool> callAction = null;
        static int pingFailedCount = 0;
        public ClientUtils(System.Action<bool> action)
        {
            callAction = action;
        }

        /// <summary>
        /// 主程序启动时调用，只启动一次，持续监控网络状态
        /// </summary>
        public void StartMonitorNet()
        {
            Thread thread = new Thread(new ThreadStart(CheckNet));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 监控用线程
        /// </summary>
        private void CheckNet()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(3000);
                bool connect = false;
                // After more than 10 ping failures in a row, every later pass uses only the HTTP
                // check. This branch never resets the static pingFailedCount, so the HTTP check
                // stays in use for the rest of the process. A localhost address always takes this
                // branch.
                if (AuthParameters.WebAddress.Contains("localhost") || pingFailedCount > 10)
                {
                    connect = NetworkUtils.Connected(AuthParameters.WebAddress);
                }
                else
                {
                    connect = NetworkUtils.PingConnected();
                    if (!connect)
                    {
                        connect = NetworkUtils.Connected(AuthParameters.WebAddress);
                        // When the ping fails, a successful HTTP check still counts as connected,
                        // but the failure counter goes up either way.
                        pingFailedCount++;
                    }
                    else
                    {
                        pingFailedCount = 0;
                    }
                    if (pingFailedCount > 10)
                    {
                        Welrera.Retail.Common.Loger.WriteErrorLog("通过ping访问连续失败超过10次，下次将使用http地址请求");
                    }
                }


                LastCheckDate = DateTime.Now;
                m_CurrentStatus = connect;

                if (callAction != null)
                {
                    // The callback runs on the monitor thread after every check, every 3 seconds,
                    // whether or not the state changed.
                    callAction.Invoke(connect);
                }
            }
        }
    }
}
