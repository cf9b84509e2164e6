using System;
using System.IO;

namespace Seeker.Core
{
    /// <summary>
    /// 日志
    /// </summary>
    public class PLogs
    {
        /// <summary>
        /// 日志文件路径
        /// </summary>
        private static readonly string PathUrl = Environment.CurrentDirectory + "\\Log.txt";

        private static readonly object locker = new object();

        /// <summary>
        /// Appends one time-stamped line; the capture and device threads log too, so writes are
        /// serialised.
        /// </summary>
        public static void Error(string source, string message)
        {
            lock (locker)
            {
                File.AppendAllText(PathUrl, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{source}] {message}{Environment.NewLine}");
            }
        }
    }
}
