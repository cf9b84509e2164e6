/*
 * Logs unhandled exceptions from the UI thread and from other threads through Core.PLogs.Error,
 * with both handlers attached when the application starts. RunAtStart registers the running
 * assembly under the machine-wide Windows Run key, so Windows launches it at logon.
 */
using System;
using System.Data;
using System.Security.AccessControl;
using System.Windows;
using Microsoft.Win32;

namespace Seeker
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// base.OnStartup runs first. The two handlers then cover exceptions raised on the
        /// dispatcher thread and on any other thread.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        /// <summary>
        /// 设置开机自启
        /// </summary>
        private void RunAtStart()
        {
            string path = this.GetType().Assembly.Location;  // 获取上下文可执行程序的路径
            try
            {
                // The value name is the text after the last backslash: C:\x\app.exe gives app.exe.
                // With no backslash, LastIndexOf returns -1 and the whole path is used.
                string name = path.Substring(path.LastIndexOf('\\') + 1);

                RegistryKey root = Registry.LocalMachine;
                // Opening HKLM for writing needs elevated rights. If access is refused the call
                // throws, and the catch below logs the failure.
                RegistryKey runKey = root.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
                if (runKey == null)
                {
                    runKey = root.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                }
                // An existing entry is deleted and written again, so either branch ends with the
                // value holding the current path.
                if (runKey != null && runKey.GetValue(name) != null)
                {
                    runKey.DeleteValue(name);
                    runKey.SetValue(name, path);
                    Core.PLogs.Error("MainWindow", "设置自启动程序操作成功");
                }
                else if (runKey != null && runKey.GetValue(name) == null)
                {
                    runKey.SetValue(name, path);
                    Core.PLogs.Error("MainWindow", "设置自启动程序操作成功");
                }
            }
            catch
            {
                Core.PLogs.Error("MainWindow", "写注册表操作发生错误");
            }
        }

        /// <summary>
        /// UI线程错误处理
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // TargetSite can be null, and then ToString throws. The catch logs again with a
                // null source.
                Core.PLogs.Error(e.Exception.TargetSite.ToString(), e.Exception.Message);
            }
            catch (Exception)
            {
                Core.PLogs.Error(e.Exception.TargetSite?.ToString(), e.Exception.Message);
            }
        }

        /// <summary>
        /// 其他线程错误处理
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so anything that is not an Exception is not
            // logged.
            if (e.ExceptionObject is Exception)
            {
                Exception ex = (Exception)e.ExceptionObject;

                try
                {
                    Core.PLogs.Error(ex.TargetSite.ToString(), ex.Message);
                }
                catch (Exception)
                {
                    Core.PLogs.Error(ex.TargetSite?.ToString(), ex.Message);
                }
            }
        }
    }
}
