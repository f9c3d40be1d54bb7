/*
 * On startup, waits two seconds, starts Welrera.Retail.Client.exe from this application's base
 * directory as a windowless child, waits one more second, then ends this process whether or not
 * the start succeeded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;

namespace Welrera.Retail.Restart.Client
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                Thread.Sleep(2000);
                var process = new Process();
                // UseShellExecute must be false for the stream redirection to be allowed, and the
                // path is built from the base directory rather than the working directory.
                var processStartInfo = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Welrera.Retail.Client.exe"))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    RedirectStandardInput = true,
                    CreateNoWindow = true
                };
                process.StartInfo = processStartInfo;
                process.Start();
                Thread.Sleep(1000);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after success or a caught exception, so this process ends on either path.
                Environment.Exit(Environment.ExitCode);
            }
        }
    }
}
