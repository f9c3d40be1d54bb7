/*
 * Generates numeric string keys that combine a 16-bit machine number (Hi) with a clock count (lo)
 * measured from MinDateTime by Stopwatch. The first NewCuid runs Init under LoLock. Init checks
 * the clock, builds SiteId, refuses to start if a persisted lo from an earlier run is later than
 * now, and derives Hi. Values issued within one clock unit are kept distinct by a growing
 * increment. LastLo is written to a data file on process exit, domain unload or unhandled
 * exception, and the next run reads it back to check the clock. Configure Hi, HiMode, the Hi
 * getter and ForSqlServer before the first NewCuid.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Management;

namespace Welrera.Retail.Common.Utils
{
    /// <summary>
    /// CUID生成器
    /// </summary>
    public static class Cuid
    {
        /// <summary>
        /// This is the epoch for lo values. A system clock earlier than it makes TickBase negative,
        /// and CheckError then throws.
        /// </summary>
        private static DateTime MinDateTime = new DateTime(2008, 7, 11, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Converts Stopwatch timestamp units to DateTime ticks (10,000,000 per second). With a
        /// 3,000,000 Hz Stopwatch, for example, one unit is about 3.33 ticks.
        /// </summary>
        private static double TickFrequency = 10000000.0 / Stopwatch.Frequency;
        private static string info;

        #region 定义变量
        // 上次生成时间.
        private static readonly object LoLock = new object();
        /// <summary>
        /// Set only after Init completes, so a throwing Init is tried again on the next NewCuid,
        /// and LogEnd persists nothing for a process that never generated a value.
        /// </summary>
        private static bool inited = false;
        private static long TimestampBase;
        private static long TickBase;
        /// <summary>
        /// Holds the clock value from the latest call that found the clock advanced. Values issued
        /// inside a burst are LastLo + LoInc and are not stored here.
        /// </summary>
        private static ulong LastLo = 0;
        /// <summary>
        /// Offset added to LastLo for the next value while the clock has not reached LastLo +
        /// LoInc; it is reset to 1 once the clock passes.
        /// </summary>
        private static ulong LoInc = 0x0000000000000001;
        private static bool forMySql = true;
        /// <summary>
        /// Zero means not yet derived. InitHi then runs lazily from the Hi getter or from Init.
        /// </summary>
        private static ulong _hi = 0;
        private static string _siteId = null;
        private static string _appPath = null;
        private static ICuidHiGetter _cuidHiGetter = null;
        private static CuidHiMode _hiMode = CuidHiMode.Carpa;
        private readonly static string _configDataPath = string.Empty;
        #endregion

        #region 访问属性
        /// <summary>
        /// 指定 CUID 高位.
        /// </summary>
        /// <remarks>
        /// <p>用于多数据库并行部署时指定机器编号。各机器上此值应不同。</p>
        /// </remarks>
        public static ulong Hi
        {
            get { if (_hi == 0) InitHi(); return _hi; }
            // NewCuid reads _hi directly, and the first NewCuid runs InitHi only when no value was
            // set here beforehand.
            set { _hi = value; info = string.Format("HI重新赋值：当前时间={0} LastLo={1} 产品自定义Hi 新Hi={2}", LoToLocalDateTime(LastLo), LastLo, _hi); }
        }

        public static string SiteId
        {
            get
            {
                if (string.IsNullOrEmpty(_siteId))
                    InitSiteId();
                return _siteId;
            }
        }

        /// <summary>
        /// 为 SQL Server 2005 格式产生 CUID.
        /// </summary>
        /// <remarks>
        /// <p>SQL Server 和 MySQL 生成的 CUID 在机器编号上存放方式不同。如果要将 CUID
        /// 在 SQL Server 与 MySQL 数据库之间转换，必须调用相应引擎的设置。</p>
        /// </remarks>
        public static bool ForSqlServer
        {
            get { return !forMySql; }
            // Set this before generating, because NewCuid reads the layout choice outside the
            // lock. The two layouts give different numbers for the same Hi and time.
            set { forMySql = !value; }
        }
        public static string Info { get { return info; } }
        /// <summary>
        /// CUID数据目录
        /// </summary>
        public static string DataPath
        {
            get
            {
                // _configDataPath is a readonly empty string, so this resolves to a data folder
                // under the application base directory. SaveDataFile and GetVolumeSerialNumber
                // create that folder when they write.
                string temp = _configDataPath;
                if (string.IsNullOrEmpty(temp))
                    temp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
                else if (!Directory.Exists(temp))
                    Directory.CreateDirectory(temp);
                return temp;
            }
        }

        /// <summary>
        /// 产品Hi计算方式.  
        /// CuidHiMode.Carpa:使用平台Hi生成器;  
        /// CuidHiMode.Custom:使用产品自定义Hi生成器;
        /// 默认值CuidHiMode.Carpa.
        /// </summary>
        public static CuidHiMode HiMode
        {
            get { return _hiMode; }
            set { _hiMode = value; }
        }
        #endregion

        #region 常规构造和初始化方法
        /// <summary>
        /// Pairs the current UTC time with a Stopwatch timestamp once per process. GetLo adds
        /// elapsed Stopwatch time to this pair, so changing the system clock later in the process
        /// does not move lo.
        /// </summary>
        static Cuid()
        {
            AppDomain.CurrentDomain.DomainUnload += DoDomainUnload;
            AppDomain.CurrentDomain.UnhandledException += DoDomainUnhandledException;
            AppDomain.CurrentDomain.ProcessExit += DoProcessExit;
            TickBase = DateTime.UtcNow.Ticks - MinDateTime.Ticks;
            TimestampBase = Stopwatch.GetTimestamp();
        }

        private static void DoProcessExit(object sender, EventArgs e)
        {
            SaveLastLo("Cuid.DoProcessExit");
        }

        private static void DoDomainUnhandledException(object sender, EventArgs e)
        {
            SaveLastLo("Cuid.DoDomainUnhandledException");
        }

        private static void DoDomainUnload(object sender, EventArgs e)
        {
            SaveLastLo("Cuid.DoDomainUnload");
        }

        private static void SaveLastLo(string typeName)
        {
            LogEnd();
        }

        /// <summary>
        /// 记录退出日志.
        /// </summary>
        internal static void LogEnd()
        {
            // Exceptions from the write are swallowed because this runs inside exit and
            // unhandled-exception handlers.
            try
            {
                if (!inited)
                    return;
                SaveLastLo();
            }
            catch
            {
            }
        }

        private static void SaveLastLo()
        {
            if (!inited) return;
            SaveDataFile("Cuid.LastLo", LastLo.ToString());
        }

        /// <summary>
        /// SiteId is built before CheckLastNo because the data file name depends on it. CheckLastNo
        /// also sets LastLo, which InitHi reports. A Hi already assigned through the setter is
        /// kept.
        /// </summary>
        private static void Init()
        {
            CheckError();
            InitSiteId();
            CheckLastNo();
            if (_hi == 0) InitHi();
        }

        private static void CheckError()
        {
            // 高精度才能保险.
            if (!Stopwatch.IsHighResolution)
            {
                throw new InvalidOperationException("服务器不支持 QueryPerformanceFrequency");
            }
            // A negative TickBase means the system clock was earlier than MinDateTime when the
            // class loaded.
            if (TickBase < 0)
            {
                throw new InvalidOperationException("服务器系统日期应不小于 " + MinDateTime.ToString());
            }
        }

        private static void InitSiteId()
        {
            uint checkSum = (uint)GetVolumeSerialNumber();
            _siteId = string.Format("{0}_{1}_{2}_{3}"
                , Dns.GetHostName(), GetAppPath()
                , GetAddressString(), checkSum);
        }

        private static void CheckLastNo()
        {
            // LastLo starts at the current clock value. A stored value greater than it means the
            // clock is now earlier than at the previous run's exit, so generation is refused; a
            // missing, empty or unparsable file is accepted.
            LastLo = GetLo();
            string value = ReadDataFile("Cuid.LastLo");
            if (string.IsNullOrEmpty(value)) return;

            ulong lastNo;
            if (ulong.TryParse(value, out lastNo) && LastLo < lastNo)
            {
                throw new InvalidOperationException(string.Format("服务器系统日期设置错误，上次Cuid产生时间 {0}，现在时间 {1}", LoToLocalDateTime(lastNo), LoToLocalDateTime(LastLo)));
            }
        }

        private static void InitHi()
        {
            if (HiMode == CuidHiMode.Carpa)
            {
                // Hi becomes bits 16 to 30 of the SiteId hash, in the range 0 to 32767, and the
                // 0xffff mask leaves it unchanged. Different sites can still hash to the same Hi.
                uint code = GetHash(SiteId);
                _hi = code & 0xffff;
                info = string.Format("CUID初始化Hi：HiMode={5} 当前时间={0} LastLo={1} SiteId={2} hc={3} hi={4}", LoToLocalDateTime(LastLo), LastLo, _siteId, code, _hi, "CuidHiMode.Carpa");
            }
            else
            {
                // Custom mode needs RegisterHiGetter to have been called before Hi is first
                // derived.
                if (null == _cuidHiGetter)
                    throw new InvalidOperationException(@"<p>Carpa3开发提示：Cuid.Hi必须手动配置开关;</p>
                        <p>当Cuid.Hi由平台生成时，在多产品并库的情况下Cuid可能有重复。在平台生成Hi的基础上，另外增加产品自定义Hi的功能；</p>
                        <p>1、产品生成Hi:当Cuid.HiMode == CuidHiMode.Custom时（默认），产品在Global中注册接口：Cuid.RegisterHiGetter(ICuidHiGetter);并实现接口ICuidHiGetter，最终由产品返回Hi给平台；适合多部署的产品;</p>
                        <p>2、平台生成Hi:只需要在Global的Application_Start中设置Cuid.HiMode = CuidHiMode.Carpa； 适合单部署的产品;</p>
                        <p>两种方式产品二选一，初期建议选择方式2</p>");

                _hi = _cuidHiGetter.GetHi(SiteId);
                // The getter's value must lie between 1 and 65535 to fit the 16 bits NewCuid
                // reserves; otherwise this throws.
                if (_hi > 0xffff)
                {
                    throw new InvalidOperationException(string.Format("提示:Cuid.Hi初始化异常，ICuidHiGetter.GetHi返回的hi={0}超出最大值65535", _hi));
                }
                if (_hi < 1)
                {
                    throw new InvalidOperationException(string.Format("提示:Cuid.Hi初始化异常，ICuidHiGetter.GetHi返回的hi={0}低于最小值1", _hi));
                }
                info = string.Format("CUID初始化Hi：HiMode={4} 当前时间={0} LastLo={1} SiteId={2} hi={3}", LoToLocalDateTime(LastLo), LastLo, _siteId, _hi, "CuidHiMode.Custom");
            }
        }

        /// <summary>
        /// Takes the CRCTool CRC32 result for the UTF-8 bytes, shifts the signed value right by 16
        /// and keeps 15 bits. For example, a result of 0x9ABC1234 gives 0x1ABC.
        /// </summary>
        private static uint GetHash(string str)
        {
            byte[] buf = new UTF8Encoding().GetBytes(str);

            CRCTool ct = new CRCTool();
            ct.Init(CRCTool.CRCCode.CRC32);
            int check = (int)ct.crctablefast(buf);
            uint code = (uint)((check >> 16) & 0x00007fff);
            return code;
        }

        /// <summary>
        /// The getter is consulted only when HiMode is Custom and Hi is still zero, so register it
        /// before the first NewCuid or Hi read.
        /// </summary>
        public static void RegisterHiGetter(ICuidHiGetter cuidHiGetter)
        {
            if (cuidHiGetter == null)
                throw new ArgumentNullException("ICuidHiGetter");
            else
                _cuidHiGetter = cuidHiGetter;
        }

        #endregion

        #region 生成 CUID
        /// <summary>
        /// 生成新的CUID. CUID为19位键值字符串。
        /// </summary>
        /// <remarks>
        /// <p>返回的字符串”999xyzzzzzzzzzzzzzzz”，最小表示1971-09-11 00:00:00,最大表示2116-02-13 12:28:47.6800000,该程序79年可用.</p>
        /// </remarks>
        /// <returns>新产生的CUID主键值</returns>
        public static string NewCuid()
        {
            ulong lo;
            lock (LoLock)
            {
                // 应该在CUID产生前检查，为了检查尽量准确，所以后延.
                if (!inited)
                {
                    Init();
                    inited = true;
                }

                lo = GetLo();
                // If the clock has not passed LastLo + LoInc, the value issued is LastLo + LoInc
                // and the increment grows. With LastLo 1000 and LoInc 1, a clock of 1000 gives
                // 1001 (LoInc 2), then 1000 again gives 1002 (LoInc 3). A clock of 1003 is not
                // below 1003, so it becomes LastLo with LoInc 1. Issued values rise strictly
                // within the process.
                if (lo == LastLo || lo < LastLo + LoInc)
                {
                    lo = LastLo + LoInc;
                    ++LoInc;
                }
                else
                {
                    LastLo = lo;
                    LoInc = 1;
                }
            }

            if (forMySql)
            {
                // MySQL layout puts Hi in the top 16 bits above a 48-bit lo. For example, Hi 0x5
                // and lo 0x0001_2345_6789 give 0x0005_0001_2345_6789.
                ulong high = _hi << 48;
                ulong cuid = high + lo;
                return cuid.ToString();
            }
            else
            {
                // SQL Server layout keeps lo's low 32 bits, puts Hi in bits 32 to 47 and moves lo
                // bits 32 to 47 to the top 16 bits. The same inputs give 0x0001_0005_2345_6789.
                ulong high = _hi << 32;
                ulong mid = (lo & 0x0000ffff00000000) << 16;
                lo &= 0x00000000ffffffff;
                ulong cuid = mid + high + lo;
                return cuid.ToString();
            }
        }

        private static ulong GetLo()
        {
            // Elapsed Stopwatch units are converted to ticks, added to TickBase and divided by
            // 100, so one lo unit is 10 microseconds since MinDateTime. For example, 1.5 s elapsed
            // adds 15,000,000 ticks, which is 150,000 lo.
            double value = Stopwatch.GetTimestamp() - TimestampBase;
            value *= TickFrequency;
            return (ulong)((TickBase + (long)value) / 100);
        }

        private static DateTime LoToDateTime(ulong lo)
        {
            // Inverse of GetLo; multiplying by 100 restores ticks.
            return MinDateTime.AddTicks((long)(lo * 100));
        }

        private static DateTime LoToLocalDateTime(ulong lo)
        {
            return LoToDateTime(lo).ToLocalTime();
        }

        /// <summary>
        /// 获取网站路径。取程序目录。
        /// </summary>
        /// <returns>网站路径</returns>
        private static string GetAppPath()
        {
            if (!string.IsNullOrEmpty(_appPath))
                return _appPath;

            // Turns an AppBasePath such as C:\Shop\App\ into C.Shop.App: outer separators are
            // trimmed, colons removed and separators replaced by dots.
            _appPath = SystemInfo.AppBasePath
                .Trim(Path.DirectorySeparatorChar)
                .Replace(":", "")
                .Replace(Path.DirectorySeparatorChar, '.');
            return _appPath.ToLower();
        }
        #endregion

        #region 获取硬盘序列号
        /// <summary>
        /// 获取硬盘或主板序列号
        /// </summary>
        /// <returns>返回硬盘或主板序列号</returns>
        public static int GetVolumeSerialNumber()
        {
            // Sources are tried in order: a serial saved in a file named by the app-path hash, the
            // C: volume serial, the hash code of the first WIN32_BaseBoard SerialNumber, and
            // finally a random value from 1 to 65534. Only the random value is written to the
            // file, so later runs reuse it.
            string dataFile = Path.Combine(DataPath, string.Format("Cuid.SiteID_{0}.dat", GetHash(GetAppPath())));
            int serialNum;
            if (File.Exists(dataFile))
            {
                string temp = File.ReadAllText(dataFile);
                if (int.TryParse(temp, out serialNum))
                {
                    return serialNum;
                }
            }

            StringBuilder volumeName = new StringBuilder(50), systemName = new StringBuilder(50);
            int maxLen, flag;
            if (GetVolumeInformation("C:\\", volumeName, 50, out serialNum, out maxLen, out flag, systemName, 50))
            {
                return serialNum;
            }
            ManagementClass mc = new ManagementClass("WIN32_BaseBoard");
            foreach (ManagementObject mo in mc.GetInstances())
            {
                return mo["SerialNumber"].GetHashCode();
            }
            if (!Directory.Exists(DataPath))
                Directory.CreateDirectory(DataPath);
            Random r = new Random();
            serialNum = r.Next(1, 65535);
            File.WriteAllText(dataFile, serialNum.ToString());
            return serialNum;
        }

        /// <summary>
        /// 获取硬盘卷标号
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetVolumeInformation(
        string drive,
        StringBuilder volumeName,
        int volumeNameBufLen,
        out int volSerialNumber,
        out int maxFileNameLen,
        out int fileSystemFlags,
        StringBuilder fileSystemName,
        int fileSystemNameBufLen);

        internal static string GetAddressString()
        {
            // 获取本机IP地址。
            String hostName = Dns.GetHostName();   //获取本机名

            IPHostEntry localhost = Dns.GetHostEntry(hostName);
            // 排序。
            IPAddress[] addresses = localhost.AddressList;
            Array.Sort(addresses, delegate(IPAddress adr1, IPAddress adr2)
            {
                return adr1.ToString().CompareTo(adr2.ToString());
            });

            StringBuilder retValue = new StringBuilder();
            foreach (IPAddress localaddr in addresses)
            {
                if (localaddr.AddressFamily != AddressFamily.InterNetwork)
                    continue;
                if (retValue.Length > 0)
                    retValue.Append("_");
                retValue.Append(localaddr.ToString());
            }
            return retValue.ToString();
        }
        #endregion

        #region 数据文件存取
        public static void SaveDataFile(string prefix, string content)
        {
            string filename = GetDataFileName(prefix);
            string path = Path.GetDirectoryName(filename);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // Replaces the whole file content on each save.
            File.WriteAllText(filename, content);
        }

        public static string ReadDataFile(string prefix)
        {
            string filename = GetDataFileName(prefix);
            // A missing file reads as empty, which CheckLastNo treats as no previous run.
            if (!File.Exists(filename)) return "";
            return File.ReadAllText(filename);
        }

        private static string GetDataFileName(string prefix)
        {
            // Removes characters not allowed in file names, so the prefix Cuid.LastLo maps to
            // Cuid.LastLo_<SiteId>.dat.
            prefix = System.Text.RegularExpressions.Regex.Replace(prefix, @"[\\/:*?<>""|]", "");
            // SiteId gets whatever remains of a 230-byte budget after DataPath and the prefix. If
            // it is longer, StringUtils.SubstringByByte cuts it and _h plus its hash is appended;
            // with a budget of 40 and hash 12345, 34 bytes are kept before _h12345.
            int pathLen = 230 - StringUtils.GetByteLength(DataPath) - StringUtils.GetByteLength(prefix);
            string siteId = SiteId;
            int len = StringUtils.GetByteLength(siteId);
            if (len > pathLen)
            {
                uint hc = GetHash(siteId);
                int hlen = StringUtils.GetByteLength(hc.ToString());
                int suffixLen = pathLen - hlen - 1;
                // Fewer than 2 bytes left for SiteId makes the name unusable, so this throws.
                if (suffixLen < 2)
                {
                    throw new InvalidOperationException("Cuid.DataPath + Prefix超出220字节长度,剩下的SiteId长度不足10个字节空间，请检查配置是否合理.");
                }
                string suffix = StringUtils.SubstringByByte(siteId, suffixLen);
                siteId = string.Format("{0}_h{1}", suffix, hc);
            }
            return Path.Combine(DataPath, string.Format("{0}_{1}.dat", prefix, siteId));
        }
        #endregion
    }
}
