using System;

namespace ComPos
{
    /// <summary>
    /// serial configration
    /// </summary>
    public class ComConfig
    {
        /// <summary>
        /// Defaults are COM1 at 115200 baud, parity 0 (cast to System.IO.Ports.Parity, so None), 8
        /// data bits, 1 stop bit.
        /// </summary>
        public ComConfig()
        {
            PortName = "COM1";
            BaudRate = 115200;
            Parity = 0;
            DataBits = 8;
            StopBits = 1;
        }

        /// <summary>
        /// 端口名称
        /// </summary>
        public String PortName { get; set; }

        /// <summary>
        /// 端口的波特率
        /// </summary>
        public int BaudRate { get; set; }

        /// <summary>
        /// 端口的奇偶校验
        /// </summary>
        public int Parity { get; set; }

        /// <summary>
        /// 端口的数据位
        /// </summary>
        public int DataBits { get; set; }

        /// <summary>
        /// 端口的停止位
        /// </summary>
        public int StopBits { get; set; }

        /// <summary>
        /// Read by DJSteelYard.Init as a TOnShowWeight; any other type reaches the driver as null.
        /// </summary>
        public Object ReceiveDele { get; set; }
    }
}
