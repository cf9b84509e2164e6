/*
 * Holds the main window's device state in static fields and keeps it in step with a USB-connected
 * DSP device in both directions. Every property setter calls NotifyChanged, which raises
 * StaticPropertyChanged and, when DevManager reports a connection, sending is enabled and no reset
 * is in progress, turns the property name into a text command in SendToDevice. Incoming device
 * replies go through UsbData_Process, which parses the text and assigns the same properties, so
 * those assignments can echo back to the device. Firmware upgrades run as a chain: AddUpgradeByte
 * queues checksummed packets, each progress reply from the device sends the next one, and a
 * one-second timer fails the upgrade after repeated silent ticks. The constructor must run first,
 * because it creates both timers, sets up the four equalizers and attaches the DevManager event
 * handlers; all state is static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Xml;
using Seeker.Configuration;
using Seeker.Core;
using Tiger.bas;
using System.Management;
using System.Threading;
using System.Windows;
using static Seeker.Core.DevManager;
using static Tiger.bas.DspParams;
using System.Windows.Controls;
using static Seeker.Configuration.LanguageConfig;
using System.Reflection;
using System.Windows.Media.TextFormatting;
using System.Runtime.Remoting.Messaging;

namespace Seeker.Views.MainViewMode
{
    /// <summary>
    /// 主界面ViewModel
    /// </summary>
    public class MainViewMode
    {
        /// <summary>
        /// 键盘混音比
        /// </summary>
        private static double _GainValue = 0;
        /// <summary>
        /// 耳机监听
        /// </summary>
        private static double _headphoneVolume = -60;
        /// <summary>
        /// 混音值
        /// </summary>
        private static int _MixerValue = 15;
        /// <summary>
        /// 键盘限制器
        /// </summary>
        private static bool _LimByPass = false;
        /// <summary>
        /// MIC静音
        /// </summary>
        private static bool _Mute = false;
        /// <summary>
        /// 混音静音
        /// </summary>
        private static bool _mixerMute = false;
        /// <summary>
        /// 耳机静音
        /// </summary>
        private static bool _headphoneMute = false;
        /// <summary>
        /// 键盘噪声抑制门
        /// </summary>
        private static bool _NoisegateState = false;
        /// <summary>
        /// 键盘闪避器
        /// </summary>
        private static bool _DuckerState = false;
        /// <summary>
        /// 键盘动态范围
        /// </summary>
        private static int _CompMode = 0;
        /// <summary>
        /// 键盘噪声抑制
        /// </summary>
        private static int _AnsLever = 0;
        /// <summary>
        /// 键盘EQ模式
        /// </summary>
        private static int _EQMode = 0;
        /// <summary>
        /// 增量更新
        /// </summary>
        public static byte[] updateBytes;
        /// <summary>
        /// 系统声调整
        /// </summary>
        private static double _Level = 10;
        /// <summary>
        /// MIC 远近设置
        /// </summary>
        private static int _NearlyPos = 0;

        /// <summary>
        /// Mirror of _NearlyPos as a flag: true pairs with NearlyPos 1. The NearlyPos and IsMicFar
        /// setters keep the two in step.
        /// </summary>
        private static bool _IsMicFar = false;
        /// <summary>
        /// 声调类型 0；无声调  1：瑕疵音过滤 , 2:立体声, 3:牧师 ; 
        /// </summary>
        private static int _ToneMode = 2;
        /// <summary>
        /// 设备型号
        /// </summary>
        private static string _DeviceType = "--";
        /// <summary>
        /// 序列号
        /// </summary>
        private static string _SerialNum = "--";
        /// <summary>
        /// 版本号
        /// </summary>
        private static string _SoftwareVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        /// <summary>
        /// 版权
        /// </summary>
        private static string _CopyRight = "@2030 Example Audio";
        /// <summary>
        /// 固件
        /// </summary>
        private static string _fireWare = "--";
        /// <summary>
        /// 软件名称
        /// </summary>
        private static string _SoftwareName = "Seeker";

        /// <summary>
        /// 公司名称
        /// </summary>
        private static string _companyName = "示例音频有限公司";

        /// <summary>
        /// 公司网站
        /// </summary>
        private static string _companyWebsite = "http://www.vendor.example";

        /// <summary>
        /// 保存设计锁开关状态
        /// </summary>
        private static bool _lockState = false;

        /// <summary>
        /// 保存背光灯开关状态
        /// </summary>
        private static bool _LEDState = false;

        /// <summary>
        /// 保存夜间模式开关状态
        /// </summary>
        private static bool _NightModeState = false;

        /// <summary>
        /// DSP当前状态模式
        /// </summary>
        static int _DspMode = 1;

        /// <summary>
        /// DSP呢是否为自动模式
        /// </summary>
        static bool _IsAutoMode = false;

        /// <summary>
        /// 难道通知最新通知更新消息
        /// </summary>
        public static event EventHandler UpGradeHandle;

        /// <summary>
        /// 更新结果
        /// </summary>
        private static bool isUpgradeSuccessfully = false;

        /// <summary>
        /// 最大值
        /// </summary>
        private static double maxValue = 100;

        /// <summary>
        /// 当前进度值
        /// </summary>
        private static double _Value;

        /// <summary>
        /// 当前值所占比
        /// </summary>
        [CLSCompliant(false)]
        public static string _Percent = "0%";

        /// <summary>
        /// 是否存在自定义
        /// </summary>
        public static bool IsHaveCustom = true;

        /// <summary>
        /// 视图切换索引
        /// </summary>
        public static event EventHandler ViewIndexChanged;
        /// <summary>
        /// 视图切换索引
        /// </summary>
        private static int _ViewIndex = -1;
        /// <summary>
        /// EQ视图状态是否修改
        /// </summary>
        private static bool[] _EQCustom = new bool[4];

        /// <summary>
        /// 是否重置到工厂默认
        /// </summary>
        public static bool IsResetDefault = false;

        /// <summary>
        /// 重置参数事件
        /// </summary>
        public static EventHandler ResetDspParamter;

        /// <summary>
        /// 退出DSP设置界面事件
        /// </summary>
        public static EventHandler ExitDspSetView;

        /// <summary>
        /// 是否更改
        /// </summary>
        private static bool _IsChanesed = true;

        /// <summary>
        /// 登录状态
        /// </summary>
        private static int _LoginState = 0;

        /// <summary>
        /// 呢么熬录音模式
        /// </summary>
        private static int _recordMode = 0;

        /// <summary>
        /// 录音位深度
        /// </summary>
        private static int _inDepth = 0;

        /// <summary>
        /// 录音位采样率
        /// </summary>
        private static int _inRate = 0;

        /// <summary>
        /// 超时计数
        /// </summary>
        public static int timeCount = 0;

        /// <summary>
        /// 更新定时器
        /// </summary>
        public static System.Windows.Forms.Timer Timer;

        /// <summary>
        /// 更新队列
        /// </summary>
        public static Queue<byte[]> upgradeQueue = new Queue<byte[]>();

        /// <summary>
        /// 当前升级进度索引
        /// </summary>
        public static string currIndex = "0";

        /// <summary>
        /// 点号序列
        /// </summary>
        public static int DotCount = 0;

        /// <summary>
        ///点号
        /// </summary>
        public static string Dot = "·";

        /// <summary>
        /// 加载文字
        /// </summary>
        public static string _LoadingText = Seeker.Configuration.LanguageConfig.Loading[Seeker.Configuration.LanguageConfig.Code];

        /// <summary>
        /// 更新文字
        /// </summary>
        public static string _UpdateingText = Seeker.Configuration.LanguageConfig.Upgradeing[Seeker.Configuration.LanguageConfig.Code];

        /// <summary>
        /// 点号间隔时间定时器
        /// </summary>
        public static System.Windows.Forms.Timer Dot_Timer;

        /// <summary>
        /// EQ改变事件
        /// </summary>
        public static event EventHandler EqualizerChanged;

        /// <summary>
        /// EQ对象
        /// </summary>
        private static Equalizer_P _equalizer;

        /// <summary>
        /// EQ的个数
        /// </summary>
        public static Equalizer_P[] Equalizer_s = new Equalizer_P[]{
            new Equalizer_P(),
            new Equalizer_P(),
            new Equalizer_P(),
            new Equalizer_P(),
        };

        /// <summary>
        /// Starting centre frequency for each filter band, indexed by band position in InitFilter.
        /// It uses the stored unit of Freq.Value, which the code divides by 10 before sending: 310
        /// goes out as 31 and 20000 as 2000. A filter list longer than eight entries would index
        /// past the end.
        /// </summary>
        public static uint[] freq = new uint[] { 310, 620, 1250, 2500, 5000, 10000, 20000, 128000 };

        /// <summary>
        /// Filter types that can be chosen for a band; InitFilter gives every band typeVal[0].
        /// </summary>
        public static readonly EqFilterType[] typeVal = new EqFilterType[] {
            EqFilterType.ET_Filter_PeakingEQ,
            EqFilterType.ET_Filter_PeakingQ,
            EqFilterType.ET_Filter_LShelf,
            EqFilterType.ET_Filter_LShelfQ,
            EqFilterType.ET_Filter_HShelf, 
            EqFilterType.ET_Filter_HShelfQ, 
            EqFilterType.ET_Filter_LowPass, 
            EqFilterType.ET_Filter_LowPassQ,
            EqFilterType.ET_Filter_HighPass,
            EqFilterType.ET_Filter_HighPassQ,
            EqFilterType.ET_Filter_BandPass,
            EqFilterType.ET_Filter_BandPassQ
        };

        /// <summary>
        /// 公司配置文件路径
        /// </summary>
        private static string PathUrl = System.Environment.CurrentDirectory + "\\Config\\company.xml";

        /// <summary>
        /// Notifies only on a real change; the notification sends "setBlock 04 &lt;mode&gt;".
        /// </summary>
        public static int EQMode
        {
            get { return _EQMode; }
            set
            {
                if (_EQMode != value)
                {
                    _EQMode = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Besides direct assignment, any change to a limiter timing or threshold property forces
        /// this to true.
        /// </summary>
        public static bool LimByPass
        {
            get { return _LimByPass; }
            set
            {
                if (_LimByPass != value)
                {
                    _LimByPass = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// EQ值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void EQValueChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Builds the five-field EQ payload from the selected equalizer (EQUALIZER) and band
            // (GdCurrentEqIndex), whichever filter raised the event: channel, band, Freq/10,
            // Gain/10, QValue/100. For example, Freq 2500, Gain 35 and QValue 250 on channel 0,
            // band 2 give "0","2","250","3.5","2.5". Assigning EqDataString triggers
            // NotifyChanged, which sends "setBlock 11 0 2 250 3.5 2.5".
            EqDataString = new string[]{EQUALIZER.ChnnIndex.ToString(),
                            GdCurrentEqIndex.ToString(),
                            ((float)EQUALIZER.EQFilter[MainViewMode.GdCurrentEqIndex].Freq.Value / 10.0f).ToString(),
                            ((float)EQUALIZER.EQFilter[MainViewMode.GdCurrentEqIndex].Gain.Value / 10.0f).ToString(),
                            ((float)EQUALIZER.EQFilter[MainViewMode.GdCurrentEqIndex].QValue.Value / 100.0f).ToString()};
        }

        /// <summary>
        /// 重置默认事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetDspParamter_EventHandler(object sender, EventArgs e)
        {
            // While IsResetDefault is true, NotifyChanged raises UI events but sends nothing, so
            // the many property writes made by the Init methods do not each reach the device. A
            // single reset command is sent at the end instead.
            IsResetDefault = true;
            // The sender carries the reset kind as a boxed ResetParamterType; any other sender
            // type makes this cast throw.
            DevManager.ResetParamterType type = (DevManager.ResetParamterType)sender;
            string index = string.Empty;
            switch (type)
            {
                case DevManager.ResetParamterType.CompReset:
                    {
                        index = "compressor";
                        InitComp();
                    }
                    break;
                case DevManager.ResetParamterType.DuckerReset:
                    {
                        index = "ducking";
                        InitDucker();
                    }
                    break;
                case DevManager.ResetParamterType.EqReset:
                    // ChnnIndex is zero-based, so channel 0 gives "EQ1" and channel 3 gives "EQ4".
                    index = "EQ"+(EQUALIZER.ChnnIndex+1).ToString();
                    InitEqData();
                    break;
                case DevManager.ResetParamterType.FactoryReset:
                    index = "all";
                    initParamter();
                    break;
                case DevManager.ResetParamterType.LimiterReser:
                    index = "limiter";
                    InitLimiter();
                    break;
                // For an unknown type, index stays empty and the command sent is "reset " followed
                // by nothing.
                default:
                    break;
            }

            // Cleared before the send so that later edits reach the device again. The send below
            // goes straight to DevManager and does not depend on this flag.
            IsResetDefault = false;

            // Resolves to DevManager.SendValueToDevice through the static using.
            SendValueToDevice($"reset {index}");
        }

        /// <summary>
        /// 重置EQ
        /// </summary>
        public static void InitEqData()
        {
            // Resets only the equalizer currently selected in EQUALIZER. EQCustom is then rebuilt
            // from all four bypass flags, and assigning it raises a notification.
            InitFilter(EQUALIZER.EQFilter);
            EQUALIZER.ByPassAll.Value = false;
            EQCustom = new bool[] { Equalizer_s[0].ByPassAll.Value, Equalizer_s[1].ByPassAll.Value,
                Equalizer_s[2].ByPassAll.Value, Equalizer_s[3].ByPassAll.Value };
        }

        /// <summary>
        /// 更初始化设备数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_DeviceLogining(object sender, EventArgs e)
        {
            // Dot_Timer must already exist, which means the constructor has run. LoginState uses 0
            // for logged off, 1 for logging in and 2 for logged on.
            if (Dot_Timer.Enabled == false)
                Dot_Timer.Enabled = true;
            LoginState = 1;

        }

        /// <summary>
        /// 接收到USB数据处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void UsbData_Process(object sender, EventArgs e)
        {
            // The sender is the parsed USBData. An empty dspIndex means a named command in
            // CommadMsg; otherwise dspIndex is a numeric DSP block number. int.Parse and
            // double.Parse throw on text that is not numeric.
            USBData usb = (USBData)sender;
            string str = usb.data;

            if (string.IsNullOrEmpty(usb.dspIndex))
            {
                if (usb.CommadMsg == CommadMsgType.dspMode.ToString())  //设备模式
                {
                    // A reply of 1 means DspMode 1 (manual, IsAutoMode false), and any other value
                    // means DspMode 0. For values other than 1, "2", "3" and "4" give NearlyPos 0
                    // and everything else gives 1. Example: "6" gives DspMode 0, NearlyPos 1 and
                    // ToneMode 6. ToneMode is assigned after NearlyPos because the NearlyPos
                    // notification may remap ToneMode in SendToDevice; the later assignment makes
                    // the device's value win.
                    DspMode = int.Parse(str) == 1 ? 1 : 0;

                    if (int.Parse(str) != 1)
                    {
                        NearlyPos = str == "2" || str == "3" || str == "4" ? 0 : 1;
                        ToneMode = int.Parse(str);
                        //自动模式NearlyPos由系统统一通知 防止频繁更改值改变
                        IsMicFar = NearlyPos == 1 ? true : false;
                    }
                }

                else if (usb.CommadMsg == CommadMsgType.fwVersion.ToString())  //固件版本
                    Fireware = str;

                else if (usb.CommadMsg == CommadMsgType.serialNum.ToString())  //序列号
                    SerialNum = str;

                else if (usb.CommadMsg == CommadMsgType.dimMode.ToString())  //夜间模式
                    NightModeState = str == "1" ? true : false;

                else if (usb.CommadMsg == CommadMsgType.meterMode.ToString())//LED
                    LEDState = str == "1" ? true : false;

                else if (usb.CommadMsg == DevManager.InfoCmd[CommadMsgType.locked.ToString()])//设备锁
                    LockState = str == "1" ? true : false;

                else if (usb.CommadMsg == CommadMsgType.micMute.ToString())  //MIC静音位
                    MainViewMode.Mute = str == "1" ? true : false;

                else if (usb.CommadMsg == CommadMsgType.micGain.ToString())  //Mic增益
                    GainValue = double.Parse(str);

                else if (usb.CommadMsg == CommadMsgType.headphoneMute.ToString())  // 耳机静音位
                    HeadphoneMute = str == "1" ? true : false;

                else if (usb.CommadMsg == CommadMsgType.headphoneGain.ToString())  //耳机增益
                    HeadphoneVolume = double.Parse(str);

                else if (usb.CommadMsg == CommadMsgType.mixerMute.ToString())  //混音静音
                    MixerMute = str == "1" ? true : false;

                else if (usb.CommadMsg == CommadMsgType.headphoneMeter.ToString())  //耳机电平表
                    HeadphoneMeter = double.Parse(str);

                else if (usb.CommadMsg == CommadMsgType.micMeter.ToString())  //MIC电平表
                    MicMeter = double.Parse(str);

                else if (usb.CommadMsg == CommadMsgType.inRate.ToString())  //录音采样率
                    InRate = int.Parse(str) == 48000 ? 1 : 0;

                else if (usb.CommadMsg == CommadMsgType.inDepth.ToString())  //录音位深度
                    InDepth = int.Parse(str) == 24 ? 1 : 0;

                else if (usb.CommadMsg == CommadMsgType.recordMode.ToString())  //录音模式
                    RecordMode = int.Parse(str);

                else if (usb.CommadMsg == CommadMsgType.update.ToString())  //更新
                {
                    // The device's update replies drive the packet chain. The start reply resets
                    // the timeout counter and sends the first queued packet.
                    if (str == DevManager.InfoCmd[CommadMsgType.updateStart.ToString()])  //升级开始
                    {
                        timeCount = 0;
                        SendUpgradeMsg();
                    }
                    else if (str == DevManager.InfoCmd[CommadMsgType.updateOK.ToString()])  //升级成功
                    {
                        // On success or failure, SetTimer(true) stops the timeout, zeroes progress
                        // and clears the queue. UpGradeHandle then gets the result boxed as the
                        // sender.
                        SetTimer(true);
                        UpgradeSuccessfully = true;
                        UpGradeHandle?.Invoke(UpgradeSuccessfully, null);

                    }
                    else if (str == DevManager.InfoCmd[CommadMsgType.updateFail.ToString()])   //升级失败
                    {
                        SetTimer(true);
                        UpgradeSuccessfully = false;
                        UpGradeHandle?.Invoke(UpgradeSuccessfully, null);
                    }
                    else if (currIndex != str && Convert.ToInt32(str) < MaxValue)  //进度返回校验
                    {
                        currIndex = str;
                        SendUpgradeMsg();
                        // Each accepted progress reply restarts the timeout count.
                        timeCount = 0;
                    }
                    else if (Convert.ToInt32(str) == MaxValue)  //最后一次进度返回校验，然后发送升级结束指令
                    {
                        SendValueToDevice(CommadMsgType.update.ToString() + " " + DevManager.InfoCmd[CommadMsgType.updateEnd.ToString()]);
                    }

                }
            }
            else
            {
                // Block numbers match the two-digit ids SendToDevice uses in setBlock: 00 mixer,
                // 01 limiter bypass, up to 11 EQ. Numbers without a case, such as 9, are ignored.
                int index = int.Parse(usb.dspIndex);
                switch (index)
                {
                    case 0:
                        MixerValue = int.Parse(str);
                        break;

                    case 1:
                        LimByPass = int.Parse(str) == 1 ? true : false;
                        break;

                    case 2:
                        CompMode = int.Parse(str);
                        break;

                    case 3:
                        NoisegateState = int.Parse(str) == 1 ? true : false;
                        break;

                    case 4:
                        EQMode = int.Parse(str);
                        break;

                    case 5:
                        DuckerState = int.Parse(str) == 1 ? true : false;
                        break;

                    case 6:
                        AnsLever = int.Parse(str);
                        break;

                    case 7:
                        // Limiter fields come space-separated as start, hold, release and
                        // threshold; fewer than four fields are ignored. Each setter that sees a
                        // changed value also forces LimByPass to true.
                        string[] strArr_lim = str.Split(' ');
                        if (strArr_lim.Length > 3)
                        {
                            LimiterStartTime = double.Parse(strArr_lim[0]);
                            LimiterHoldTime = double.Parse(strArr_lim[1]);
                            LimiterReleaseTime = double.Parse(strArr_lim[2]);
                            LimiterThreshold = double.Parse(strArr_lim[3]);
                        }
                        break;

                    case 8:
                        // Compressor fields are start, hold, release, threshold, ratio and bypass,
                        // in that order. A bypass field of "0" means false and any other text
                        // means true. Fewer than six fields are ignored.
                        string[] strArr_Comp = str.Split(' ');
                        if (strArr_Comp.Length > 5)
                        {
                            CompStartTime = double.Parse(strArr_Comp[0]);
                            CompHoldTime = double.Parse(strArr_Comp[1]);
                            CompReleaseTime = double.Parse(strArr_Comp[2]);
                            CompThreshold = double.Parse(strArr_Comp[3]);
                            CompRatio = double.Parse(strArr_Comp[4]);
                            CompCustomBypass = strArr_Comp[5] == "0" ? false : true;
                        }
                        break;

                    case 10:
                        // Ducker fields are start, hold, release, threshold and gain. Each changed
                        // value also switches DuckerState on; fewer than five fields are ignored.
                        string[] strArr_Ducker = str.Split(' ');
                        if (strArr_Ducker.Length > 4)
                        {
                            DuckerStartTime = double.Parse(strArr_Ducker[0]);
                            DuckerHoldTime = double.Parse(strArr_Ducker[1]);
                            DuckerReleaseTime = double.Parse(strArr_Ducker[2]);
                            DuckerThreshold = double.Parse(strArr_Ducker[3]);
                            DuckerGain = double.Parse(strArr_Ducker[4]);
                        }
                        break;

                    case 11 :
                        // EQ fields are channel, band, frequency, gain and Q. Device values are
                        // scaled to the stored integers: 250.5 Hz becomes 2505, gain -3.5 becomes
                        // -35 and Q 2.5 becomes 250. The scaled double is formatted and reparsed,
                        // so a result that is not a whole number, such as 12.5 from 1.25, makes
                        // Parse throw. A channel or band out of range throws as well.
                        var arr = str.Split(' ');
                        if (arr.Length > 4)
                        {
                            int index1 = int.Parse( arr[0]);
                            int index2 = int.Parse(arr[1]);
                           
                            Equalizer_s[index1].EQFilter[index2].Freq.Value = uint.Parse( (double.Parse(arr[2])*10).ToString());
                            Equalizer_s[index1].EQFilter[index2].Gain.Value = int.Parse((double.Parse(arr[3])*10).ToString());
                            Equalizer_s[index1].EQFilter[index2].QValue.Value = int.Parse( (double.Parse(arr[4])*100).ToString());
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 启动/停止定时
        /// </summary>
        /// <param name="isStop">true:结束定时 false:启动定时</param>
        public static void SetTimer(bool isStop)
        {
            // Stopping resets every piece of upgrade progress. Setting Value to 0 also refreshes
            // Percent to "0.0%". Timer must already have been created by the constructor.
            if (isStop)
            {
                Value = 0;
                currIndex = "0";
                upgradeQueue.Clear();
                timeCount = 0;
                Timer.Enabled = false;
                Timer.Stop();
            }
            else
            {
                // Starting enables the 1-second tick that counts toward the timeout in Timer_Tick.
                Timer.Enabled = true;
                Timer.Start();
            }
        }

        /// <summary>
        /// 生成升级数据包队列
        /// </summary>
        public static void AddUpgradeByte()
        {
            // Packet count is the ceiling of length/51. For example, 120 bytes gives 2 with
            // remainder 18, so 3 packets, and MaxValue becomes 3. The offsets below use
            // file_data.Length, so that length must be 51 for the count and the offsets to agree.
            // updateBytes must be set before this call. The queue is not cleared here;
            // SetTimer(true) clears it.
            int packCount = updateBytes.Length / 51;
            if (updateBytes.Length % 51 > 0)
                packCount++;
            MaxValue = packCount;
            for (int i = 0; i < packCount; i++)
            {
                DevManager.file_send_cmd_payload payload = new DevManager.file_send_cmd_payload(0);
                int packSize = payload.file_data.Length;
                payload.head = 62885;
                payload.file_size = Convert.ToUInt32(updateBytes.Length);
                payload.file_position = Convert.ToUInt32(i * packSize);
                // Only a partial final packet takes this branch. With 120 bytes, packet i=2 would
                // end at 153, so it copies the last 18 bytes from offset 102 and sets
                // valid_data_len to 18. When the length is an exact multiple, the last packet is
                // full and takes the else branch.
                if ((i + 1) * packSize > updateBytes.Length)
                {
                    int lastSize = updateBytes.Length % packSize;
                    payload.valid_data_len = (byte)lastSize;
                    Array.ConstrainedCopy(updateBytes, i * packSize, payload.file_data, 0, lastSize);
                }
                else
                {
                    payload.valid_data_len = (byte)packSize;
                    Array.ConstrainedCopy(updateBytes, i * packSize, payload.file_data, 0, packSize);
                }
                // The payload is serialized once to compute the CRC16 over every byte except the
                // final two, then serialized again with crc16 filled in. The second array is the
                // one queued.
                byte[] packBytes = DataPack.ToBytes(payload);
                byte[] crcBytes = new byte[packBytes.Length - 2];
                Array.ConstrainedCopy(packBytes, 0, crcBytes, 0, crcBytes.Length);
                payload.crc16 = DataPack.CalCRC16(crcBytes, Convert.ToUInt16(crcBytes.Length));
                byte[] sendBytes = DataPack.ToBytes(payload);
                upgradeQueue.Enqueue(sendBytes);
            }
        }

        /// <summary>
        /// 发送下一个升级数据包
        /// </summary>
        public static void SendUpgradeMsg()
        {
            // An empty queue sends nothing. Each send bumps Value, which recomputes Percent; after
            // the first of 3 packets it shows "33.3%".
            if (upgradeQueue.Count > 0)
            {
                Value++;
                DevManager.SendValueToDevice(upgradeQueue.Dequeue());
            }
        }

        /// <summary>
        /// 配置EQ事件
        /// </summary>
        public MainViewMode()
        {
            // Each construction resets all four equalizers, marks equalizer i with channel index
            // i, and selects channel 0. The timers are recreated and replace the static
            // references.
            for (int i = 0; i < Equalizer_s.Length; i++)
            {
                Equalizer_s[i].ChnnIndex = i;
                InitFilter(Equalizer_s[i].EQFilter);
                Equalizer_s[i].ByPassAll.Value = false;
            }
            EQUALIZER = Equalizer_s[0];
            // Each handler is removed before it is added, so a given handler is not attached twice
            // when the constructor runs again.
            ResetDspParamter -= ResetDspParamter_EventHandler;
            ResetDspParamter += ResetDspParamter_EventHandler;

            DevManager.DeviceLoginOff -= DevManager_DeviceLoginOff;
            DevManager.DeviceLoginOn -= DevManager_DeviceLoginOn;
            DevManager.DeviceLogining -= DevManager_DeviceLogining;
            DevManager.UsbData_Process -= UsbData_Process;

            DevManager.DeviceLoginOff += DevManager_DeviceLoginOff;
            DevManager.DeviceLoginOn += DevManager_DeviceLoginOn;
            DevManager.DeviceLogining += DevManager_DeviceLogining;
            DevManager.UsbData_Process += UsbData_Process;
            Dot_Timer = new System.Windows.Forms.Timer();
            // 200 ms per loading-dot step. The upgrade timer below ticks every 1000 ms.
            Dot_Timer.Interval = 200;
            Dot_Timer.Enabled = false;
            Dot_Timer.Tick += Dot_Timer_Tick;

            Timer = new System.Windows.Forms.Timer();
            Timer.Interval = 1000;
            Timer.Enabled = false;
            Timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// 升级超时判断
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // timeCount counts ticks since the last device reply. After it reaches 10, the next
            // tick fails the upgrade, so about 11 seconds of silence ends it. Progress replies
            // reset the count to 0.
            if (timeCount < 10)
            {
                timeCount++;
            }
            else
            {
                UpgradeFail();
            }
        }

        #region EQ属性值配置  freq:频率 Gain:增益 qvalue:品质因数

        /// <summary>
        /// 初始化配置EQ滤波器
        /// </summary>
        /// <param name="EQFilter"></param>
        private static void InitFilter(List<Filter> EQFilter)
        {
            // Puts every band back to flat: gain 0, Q 250 (sent as 2.5), Q max 600, its default
            // frequency from freq[i], bypass off and the first filter type. The PropertyChanged
            // handlers are removed and added again so that repeated resets do not stack
            // subscriptions.
            for (int i = 0; i < EQFilter.Count; i++)
            {
                EQFilter[i].IsChangeQValue = false;   //是否改变频率时更改q值
                EQFilter[i].Gain.Value = 0;   //增益
                EQFilter[i].QValue.Value = 250;   //品质因数
                EQFilter[i].Freq.Value = freq[i];  //频率
                EQFilter[i].ByPass.Value = false; //是否旁通
                EQFilter[i].QValue.max = 600;  //品质因数最大值
                EQFilter[i].SubType.Value = typeVal[0];  //滤波器类型

                EQFilter[i].Freq.PropertyChanged -= EQValueChanged_PropertyChanged;
                EQFilter[i].Gain.PropertyChanged -= EQValueChanged_PropertyChanged;
                EQFilter[i].QValue.PropertyChanged -= EQValueChanged_PropertyChanged;

                EQFilter[i].Freq.PropertyChanged += EQValueChanged_PropertyChanged;
                EQFilter[i].Gain.PropertyChanged += EQValueChanged_PropertyChanged;
                EQFilter[i].QValue.PropertyChanged += EQValueChanged_PropertyChanged;
            }
        }

        #endregion

        /// <summary>
        /// 登录设备成功事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_DeviceLoginOn(object sender, EventArgs e)
        {
            // A successful login stops the dot animation and restores the plain loading text
            // through initDotTimer.
            DeviceType = "Seeker";
            LoginState = 2;
            initDotTimer();
        }

        /// <summary>
        /// 登录失败
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_DeviceLoginOff(object sender, EventArgs e)
        {
            // Logging off clears the device identity and restores every parameter default. If an
            // upgrade timer is still running, the upgrade is reported as failed.
            initDotTimer();
            DeviceType = "--";
            Fireware = "--";
            SerialNum = "--";
            LoginState = 0;
            initParamter();

            if (Timer.Enabled == true)
            {
                UpgradeFail();
            }
        }

        /// <summary>
        /// Marks the upgrade as failed, stops and resets the timer and queue, then raises
        /// UpGradeHandle with false as the sender.
        /// </summary>
        public static void UpgradeFail()
        {
            UpgradeSuccessfully = false;
            SetTimer(true);
            UpGradeHandle?.Invoke(UpgradeSuccessfully, null);
        }

        /// <summary>
        /// 重启列表
        /// </summary>
        private static void initParamter()
        {
            // Restores the default for every DSP and UI setting and then flattens all four
            // equalizers. Writes to the device from here depend on the NotifyChanged conditions,
            // because this method does not set IsResetDefault itself.
            GainValue = 0;
            MixerValue = 15;
            LimByPass = false;
            EQMode = 0;
            Mute = false;
            CompMode = 0;
            MixerMute = false;
            HeadphoneMute = false;
            HeadphoneVolume = 0;
            DuckerState = false;
            NoisegateState = false;
            AnsLever = 0;
            NightModeState = false;
            LEDState = false;
            LockState = false;
            DspMode = 1;
            HeadphoneMeter = -72;
            MicMeter = -72;
            InitDucker();
            InitComp();
            InitLimiter();

            // Resets the four equalizers in Equalizer_s, then rebuilds EQCustom from their bypass
            // flags so the view is notified.
            for (int i = 0; i < 4; i++)
            {
                InitFilter(Equalizer_s[i].EQFilter);
                Equalizer_s[i].ByPassAll.Value = false;
            }
            EQCustom = new bool[] { Equalizer_s[0].ByPassAll.Value, Equalizer_s[1].ByPassAll.Value,
                Equalizer_s[2].ByPassAll.Value, Equalizer_s[3].ByPassAll.Value };
        }

        /// <summary>
        /// 初始化限制器
        /// </summary>
        public static void InitLimiter()
        {
            // A changed limiter value forces LimByPass to true, so LimByPass = false has to come
            // last for the limiter to end up off.
            LimiterHoldTime = 100;
            LimiterReleaseTime = 250;
            LimiterStartTime = 1;
            LimiterThreshold = -3;
            LimByPass = false;
        }

        /// <summary>
        /// 点号定时器
        /// </summary>
        private static void initDotTimer()
        {
            // Resets the dot cycle, restores the plain loading text and stops the animation.
            DotCount = 0;
            LoadingText = Seeker.Configuration.LanguageConfig.Loading[Seeker.Configuration.LanguageConfig.Code];
            Dot_Timer.Enabled = false;
        }

        /// <summary>
        /// 点号展示加载时间定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dot_Timer_Tick(object sender, EventArgs e)
        {
            // Six ticks each add a dot to both texts, and the seventh restores the plain text. At
            // 200 ms per tick, one cycle takes about 1.4 seconds.
            if (DotCount < 6)
            {
                DotCount++;
                LoadingText += Dot;
                UpdateingText += Dot;
            }
            else
            {
                DotCount = 0;
                LoadingText = Seeker.Configuration.LanguageConfig.Loading[Seeker.Configuration.LanguageConfig.Code];
                UpdateingText = Seeker.Configuration.LanguageConfig.Upgradeing[Seeker.Configuration.LanguageConfig.Code];
            }
        }

        /// <summary>
        /// 键盘混音值
        /// </summary>
        public static double GainValue
        {
            get { return _GainValue; }
            set
            {
                // The change check runs before clamping, and values are held within 0..36. For
                // example, 40 is stored as 36, and -5 is stored as 0. A notification is raised
                // even when the clamped value equals the old one.
                if (_GainValue != value)
                {
                    if (value > 36)
                    {
                        value = 36;
                    }
                    else if (value < 0)
                    {
                        value = 0;
                    }

                    _GainValue = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 耳机监听
        /// </summary>
        public static double HeadphoneVolume
        {
            get { return _headphoneVolume; }
            set
            {
                // Unlike GainValue, this value is not clamped.
                if (_headphoneVolume != value)
                {
                    _headphoneVolume = value;
                    NotifyChanged();
                }
            }
        }

        #region MIC电平表MicMeter 耳机电平表HeadphoneMeter

        /// <summary>
        /// MIC电平表
        /// </summary>
        static double micMeter = -72;
        /// <summary>
        /// Raises MeterChanged with the CommadMsgType as the sender instead of calling
        /// NotifyChanged. Meter readings therefore never reach StaticPropertyChanged and are never
        /// sent back to the device.
        /// </summary>
        public static double MicMeter
        {
            get { return micMeter; }
            set
            {
                if (micMeter != value)
                {
                    micMeter = value;
                    MeterChanged?.Invoke(CommadMsgType.micMeter, null);
                }
            }
        }

        /// <summary>
        /// 耳机电平表
        /// </summary>
        static double headphoneMeter = -72;
        /// <summary>
        /// Works like MicMeter: device-reported level, announced only through MeterChanged.
        /// </summary>
        public static double HeadphoneMeter
        {
            get { return headphoneMeter; }
            set
            {
                if (headphoneMeter != value)
                {
                    headphoneMeter = value;
                    MeterChanged?.Invoke(CommadMsgType.headphoneMeter, null);
                }
            }
        }

        /// <summary>
        /// 电平表值变更监听
        /// </summary>
        public static event EventHandler MeterChanged;
        #endregion

        /// <summary>
        /// 混音
        /// </summary>
        public static int MixerValue
        {
            get { return _MixerValue; }
            set
            {
                // A change sends "setBlock 00 <value>".
                if (_MixerValue != value)
                {
                    _MixerValue = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 键盘mute位
        /// </summary>
        public static bool Mute
        {
            get { return _Mute; }
            set
            {
                if (_Mute != value)
                {
                    _Mute = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 混音mute
        /// </summary>
        public static bool MixerMute
        {
            get { return _mixerMute; }
            set
            {
                if (_mixerMute != value)
                {
                    _mixerMute = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Headphone mute. It sends "01" or "00", while the mic mute sends "1" or "0".
        /// </summary>
        public static bool HeadphoneMute
        {
            get { return _headphoneMute; }
            set
            {
                if (_headphoneMute != value)
                {
                    _headphoneMute = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 噪声门标识
        /// </summary>
        public static bool NoisegateState
        {
            get { return _NoisegateState; }
            set
            {
                if (_NoisegateState != value)
                {
                    _NoisegateState = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 闪避器
        /// </summary>
        public static bool DuckerState
        {
            get { return _DuckerState; }
            set
            {
                if (_DuckerState != value)
                {
                    _DuckerState = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 动态范围
        /// </summary>
        public static int CompMode
        {
            get { return _CompMode; }
            set
            {
                if (_CompMode != value)
                {
                    _CompMode = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 噪声抑制器
        /// </summary>
        public static int AnsLever
        {
            get { return _AnsLever; }
            set
            {
                if (_AnsLever != value)
                {
                    _AnsLever = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 系统音调整
        /// </summary>
        public static double Level
        {
            get { return _Level; }
            // Notifies on every assignment. SendToDevice has no case for Level, so nothing is
            // sent.
            set { _Level = value; NotifyChanged(); }
        }

        /// <summary>
        /// 传统比
        /// </summary>
        public static int NearlyPos
        {
            get { return _NearlyPos; }
            set
            {
                if (_NearlyPos != value)
                {
                    // The field is stored before IsMicFar is set. When IsMicFar calls back into
                    // NearlyPos, the value already matches and the recursion stops. NearlyPos=1
                    // sets IsMicFar true, raises the IsMicFar notification, and then raises its
                    // own.
                    _NearlyPos = value;

                    IsMicFar = value == 1 ? true : false;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Flag form of NearlyPos. It relies on the same store-before-callback order as NearlyPos
        /// to avoid endless mutual setting.
        /// </summary>
        public static bool IsMicFar
        {
            get => _IsMicFar;
            set
            {
                if (_IsMicFar != value)
                {
                    _IsMicFar = value;

                    NearlyPos = value ? 1 : 0;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 设备封号
        /// </summary>
        public static int ToneMode
        {
            get { return _ToneMode; }
            set
            {
                // A change sends "dspMode <ToneMode>". A NearlyPos change can also rewrite
                // ToneMode, as handled in SendToDevice.
                if (_ToneMode != value)
                {
                    _ToneMode = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 设备型号
        /// </summary>
        public static string DeviceType
        {
            get { return _DeviceType; }
            // Notifies on every assignment, even when the value is unchanged; the other plain text
            // properties below behave the same way.
            set { _DeviceType = value; NotifyChanged(); }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        public static string SerialNum
        {
            get { return _SerialNum; }
            set { _SerialNum = value; NotifyChanged(); }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public static string SoftwareVer
        {
            get { return _SoftwareVer; }
            // No notification here, so bound views do not see changes made after load.
            set { _SoftwareVer = value; }
        }

        /// <summary>
        /// 版权
        /// </summary>
        public static string CopyRight
        {
            get { return _CopyRight; }
            set { _CopyRight = value; NotifyChanged(); }
        }

        /// <summary>
        /// 固件
        /// </summary>
        public static string Fireware
        {
            get { return _fireWare; }
            set { _fireWare = value; NotifyChanged(); }
        }

        /// <summary>
        /// 软件名称
        /// </summary>
        public static string SoftwareName
        {
            get { return _SoftwareName; }
            set { _SoftwareName = value; NotifyChanged(); }
        }

        /// <summary>
        /// 公司名称
        /// </summary>
        public static string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; NotifyChanged(); }
        }

        /// <summary>
        /// 网址
        /// </summary>
        public static string Website
        {
            get { return _companyWebsite; }
            set { _companyWebsite = value; NotifyChanged(); }
        }

        /// <summary>
        /// 设备锁状态
        /// </summary>
        public static bool LockState
        {
            get { return _lockState; }
            set
            {
                if (_lockState != value)
                {
                    _lockState = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// LED灯状态
        /// </summary>
        public static bool LEDState
        {
            get { return _LEDState; }
            set
            {
                if (_LEDState != value)
                {
                    _LEDState = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 夜间模式
        /// </summary>
        public static bool NightModeState
        {
            get { return _NightModeState; }
            set
            {
                if (_NightModeState != value)
                {
                    _NightModeState = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 当前DSP模式
        /// </summary>
        public static int DspMode
        {
            get { return _DspMode; }
            set
            {
                if (_DspMode != value)
                {
                    // 1 means manual and any other value means auto. The field is stored before
                    // IsAutoMode is set, so IsAutoMode's call back into DspMode finds the value
                    // unchanged and stops.
                    _DspMode = value;
                    IsAutoMode = value == 1 ? false : true;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 是否为自动模式
        /// </summary>
        public static bool IsAutoMode
        {
            get { return _IsAutoMode; }
            set
            {
                // true maps to DspMode 0 and false to DspMode 1, with the same store-first order
                // that stops the two setters from recursing.
                if (_IsAutoMode != value)
                {
                    _IsAutoMode = value;
                    DspMode = value ? 0 : 1;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 升级结果
        /// </summary>
        public static bool UpgradeSuccessfully
        {
            get { return isUpgradeSuccessfully; }
            set { isUpgradeSuccessfully = value; }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public static double MaxValue
        {
            get { return maxValue; }
            set
            {
                // Set by AddUpgradeByte to the packet count, and used as the denominator for
                // Percent and as the final progress number.
                maxValue = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// 当前值
        /// </summary>
        public static double Value
        {
            get { return _Value; }
            set
            {
                _Value = value;

                // Percent is rounded to one decimal. Value 2 with MaxValue 3 gives 66.666, which
                // shows as "66.7%". A MaxValue of 0 gives NaN or Infinity in the text.
                Percent = Math.Round(value / MaxValue * 100, 1).ToString("f1") + "%";
                NotifyChanged();
            }
        }

        /// <summary>
        /// 所占比
        /// </summary>
        public static string Percent
        {
            get { return _Percent; }
            set
            {
                _Percent = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// 是否更改
        /// </summary>
        public static bool IsChanesed
        {
            get { return _IsChanesed; }
            set
            {
                _IsChanesed = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// 视图切换
        /// </summary>
        public static int ViewIndex
        {
            get { return _ViewIndex; }
            set
            {
                if (_ViewIndex != value)
                {
                    _ViewIndex = value;
                    NotifyChanged();
                    // This is invoked without a null check, so a ViewIndexChanged handler must be
                    // attached before ViewIndex first changes.
                    ViewIndexChanged.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// EQ状态修改
        /// </summary>
        [CLSCompliant(false)]
        public static bool[] EQCustom
        {
            get { return _EQCustom; }
            set
            {
                // Only replacing the whole array notifies; changing one element does not.
                _EQCustom = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// 登录状态
        /// </summary>
        public static int LoginState
        {
            get { return _LoginState; }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                _LoginState = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// 录音模式
        /// </summary>
        public static int RecordMode
        {
            get { return _recordMode; }
            set
            {
                if (_recordMode != value)
                {
                    _recordMode = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 录音位深度
        /// </summary>
        public static int InDepth
        {
            get { return _inDepth; }
            set
            {
                if (_inDepth != value)
                {
                    _inDepth = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 录音采样率
        /// </summary>
        public static int InRate
        {
            get { return _inRate; }
            set
            {
                // Notifies and sends on every assignment, even when the value is unchanged.
                _inRate = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        public static string LoadingText
        {
            get { return _LoadingText; }
            set
            {
                _LoadingText = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// 更新过程中
        /// </summary>
        public static string UpdateingText
        {
            get { return _UpdateingText; }
            set
            {
                _UpdateingText = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// EQ值改变了
        /// </summary>
        public static Equalizer_P EQUALIZER
        {
            get
            {
                return _equalizer;
            }
            set
            {
                // A null value is ignored and the current equalizer is kept. A new one raises
                // EqualizerChanged with the equalizer as the sender.
                if (value != null)
                {
                    _equalizer = value;
                    NotifyChanged();
                    EqualizerChanged?.Invoke(value, null);
                }
            }
        }

        /// <summary>
        /// Band index inside EQUALIZER that EQValueChanged_PropertyChanged reads when it builds the
        /// EQ payload. It does not notify.
        /// </summary>
        public static int GdCurrentEqIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 闪避器开始时间
        /// </summary>
        private static double _duckerStartTime = 1;
        public static double DuckerStartTime
        {
            get { return _duckerStartTime; }
            set
            {
                if (_duckerStartTime != value)
                {
                    // DuckerState is switched on before the field is stored. When sending is
                    // active, "setBlock 05 1" therefore goes out before the "setBlock 10 ..."
                    // parameter line; the other ducker setters use the same order.
                    DuckerState = true;
                    _duckerStartTime = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 闪避器持续时间
        /// </summary>
        private static double _duckerHoldTime = 2000;
        public static double DuckerHoldTime
        {
            get { return _duckerHoldTime; }
            set
            {
                if (_duckerHoldTime != value)
                {
                    DuckerState = true;
                    _duckerHoldTime = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 闪避器释放时间
        /// </summary>
        private static double _duckerReleaseTime = 250;
        public static double DuckerReleaseTime
        {
            get { return _duckerReleaseTime; }
            set
            {
                if (_duckerReleaseTime != value)
                {
                    DuckerState = true;
                    _duckerReleaseTime = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 闪避器阈值
        /// </summary>
        private static double _duckerThreshold = -30;
        public static double DuckerThreshold
        {
            get { return _duckerThreshold; }
            set
            {
                if (_duckerThreshold != value)
                {
                    DuckerState = true;
                    _duckerThreshold = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 闪避器增益大小
        /// </summary>
        private static double _duckerGain = 40;
        public static double DuckerGain
        {
            get { return _duckerGain; }
            set
            {
                if (_duckerGain != value)
                {
                    DuckerState = true;
                    _duckerGain = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 限制器持续时间
        /// </summary>
        private static double _limiterHoldTime = 100;
        public static double LimiterHoldTime
        {
            get { return _limiterHoldTime; }
            set
            {
                if (_limiterHoldTime != value)
                {
                    // LimByPass is set to true first, so "setBlock 01 1" precedes the "setBlock 07
                    // ..." parameter line. The other limiter setters use the same order.
                    LimByPass = true;
                    _limiterHoldTime = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 限制器阈值
        /// </summary>
        private static double _limiterThreshold = -3;
        public static double LimiterThreshold
        {
            get { return _limiterThreshold; }
            set
            {
                if (_limiterThreshold != value)
                {
                    LimByPass = true;
                    _limiterThreshold = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 限制器释放时间
        /// </summary>
        private static double _limiterReleaseTime = 250;
        public static double LimiterReleaseTime
        {
            get { return _limiterReleaseTime; }
            set
            {
                if (_limiterReleaseTime != value)
                {
                    LimByPass = true;
                    _limiterReleaseTime = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 限制器开始时间
        /// </summary>
        private static double _limiterStartTime = 1;
        public static double LimiterStartTime
        {
            get { return _limiterStartTime; }
            set
            {
                if (_limiterStartTime != value)
                {
                    LimByPass = true;
                    _limiterStartTime = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 压缩器持续时间
        /// </summary>
        private static double _compHoldTime = 100;
        public static double CompHoldTime
        {
            get { return _compHoldTime; }
            set
            {
                if (_compHoldTime != value)
                {
                    _compHoldTime = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 动态范围是否支持选择
        /// </summary>
        private static bool _CompIsEnabled = true;
        public static bool CompIsEnabled
        {
            get { return _CompIsEnabled; }
            set
            {
                if (_CompIsEnabled != value)
                {
                    _CompIsEnabled = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 压缩器bypass
        /// </summary>
        private static bool _compCustomBypass = false;
        public static bool CompCustomBypass
        {
            get { return _compCustomBypass; }
            set
            {
                // CompIsEnabled is the inverse of this value: bypass on disables choosing a
                // compressor mode. CompIsEnabled has no device command.
                if (_compCustomBypass != value)
                {
                    _compCustomBypass = value;
                    NotifyChanged();
                    CompIsEnabled = !value;
                }
            }
        }


        /// <summary>
        /// 压缩器开始时间
        /// </summary>
        private static double _compStartTime = 1;
        public static double CompStartTime
        {
            get { return _compStartTime; }
            set
            {
                if (_compStartTime != value)
                {
                    _compStartTime = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 压缩器释放时间
        /// </summary>
        private static double _compReleaseTime = 250;
        public static double CompReleaseTime
        {
            get { return _compReleaseTime; }
            set
            {
                if (_compReleaseTime != value)
                {
                    _compReleaseTime = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 压缩器阈值
        /// </summary>
        private static double _compThreshold = 0;
        public static double CompThreshold
        {
            get { return _compThreshold; }
            set
            {
                if (_compThreshold != value)
                {
                    _compThreshold = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// 压缩器压缩比
        /// </summary>
        private static double _compRatio = 1;
        public static double CompRatio
        {
            get { return _compRatio; }
            set
            {
                if (_compRatio != value)
                {
                    _compRatio = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// EQ数据集
        /// </summary>
        public static string[] _EqDataString = new string[] { "0", "0", "200", "0", "1" };
        /// <summary>
        /// Five fields: channel, band, frequency, gain and Q, already scaled to device units.
        /// Assigning the array sends them as a "setBlock 11" line.
        /// </summary>
        public static string[] EqDataString
        {
            get
            {
                return _EqDataString;
            }
            set
            {
                _EqDataString = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the setter's property name, which SendToDevice matches with
        /// nameof. Renaming a property therefore keeps its command mapping. The event is raised
        /// with a null sender.
        /// </summary>
        public static void NotifyChanged([CallerMemberName] string propertyName = "")
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));

            // Sending needs all three conditions: a connection, sending enabled, and no reset in
            // progress. When a device reply is assigned while sending is enabled, the value is
            // echoed back.
            if (DevManager.IsConnected && DevManager.IsSendToDevice && !IsResetDefault)
            {
                SendToDevice(propertyName);
            }
        }

        /// <summary>
        /// 属性发送USB枚举
        /// </summary>
        /// <param name="propertyName"></param>
        private static void SendToDevice(string propertyName)
        {
            // Properties that have no case here are never sent.
            switch (propertyName)
            {
                case nameof(LockState):
                    DevManager.SendValueToDevice($"{DevManager.InfoCmd[CommadMsgType.locked.ToString()]}{(LockState ? " 1" : " 0")}");
                    break;

                case nameof(LEDState):
                    DevManager.SendValueToDevice($"{CommadMsgType.meterMode.ToString()}{(LEDState ? " 1" : " 0")}");
                    break;

                case nameof(NightModeState):
                    DevManager.SendValueToDevice($"{CommadMsgType.dimMode.ToString()}{(NightModeState ? " 1" : " 0")}");
                    break;

                case nameof(DspMode):  //设备模式
                    // Switching to manual (1) sends "dspMode 1" and then asks for the block values
                    // through GetDspBlocks. Auto sends the current ToneMode as the mode.
                    if (DspMode == 1)
                    {
                        DevManager.SendValueToDevice($"{CommadMsgType.dspMode.ToString()} {DspMode}");
                        DevManager.GetDspBlocks();
                    }
                    else
                        DevManager.SendValueToDevice($"{CommadMsgType.dspMode.ToString()} {ToneMode}");
                    break;

                case nameof(MixerValue):  //混音滑块
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 00 {MixerValue}");
                    break;

                case nameof(LimByPass):  //键盘限制器byPass位
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 01 {(LimByPass ? "1" : "0")}");
                    break;

                case nameof(CompMode):  //键盘动态范围
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 02 {CompMode}");
                    break;

                case nameof(NoisegateState):  //噪声门
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 03 {(NoisegateState ? "1" : "0")}");
                    break;

                case nameof(EQMode):  //键盘EQ
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 04 {EQMode}");
                    break;

                case nameof(DuckerState):  //闪避器
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 05 {(DuckerState ? "1" : "0")}");
                    break;

                case nameof(AnsLever):  //噪声门抑制器
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 06 {AnsLever}");
                    break;

                // Any limiter parameter change resends all four values in one line, in the order
                // start, hold, release, threshold, which matches the parsing of block 7.
                case nameof(LimiterStartTime):
                case nameof(LimiterHoldTime):
                case nameof(LimiterReleaseTime):
                case nameof(LimiterThreshold):
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 07 {LimiterStartTime.ToString()} {LimiterHoldTime.ToString()} {LimiterReleaseTime.ToString()} {LimiterThreshold.ToString()}");
                    break;

                case nameof(CompStartTime):
                case nameof(CompHoldTime):
                case nameof(CompReleaseTime):
                case nameof(CompThreshold):
                case nameof(CompRatio):
                case nameof(CompCustomBypass):
                    // The bypass flag goes out as 1 or 0 after the five numbers, matching the
                    // six-field parsing of block 8.
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 08 {CompStartTime.ToString()} {CompHoldTime.ToString()} {CompReleaseTime.ToString()} {CompThreshold.ToString()} {CompRatio.ToString()} {(CompCustomBypass ? 1:0)}");
                    break;

                case nameof(DuckerStartTime):
                case nameof(DuckerHoldTime):
                case nameof(DuckerReleaseTime):
                case nameof(DuckerThreshold):
                case nameof(DuckerGain):
                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 10 {DuckerStartTime.ToString()} {DuckerHoldTime.ToString()} {DuckerReleaseTime.ToString()} {DuckerThreshold.ToString()} {DuckerGain.ToString()}");
                    break;

                case nameof(EqDataString):
                    string str = "";
                    // Joins the fields with single spaces and no trailing space.
                    // "0","2","250","3.5","2.5" becomes "setBlock 11 0 2 250 3.5 2.5".
                    for (int i = 0; i < EqDataString.Length; i++)
                    {
                        if (i < EqDataString.Length - 1)
                            str += $"{EqDataString[i]} ";
                        else
                            str += EqDataString[i];
                    }

                    DevManager.SendValueToDevice($"{CommadMsgType.setBlock.ToString()} 11 {str}");

                    break;

                case nameof(Mute):  //mic静音位
                    DevManager.SendValueToDevice($"{CommadMsgType.micMute.ToString()} {(Mute ? "1" : "0")}");
                    break;

                case nameof(GainValue):  //键盘Mic增益
                    DevManager.SendValueToDevice($"{CommadMsgType.micGain.ToString()} {GainValue}");
                    break;

                case nameof(HeadphoneVolume):  //monitor Mic 增益
                    DevManager.SendValueToDevice($"{CommadMsgType.headphoneGain.ToString()} {HeadphoneVolume.ToString()}");
                    break;

                case nameof(HeadphoneMute):
                    DevManager.SendValueToDevice($"{CommadMsgType.headphoneMute.ToString()} {(HeadphoneMute?"01":"00")}");
                    break;

                case nameof(MixerMute):
                    DevManager.SendValueToDevice($"{CommadMsgType.mixerMute.ToString()} {(MixerMute ? "01":"00")}");
                    break;

                case nameof(ToneMode):  //声调的值
                    DevManager.SendValueToDevice($"{CommadMsgType.dspMode.ToString()} {ToneMode}");
                    break;

                case nameof(NearlyPos):  //传统/麦远近区别
                    // NearlyPos 0 maps ToneMode 5, 6 and 7 down to 2, 3 and 4, and 1 maps them up
                    // again. Each remap assigns ToneMode, which sends its own dspMode command.
                    // Tone modes outside these pairs stay unchanged and nothing is sent for
                    // NearlyPos itself.
                    if (NearlyPos == 0)
                    {
                        switch (ToneMode)
                        {
                            case 5:
                                ToneMode = 2;
                                break;
                            case 6:
                                ToneMode = 3;
                                break;
                            case 7:
                                ToneMode = 4;
                                break;
                        }
                    }
                    else
                    {
                        switch (ToneMode)
                        {
                            case 2:
                                ToneMode = 5;
                                break;
                            case 3:
                                ToneMode = 6;
                                break;
                            case 4:
                                ToneMode = 7;
                                break;
                        }
                    }
                    break;

                case nameof(RecordMode):  //录音模式
                    DevManager.SendValueToDevice($"{CommadMsgType.recordMode.ToString()} {RecordMode}");
                    break;

                case nameof(InDepth):  //录音位深度
                    // Index 1 is sent as 24 and anything else as 16. For the sample rate below, 1
                    // is 48000 and anything else 44100.
                    DevManager.SendValueToDevice($"{CommadMsgType.inDepth.ToString()} {(InDepth==1?24:16)}");
                    break;

                case nameof(InRate):  //录音采样率
                    DevManager.SendValueToDevice($"{CommadMsgType.inRate.ToString()} {(InRate==1?48000:44100)}");
                    break;
            }
        }

        /// <summary>
        /// 初始化动态范围
        /// </summary>
        public static void InitComp()
        {
            // The values match the field initializers. CompCustomBypass = false also sets
            // CompIsEnabled true when it changes.
            CompStartTime = 1;
            CompHoldTime = 100;
            CompReleaseTime = 250;
            CompThreshold = 0;
            CompRatio = 1;
            CompCustomBypass = false;
        }

        /// <summary>
        /// 初始化闪避器
        /// </summary>
        public static void InitDucker()
        {
            // A changed ducker value switches DuckerState on, so DuckerState = false must come
            // last for the ducker to end up off.
            DuckerStartTime = 1;
            DuckerHoldTime = 2000;
            DuckerReleaseTime = 250;
            DuckerThreshold = -30;
            DuckerGain = 40;
            DuckerState = false;
        }

        /// <summary>
        /// 获取公司配置文件
        /// </summary>
        public static void GetACompanyConfig()
        {
            XmlDocument xml = ConfigFileWriteReader.ReadConfig(PathUrl);

            Website = xml.SelectSingleNode(XmlElementName.Company.ToString()).SelectSingleNode(XmlElementName.WebSites.ToString()).InnerText;
            foreach (XmlNode item in xml.SelectSingleNode(XmlElementName.Company.ToString()).SelectSingleNode(XmlElementName.CompanyInfos.ToString()).ChildNodes)
            {
                XmlElement eleVersion = (XmlElement)item;
                if (eleVersion.Attributes[XmlElementName.LanguageCode.ToString()].InnerText == Seeker.Configuration.SysConfiguration.LangCode)
                {
                    SoftwareName = eleVersion.Attributes[XmlElementName.SoftwareName.ToString()].InnerText;
                    CompanyName = eleVersion.Attributes[XmlElementName.CompanyName.ToString()].InnerText;
                    CopyRight = eleVersion.Attributes[XmlElementName.CopyRight.ToString()].InnerText;
                    break;
                }
            }
        }

        /// <summary>
        /// xml函数存储的元素
        /// </summary>
        public enum XmlElementName : int
        {
            /// <summary>
            /// Member names double as XML element and attribute names through ToString, so renaming
            /// a member changes the names looked up in the file.
            /// </summary>
            Company = 0,    //公司信息
            WebSites = 1,  //公司网址
            CompanyInfos = 2,   //公司所有版本信息
            CompanyInfo = 3,   //公司版本信息
            LanguageCode = 4,  //语言缩写
            SoftwareName = 5,   //程序名称
            CompanyName = 6,   //公司名称
            CopyRight = 7,    //版权
        }
    }
}
