using Seeker.USBLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace Seeker.Core
{
    /// <summary>
    /// 设备管理：与麦克风之间的命令收发。每个 HID 报告承载一条以空格分隔的 ASCII 命令。
    /// </summary>
    public static class DevManager
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        public enum CommadMsgType
        {
            dspMode,
            fwVersion,
            serialNum,
            dimMode,
            meterMode,
            locked,
            micMute,
            micGain,
            headphoneMute,
            headphoneGain,
            mixerMute,
            headphoneMeter,
            micMeter,
            inRate,
            inDepth,
            recordMode,
            update,
            updateStart,
            updateOK,
            updateFail,
            updateEnd,
            getBlock,
            setBlock,
        }

        /// <summary>
        /// Words on the wire that differ from the CommadMsgType names.
        /// </summary>
        public static Dictionary<string, string> InfoCmd = new Dictionary<string, string>
        {
            { CommadMsgType.locked.ToString(), "lock" },
            { CommadMsgType.updateStart.ToString(), "start" },
            { CommadMsgType.updateOK.ToString(), "ok" },
            { CommadMsgType.updateFail.ToString(), "fail" },
            { CommadMsgType.updateEnd.ToString(), "end" },
        };

        /// <summary>
        /// 重置参数类型
        /// </summary>
        public enum ResetParamterType
        {
            CompReset,
            DuckerReset,
            EqReset,
            FactoryReset,
            LimiterReser,
        }

        /// <summary>
        /// 设备返回的一条数据
        /// </summary>
        public class USBData
        {
            /// <summary>
            /// 命令字
            /// </summary>
            public string CommadMsg;
            /// <summary>
            /// 数据
            /// </summary>
            public string data;
            /// <summary>
            /// DSP块序号，仅 getBlock/setBlock 返回时有值
            /// </summary>
            public string dspIndex;
        }

        /// <summary>
        /// 固件升级数据包：64 字节，正好一个报告
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct file_send_cmd_payload
        {
            public ushort head;
            public uint file_size;
            public uint file_position;
            public byte valid_data_len;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
            public byte[] file_data;
            public ushort crc16;

            public file_send_cmd_payload(int value)
            {
                head = 0;
                file_size = 0;
                file_position = 0;
                valid_data_len = 0;
                file_data = new byte[51];
                crc16 = 0;
            }
        }

        /// <summary>
        /// 是否已连接（已收到设备应答）
        /// </summary>
        public static bool IsConnected = false;

        /// <summary>
        /// Off while a device reply passes through the view model's setters, so it is not sent back.
        /// </summary>
        public static bool IsSendToDevice = true;

        /// <summary>
        /// 是否有USB设备
        /// </summary>
        public static bool isHaveUsbDev = false;

        /// <summary>
        /// HID设备路径列表
        /// </summary>
        public static List<string> devString = new List<string>();

        /// <summary>
        /// 结束接收线程
        /// </summary>
        public static volatile bool _threadEnd = false;

        /// <summary>
        /// 接收线程
        /// </summary>
        public static Thread _procThread;

        public static EventHandler DeviceLoginOff;
        public static EventHandler DeviceLoginOn;
        public static EventHandler DeviceLogining;
        public static EventHandler UsbData_Process;

        /// <summary>
        /// 界面线程
        /// </summary>
        private static Dispatcher _dispatcher;

        /// <summary>
        /// Keeps the UI dispatcher and starts the thread that reads the device's replies.
        /// </summary>
        public static void Run(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            _threadEnd = false;
            _procThread = new Thread(ProcThread) { IsBackground = true };
            _procThread.Start();
        }

        private static void ProcThread()
        {
            while (!_threadEnd)
            {
                if (USBHID.Instance.hidDevice == null)
                {
                    Thread.Sleep(100);
                    continue;
                }
                ReceiveReport();
            }
        }

        /// <summary>
        /// Reads one input report from the open device and hands the reply on; a failed read
        /// means the device is gone.
        /// </summary>
        public static void ReceiveReport()
        {
            byte[] report;
            try
            {
                report = USBHID.Instance.ReadReport();
            }
            catch (Exception ex)
            {
                PLogs.Error("DevManager", ex.Message);
                report = null;
            }

            if (report == null)
            {
                USBHID.Instance.CloseUSBHid();
                OnUIThread(() =>
                {
                    IsConnected = false;
                    DeviceLoginOff?.Invoke(null, null);
                });
                return;
            }

            USBData usb = Parse(report);
            if (usb == null)
                return;

            OnUIThread(() =>
            {
                if (!IsConnected)
                {
                    IsConnected = true;
                    DeviceLoginOn?.Invoke(null, null);
                }
                IsSendToDevice = false;
                try
                {
                    UsbData_Process?.Invoke(usb, null);
                }
                catch (Exception ex)
                {
                    PLogs.Error("DevManager", ex.ToString());
                }
                finally
                {
                    IsSendToDevice = true;
                }
            });
        }

        /// <summary>
        /// Splits a reply into its command word, the block index of getBlock/setBlock replies and
        /// the rest. An empty report gives null.
        /// </summary>
        private static USBData Parse(byte[] report)
        {
            string text = Encoding.ASCII.GetString(report, 1, report.Length - 1);
            int end = text.IndexOf('\0');
            if (end >= 0)
                text = text.Substring(0, end);
            string[] words = text.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return null;

            bool isBlock = words[0] == CommadMsgType.getBlock.ToString() || words[0] == CommadMsgType.setBlock.ToString();
            int dataStart = isBlock ? 2 : 1;
            return new USBData
            {
                CommadMsg = words[0],
                dspIndex = isBlock && words.Length > 1 ? words[1] : string.Empty,
                data = string.Join(" ", words.Skip(dataStart)),
            };
        }

        private static void OnUIThread(Action action)
        {
            if (_dispatcher == null || _dispatcher.CheckAccess())
                action();
            else
                _dispatcher.Invoke(DispatcherPriority.Normal, action);
        }

        /// <summary>
        /// Asks the device for its state; the replies come back through UsbData_Process.
        /// </summary>
        public static void GetDeviceInfo()
        {
            string[] queries =
            {
                CommadMsgType.fwVersion.ToString(),
                CommadMsgType.serialNum.ToString(),
                CommadMsgType.dspMode.ToString(),
                CommadMsgType.micGain.ToString(),
                CommadMsgType.micMute.ToString(),
                CommadMsgType.headphoneGain.ToString(),
                CommadMsgType.headphoneMute.ToString(),
                CommadMsgType.mixerMute.ToString(),
                CommadMsgType.meterMode.ToString(),
                CommadMsgType.dimMode.ToString(),
                InfoCmd[CommadMsgType.locked.ToString()],
                CommadMsgType.recordMode.ToString(),
                CommadMsgType.inRate.ToString(),
                CommadMsgType.inDepth.ToString(),
            };
            foreach (string query in queries)
            {
                SendValueToDevice(query);
            }
            GetDspBlocks();
        }

        /// <summary>
        /// Asks for DSP blocks 0 to 10; block 9 is skipped, and UsbData_Process has no case for it.
        /// </summary>
        public static void GetDspBlocks()
        {
            for (int d = 0; d < 11; d++)
            {
                if (d != 9)
                    SendValueToDevice($"{CommadMsgType.getBlock} {d}");
            }
        }

        /// <summary>
        /// 发送一条命令
        /// </summary>
        public static void SendValueToDevice(string command)
        {
            SendValueToDevice(Encoding.ASCII.GetBytes(command));
        }

        /// <summary>
        /// Writes one output report: report ID 0, then the data zero-padded. Nothing is written
        /// while no device is open.
        /// </summary>
        public static void SendValueToDevice(byte[] data)
        {
            if (USBHID.Instance.hidDevice == null)
                return;

            byte[] report = new byte[USBHID.Instance.OutputReportByteLength];
            Array.Copy(data, 0, report, 1, Math.Min(data.Length, report.Length - 1));
            try
            {
                USBHID.Instance.WriteReport(report);
            }
            catch (Exception ex)
            {
                PLogs.Error("DevManager", ex.Message);
            }
        }
    }
}
