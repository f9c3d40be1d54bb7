/*
 * Runs the DJ scale through functions of the native PS1DLL library instead of the managed serial
 * port. Init creates the native comm object once, registers the weight callback taken from
 * ComConfig.ReceiveDele, and opens the port by name and baud rate. The hasComm flag stops a second
 * Init from repeating this until Destory closes the port and destroys the object. Weight and total
 * are read as strings from the library and converted to decimal.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace ComPos.SteelYards
{
    /// <summary>
    /// Callback signatures handed to the native library; the parameter lists must match what the
    /// library calls back with.
    /// </summary>
    public delegate void TOnShowWeight(int stable, int keyvalue, double weight, string sunit, string sflag);
    public delegate void Tlog(string value);   

    public class DJSteelYard : ISteelYard
    {
        /// <summary>
        /// Each declaration binds to the PS1DLL function with the given entry point, with strings
        /// and Booleans marshalled by the platform defaults.
        /// </summary>
        [DllImport("PS1DLL.dll", EntryPoint = "CreateComm")]
        public static extern void CreateComm();

        [DllImport("PS1DLL.dll", EntryPoint = "destoryComm")]
        public static extern void destoryComm();

        [DllImport("PS1DLL.dll", EntryPoint = "closeport")]
        public static extern void closeport();

        [DllImport("PS1DLL.dll", EntryPoint = "openport")]
        public static extern Boolean openport(string iCom, int iBaud);

        [DllImport("PS1DLL.dll", EntryPoint = "GetWeight")]
        public static extern string GetWeight();

        /// <summary>
        /// 获取全部数值
        /// </summary>
        /// <returns></returns>
        [DllImport("PS1DLL.dll", EntryPoint = "GetAllValue")]
        public static extern string GetAllValue();

        /// <summary>
        /// 皮重
        /// </summary>
        /// <returns>成功返回true 失败返回false</returns>
        [DllImport("PS1DLL.dll", EntryPoint = "Peelskin")]
        public static extern Boolean Peelskin();

        /// <summary>
        /// 零位键
        /// </summary>
        /// <returns>成功返回true 失败返回false</returns>
        [DllImport("PS1DLL.dll", EntryPoint = "ClearZero")]
        public static extern Boolean ClearZero();

        /// <summary>
        /// 同步发送单价到秤上去
        /// </summary>
        /// <param name="price">价格</param>
        /// <returns>成功返回true 失败返回false</returns>
        [DllImport("PS1DLL.dll", EntryPoint = "SendPrice")]
        public static extern Boolean SendPrice(double price);

        /// <summary>
        /// 获取按键和重量
        /// </summary>
        /// <returns></returns>
        [DllImport("PS1DLL.dll", EntryPoint = "GetKeyAndWeight")]
        public static extern string GetKeyAndWeight();

        /// <summary>
        /// 获取累计值
        /// </summary>
        /// <returns></returns>
        [DllImport("PS1DLL.dll", EntryPoint = "GetTotalValue")]
        public static extern string GetTotalValue();

        /// <summary>
        /// 设置日志回调
        /// </summary>
        /// <param name="value">日志回调</param>
        [DllImport("PS1DLL.dll", EntryPoint = "log")]
        public static extern void log(Tlog value);

        /// <summary>
        /// 下载PLU
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>成功返回true 失败返回false</returns>
        [DllImport("PS1DLL.dll", EntryPoint = "DownLoadPlu")]
        public static extern Boolean DownLoadPlu(string fileName);

        /// <summary>
        /// 上传PLU
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>成功返回true 失败返回false</returns>
        [DllImport("PS1DLL.dll", EntryPoint = "UpLoadPlu")]
        public static extern Boolean UpLoadPlu(string fileName);

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="value"></param>
        [DllImport("PS1DLL.dll", EntryPoint = "IniOnShowWeight")]
        public static extern void IniOnShowWeight(TOnShowWeight value);

        public object param { get; set; }

        /// <summary>
        /// Set right after CreateComm and cleared by Destory. Because it is set before openport, a
        /// failed open still stops a retry through Init until Destory runs.
        /// </summary>
        private bool hasComm = false;
        public ComConfig config { get; set; }

        public SteelTypeEnmu SteelType
        {
            get { return SteelTypeEnmu.DJ; }
        }

        public void Init()
        {
            if (!hasComm)
            {
                CreateComm();
                hasComm = true;
                // The as cast yields null when ReceiveDele is not a TOnShowWeight, and that null
                // is what gets registered.
                IniOnShowWeight(config.ReceiveDele as TOnShowWeight);
                // Only PortName and BaudRate are passed to the native open; the other ComConfig
                // fields are not.
                var r = openport(config.PortName, config.BaudRate);
                if (!r)
                {
                    throw new Exception("打开串口失败，请重新配置或者检查线路是否连通！");
                }
            }
        }

        public decimal GetSteelWeight()
        {
            Boolean returnFlag = false;
            string rawWeight = string.Empty;
            try
            {
                string result = GetWeight();
                string r = GetAllValue();
                string r1 = GetTotalValue();
                rawWeight = result;

                // returnFlag becomes true only after all three native reads return. If any of them
                // throws, the finally block throws its own exception, which replaces the one from
                // the catch.
                returnFlag = true;


                if (string.IsNullOrEmpty(result))
                {
                    throw new Exception("读取计价秤重量失败，请检查配置！");
                }

                // The KG unit is removed before conversion; e.g. "1.250KG" becomes 1.250.
                // Convert.ToDecimal uses the current culture's decimal separator.
                result = result.Replace("KG", "");

                return Convert.ToDecimal(result);
            }
            catch (Exception ex)
            {
                // The raw text is appended to the message, so a bad reading shows what the scale
                // sent.
                throw new Exception(ex.Message + rawWeight);
            }
            finally
            {
                if (!returnFlag)
                {
                    throw new Exception("计价秤获取异常");
                }
            }
        }

        public decimal GetSteelTotal()
        {
            // The library's total string is converted directly, so a non-numeric reply throws a
            // FormatException.
            return Convert.ToDecimal(GetTotalValue());
        }

        public bool SetPrice(decimal price)
        {
            return true;
        }

        public void Destory()
        {
            // The port is closed before the native object is destroyed, and the flag is reset so
            // the next Init creates the object again.
            closeport();
            hasComm = false;
            destoryComm();
        }
    }
}
