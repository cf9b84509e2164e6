using Seeker.Core;
using Seeker.USBLib;
using Seeker.Views.MainViewMode;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Seeker.Tests
{
    /// <summary>
    /// A temporary file stands for the device handle: what the program writes is read back as
    /// reports, and replies are placed in the stream for DevManager's own receive path to read.
    /// </summary>
    public abstract class TestDevice : IDisposable
    {
        /// <summary>
        /// The program builds one view model; its constructor wires DevManager's events.
        /// </summary>
        protected static readonly MainViewMode ViewModel = new MainViewMode();

        private readonly string path = Path.GetTempFileName();
        private readonly HashSet<long> replyOffsets = new HashSet<long>();
        private FileStream stream;

        protected void OpenDevice(bool connected = true)
        {
            stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            USBHID.Instance.hidDevice = stream;
            DevManager.IsConnected = connected;
        }

        /// <summary>
        /// Puts one reply where the device handle is read next and lets DevManager read it.
        /// </summary>
        protected void Reply(string text)
        {
            long offset = stream.Position;
            byte[] report = new byte[65];
            Encoding.ASCII.GetBytes(text).CopyTo(report, 1);
            stream.Write(report, 0, report.Length);
            stream.Position = offset;
            replyOffsets.Add(offset);
            DevManager.ReceiveReport();
        }

        /// <summary>
        /// The raw reports the program wrote, in order.
        /// </summary>
        protected List<byte[]> SentReports()
        {
            List<byte[]> reports = new List<byte[]>();
            byte[] all = File.ReadAllBytes(path);
            for (int offset = 0; offset + 65 <= all.Length; offset += 65)
            {
                if (replyOffsets.Contains(offset))
                    continue;
                byte[] report = new byte[65];
                Array.Copy(all, offset, report, 0, 65);
                reports.Add(report);
            }
            return reports;
        }

        /// <summary>
        /// The commands the program wrote, as text.
        /// </summary>
        protected List<string> Sent()
        {
            return SentReports().ConvertAll(r => Encoding.ASCII.GetString(r, 1, 64).TrimEnd('\0'));
        }

        public virtual void Dispose()
        {
            USBHID.Instance.CloseUSBHid();
            DevManager.IsConnected = false;
            File.Delete(path);
        }
    }
}
