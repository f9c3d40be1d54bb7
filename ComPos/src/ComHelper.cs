/*
 * Drives one serial port shared by the whole process: a static SerialPort and a static ComConfig
 * that callers replace before opening. OpenCom applies the config and opens the port. GetComData,
 * SendByteOrder and SendOrder reopen it from the same config when it is closed, then poll
 * ReadExisting until text arrives or their tries run out. CloseCom releases the port. The
 * remaining static methods convert between text and hexadecimal strings using UTF-8.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Threading;

namespace ComPos
{
    /// <summary>
    /// 串口帮助类
    /// </summary>
    public class ComHelper
    {
        /// <summary>
        /// 声明串口
        /// </summary>
        public static SerialPort ComDevice = new SerialPort();

        /// <summary>
        /// Read each time the port is opened, so a new config takes effect only on the next
        /// OpenCom, or on the next read or write that finds the port closed.
        /// </summary>
        public static ComConfig config = new ComConfig();

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns>返回打开串口是否成功</returns>
        public static Boolean OpenCom()
        {
            try
            {
                // Closed first because SerialPort refuses a new PortName while it is open; this
                // also makes OpenCom a reopen that picks up a changed config.
                if (ComDevice.IsOpen)
                {
                    ComDevice.Close();
                }

                //秤的配置
                ComDevice.BaudRate = config.BaudRate;
                ComDevice.DataBits = config.DataBits;
                // The int maps onto System.IO.Ports.Parity, so the default 0 is Parity.None, 1 is
                // Odd and 2 is Even.
                ComDevice.Parity = (Parity)config.Parity;
                ComDevice.PortName = config.PortName;

                ComDevice.Open();
                // Success returns true and any failure is rethrown, so callers never see false.
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 关闭端口
        /// </summary>
        public static void CloseCom()
        {
            if (ComDevice.IsOpen)
            {
                ComDevice.Close();
            }
        }

        /// <summary>
        /// 串口读取数据
        /// </summary>
        /// <returns></returns>
        public static String GetComData()
        {
            // Opening here uses the same settings as OpenCom, so a read works even when OpenCom
            // was never called.
            if (!ComDevice.IsOpen)
            {
                //秤的配置
                ComDevice.BaudRate = config.BaudRate;
                ComDevice.DataBits = config.DataBits;
                ComDevice.Parity = (Parity)config.Parity;
                ComDevice.PortName = config.PortName;

                ComDevice.Open();
            }

            string content = string.Empty;

            // Up to five reads with 50 ms pauses between empty ones, about 200 ms of waiting in
            // all before an empty string is returned.
            int tryCount = 5;

            while (tryCount > 0)
            {
                try
                {
                    content = ComDevice.ReadExisting();
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Clears whatever is still queued, so the next call only sees data that
                        // arrives after this one.
                        ComDevice.DiscardInBuffer();
                        return content;
                    }
                    tryCount--;

                    if (tryCount > 0)
                    {
                        Thread.Sleep(50);//毫秒
                    }
                }
                catch (Exception ex)
                {
                    // A failed read also uses up a try; the last exception is rethrown.
                    tryCount--;
                    if (tryCount == 0)
                    {
                        throw ex;
                    }
                }
            }

            return content;
        }

        public static string SendByteOrder(byte[] data, bool ischeck = false)
        {
            if (!ComDevice.IsOpen)
            {
                //秤的配置
                ComDevice.BaudRate = config.BaudRate;
                ComDevice.DataBits = config.DataBits;
                ComDevice.Parity = (Parity)config.Parity;
                ComDevice.PortName = config.PortName;

                ComDevice.Open();
            }



            // Sends the raw bytes, then polls for a reply: 60 reads 500 ms apart (up to 29.5 s),
            // or 5 reads (up to 2 s) when ischeck is set. The first non-empty text is returned,
            // and unlike GetComData the input buffer is not discarded.
            ComDevice.Write(data, 0, data.Length);
            string content = string.Empty;
            int outTimes = 60;
            if (ischeck)
            {
                outTimes = 5;
            }
            while (outTimes > 0)
            {
                content = ComDevice.ReadExisting();
                if (!string.IsNullOrEmpty(content))
                {
                    return content;
                }
                outTimes--;
                if (outTimes > 0)
                {
                    Thread.Sleep(500);
                }

            }
            return content;
        }

        public static string SendOrder(string data, bool ischeck = false)
        {
            if (!ComDevice.IsOpen)
            {
                //秤的配置
                ComDevice.BaudRate = config.BaudRate;
                ComDevice.DataBits = config.DataBits;
                ComDevice.Parity = (Parity)config.Parity;
                ComDevice.PortName = config.PortName;

                ComDevice.Open();
            }

            // Writes the string using the port's Encoding, then waits on the same 60- or 5-try
            // schedule as SendByteOrder.
            ComDevice.Write(data);
            string content = string.Empty;

            int outTimes = 60;
            if (ischeck)
            {
                outTimes = 5;
            }

            while (outTimes > 0)
            {
                content = ComDevice.ReadExisting();
                string r = StringToHexString(content);
                if (!string.IsNullOrEmpty(content))
                {
                    // Setting -1 ends the loop without the sleep below, so a reply is returned as
                    // soon as it is read.
                    outTimes = -1;
                }
                else
                {
                    outTimes--;
                }

                if (outTimes > 0)
                {
                    Thread.Sleep(500);
                }
            }

            return content;
        }

        /// <summary>
        /// 字符串转为16进制
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static String StringToHexString(string s)
        {
            // Each UTF-8 byte becomes lowercase hex with no zero padding, joined by spaces; e.g.
            // "A\n" gives "41 a".
            Encoding encoding = Encoding.UTF8;
            byte[] bytes = encoding.GetBytes(s);
            byte[] dataTemp = new byte[bytes.Length];
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                dataTemp[i] = Convert.ToByte(bytes[i]);
                sb.Append(Convert.ToString(bytes[i], 16) + " ");
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// 十六进制字符串转为字符串
        /// </summary>
        /// <param name="hs"></param>
        /// <returns></returns>
        public static String HexStringToString(string hs)
        {
            Encoding encoding = Encoding.UTF8;
            string s = "";
            // Reads pairs of hex digits with no separators; e.g. "4142" becomes bytes 0x41 0x42
            // and the text "AB". A trailing odd digit is dropped by the integer division.
            byte[] bytes = new byte[hs.Length / 2];
            for (int i = 0; i < hs.Length / 2; i++)
            {
                s = hs.Substring(i * 2, 2);
                bytes[i] = Convert.ToByte(s, 16);
            }
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// 将十六进制字符串按每 2 个字符转换为一个字节
        /// </summary>
        /// <param name="hexString">字符串</param>
        /// <returns>转换后的字节数组</returns>
        private static byte[] strToToHexByte(string hexString)
        {
            // Spaces are removed first, so "01 0A" and "010A" both give the bytes 0x01 0x0A.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
    }
}
