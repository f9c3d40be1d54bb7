/*
 * Checks network reachability by ICMP ping or by an HTTP request, and reads a MAC address for the
 * local machine. The parameterless PingConnected retries two public hosts through the single-host
 * overload, which logs failures and returns false instead of throwing. Both Connected overloads
 * share one lock, so concurrent HTTP checks run one at a time. GetMac reads the address from WMI
 * and falls back to NetworkInterface only when the WMI path throws.
 */
using System;
using System.Text;
using System.Net;
using System.Management;
using System.Net.NetworkInformation;

namespace Welrera.Retail.Common.Utils
{
    public class NetworkUtils
    {
        /// <summary>
        /// Lock shared by both Connected overloads; the ping and MAC methods do not take it.
        /// </summary>
        private static readonly object obj = new object();
        public static bool PingConnected(string url)
        {
            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();

            // Use the default Ttl value which is 128,
            // but change the fragmentation behavior.
            options.DontFragment = true;

            // Create a buffer of data to be transmitted.
            string data = "network test";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 1000;
            // Wait 1 second for a reply.
            try
            {
                PingReply reply = pingSender.Send(url, timeout, buffer, options);
                // Any status other than Success, such as TimedOut, yields false. Exceptions, such
                // as an unresolvable host name, are logged and also yield false.
                if (reply.Status == IPStatus.Success) return true;
                return false;
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("ping检查网络,发生异常：" + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// 检查网络是否已经可以访问
        /// </summary>
        /// <param name="apiUrl"></param>
        /// <returns></returns>
        public static bool Connected(string apiUrl)
        {
            // While one check waits up to its timeout, other callers of either overload block
            // here.
            lock (obj)
            {
                HttpWebRequest request = null;
                WebResponse resp = null;
                bool valid = false;
                try
                {
                    request = WebRequest.Create(apiUrl) as HttpWebRequest;
                    request.Timeout = 3 * 1000;
                    resp = request.GetResponse();
                    // A check passes only if the response reports a positive length. A server that
                    // sends no Content-Length reports -1, so it counts as not connected even
                    // though it answered.
                    valid = resp.ContentLength > 0;
                    resp.Close();
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("检查网络,发生异常。访问地址:" + apiUrl, ex);
                    // Non-success HTTP statuses make GetResponse throw WebException, so they end
                    // here as false.
                    return false;
                }
                finally
                {
                    if (request != null)
                        request.Abort();
                }
                return valid;
            }
        }



        /// <summary>
        /// 检查网络是否已经可以访问
        /// </summary>
        /// <param name="apiUrl"></param>
        /// <returns></returns>
        public static bool Connected(string apiUrl, int seconds)
        {
            lock (obj)
            {
                HttpWebRequest request = null;
                WebResponse resp = null;
                bool valid = false;
                try
                {
                    request = WebRequest.Create(apiUrl) as HttpWebRequest;
                    // Same as the three-second overload, but the timeout comes from seconds; for
                    // example, 5 gives 5000 ms.
                    request.Timeout = seconds * 1000;
                    resp = request.GetResponse();
                    valid = resp.ContentLength > 0;
                    resp.Close();
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("检查网络,发生异常。访问地址:" + apiUrl, ex);
                    return false;
                }
                finally
                {
                    if (request != null)
                        request.Abort();
                }
                return valid;
            }
        }

        public static bool PingConnected()
        {
            try
            {
                bool isconnect = false;
                // Runs up to three rounds, each pinging the first host and then the second, so
                // there are at most six attempts with a one-second reply timeout each. The loop
                // stops at the first success.
                for (int i = 0; i < 3; i++)
                {
                    isconnect = PingConnected("www.baidu.com");
                    if (isconnect)
                    {
                        break;
                    }
                    isconnect = PingConnected("www.sogou.com");
                    if (isconnect)
                    {
                        break;
                    }
                }
                return isconnect;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 通过 ManagementClass 读取网卡Mac地址,并返回纯大写Mac
        /// </summary>
        /// <returns></returns>
        public static string GetMac()
        {
            try
            {
                string mac = string.Empty;
                ManagementClass cimobject1 = new ManagementClass("Win32_NetworkAdapterConfiguration");

                ManagementObjectCollection moc1 = cimobject1.GetInstances();


                foreach (ManagementObject mo in moc1)
                {
                    // The first adapter with IPEnabled true wins, in WMI's enumeration order. If
                    // none matches, mac stays empty and "" is returned; a null property makes the
                    // cast throw, which sends control to the fallback.
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        mac = mo["MacAddress"].ToString();
                        break;
                    }
                }
                moc1 = null;
                cimobject1 = null;
                // Strips colons and uppercases, so "00:1a:2b:3c:4d:5e" becomes "001A2B3C4D5E".
                mac = mac.Replace(":", "").ToUpper();
                return mac;
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("获取登录用户Mac地址异常：", ex);
                //catch里做为失败走另一趟    
                return GetMacByNetworkInterface();
            }
        }
        //通过 NetworkInterface 读取网卡Mac地址
        private static string GetMacByNetworkInterface()
        {
            //这个主要用到框架里的类 NetworkInterface, 如果识别不了,请添加: using System.Net.NetworkInformation; 
            try
            {
                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface nic in interfaces)
                {
                    if (nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    {
                        // The first interface that is up and is neither loopback nor tunnel wins.
                        // PhysicalAddress.ToString gives uppercase hex without separators, which
                        // matches GetMac's format.
                        return nic.GetPhysicalAddress().ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("通过NetworkInterface读取网卡Mac异常：", ex);
            }
            // Reached when no interface qualifies or when enumeration throws.
            return "";

        }
    }


}
