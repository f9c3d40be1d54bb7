// Stand-in for the outside updater (Upgrade\Welrera.Retail.Upgrade.Client.exe), which the upgrade prompt and the
// settings plug-in start before the client exits: it downloads and replaces nothing, it waits two seconds for the client to end
// and starts Welrera.Retail.Client.exe again from the folder above its own, with that folder as working directory.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Welrera.Retail.Upgrade.Client
{
    public static class Program
    {
        public static void Main()
        {
            string clientDir = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'));
            // 客户端启动升级程序后才退出；它还在运行时再启动会被单实例检查拦下
            Thread.Sleep(2000);
            Process.Start(new ProcessStartInfo(Path.Combine(clientDir, "Welrera.Retail.Client.exe")) { WorkingDirectory = clientDir, UseShellExecute = false });
        }
    }
}
