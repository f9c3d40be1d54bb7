using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using ComPos;
using ComPos.SteelYards;
using Welrera.Retail.Entity;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// Weighing through ComPos's SteelYard against the scale stand-in (stubs/ScaleDevice, a socat pty).
    /// </summary>
    public class ScaleDeviceTests
    {
        [DllImport("__Internal")]
        private static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);

        [Fact]
        public void SteelYardReadsTheWeightTheScaleStreams()
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(TestDb).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "stubs/ScaleDevice/scale-device.sh")))
            {
                dir = dir.Parent;
            }
            string link = Path.Combine(Path.GetTempPath(), "ttyScaleTest" + Process.GetCurrentProcess().Id);
            var start = new ProcessStartInfo("bash", "\"" + Path.Combine(dir.FullName, "stubs/ScaleDevice/scale-device.sh") + "\" 1.234 \"" + link + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // Mono 6.8's SerialPort.Open sets DTR/RTS through MonoPosixHelper's set_signal, which takes only EINVAL from
            // TIOCMGET as "a pty, no lines to set"; kernels since 5.13 answer ENOTTY, so every pty fails to open. Its
            // set_signal is pointed at isatty, which answers 1 (done) for the pty, as Mono means to; the rest of
            // MonoPosixHelper stays where it was (the newest entry names the library).
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", "libc.so.6", "isatty");
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", null, "libMonoPosixHelper.so", null);
            using (Process device = Process.Start(start))
            {
                try
                {
                    Assert.Equal(link, device.StandardOutput.ReadLine());
                    for (int i = 0; i < 100 && !File.Exists(link); i++)
                    {
                        Thread.Sleep(50);
                    }
                    // the scale settings as the settings page saves them, turned into a ComConfig as
                    // SteelYardBusiness.CreateSteelYard does
                    var steelConfig = new SteelConfig { Brand = 100, ComName = link, BraudRate = 9600, DataByte = 8, StopByte = 1, CheckByte = 0 };
                    var comConfig = new ComConfig
                    {
                        BaudRate = steelConfig.BraudRate,
                        DataBits = steelConfig.DataByte,
                        Parity = steelConfig.CheckByte,
                        PortName = steelConfig.ComName,
                        StopBits = steelConfig.StopByte,
                        ReceiveDele = new TOnShowWeight((stable, keyvalue, weight, sunit, sflag) => { })
                    };
                    var steelYard = new SteelYard(comConfig, steelConfig.Brand);
                    Assert.Equal(1.234m, steelYard.GetSteelWeight());
                    // a scale already made is reopened (CreateSteelYard after the settings change): the port is closed and opened again
                    steelYard.ReOpen(comConfig, steelConfig.Brand);
                    Assert.Equal(1.234m, steelYard.GetSteelWeight());
                }
                finally
                {
                    ComHelper.CloseCom();
                    device.Kill();
                    device.WaitForExit();
                    File.Delete(link);
                }
            }
        }
    }
}
