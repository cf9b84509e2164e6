using Seeker.Core;
using Seeker.USBLib;
using Seeker.Views.MainViewMode;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace Seeker.Tests
{
    public class DeviceLinkTests : TestDevice
    {
        [Fact]
        public void SettingsReachTheDevice()
        {
            MainViewMode.GainValue = 0;
            MainViewMode.MixerValue = 15;
            MainViewMode.HeadphoneMute = false;
            MainViewMode.IsAutoMode = true;
            MainViewMode.InitLimiter();
            OpenDevice();

            MainViewMode.GainValue = 12;
            MainViewMode.MixerValue = 20;
            MainViewMode.HeadphoneMute = true;
            MainViewMode.IsAutoMode = false;
            MainViewMode.LimiterThreshold = -6;

            var expected = new List<string> { "micGain 12", "setBlock 00 20", "headphoneMute 01", "dspMode 1" };
            expected.AddRange(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 10 }.Select(d => $"getBlock {d}"));
            expected.Add("setBlock 01 1");
            expected.Add("setBlock 07 1 100 250 -6");
            Assert.Equal(expected, Sent());
            Assert.True(MainViewMode.LimByPass);
        }

        [Fact]
        public void NothingIsWrittenWhileNoDeviceIsConnected()
        {
            OpenDevice(connected: false);
            MainViewMode.GainValue = MainViewMode.GainValue + 1;
            Assert.Empty(Sent());
        }

        [Fact]
        public void GainIsClampedToItsRange()
        {
            OpenDevice();
            MainViewMode.GainValue = 40;
            MainViewMode.GainValue = -5;
            Assert.Equal(new[] { "micGain 36", "micGain 0" }, Sent());
        }

        [Fact]
        public void RepliesReachTheViewModelAndAreNotSentBack()
        {
            MainViewMode.InitLimiter();
            OpenDevice();

            Reply("micGain 20");
            Reply("dspMode 6");
            Reply("getBlock 07 2 150 300 -9");
            Reply("getBlock 07 5 5");
            Reply("lock 1");

            Assert.Equal(20, MainViewMode.GainValue);
            Assert.True(MainViewMode.IsAutoMode);
            Assert.True(MainViewMode.IsMicFar);
            Assert.Equal(6, MainViewMode.ToneMode);
            Assert.Equal(new[] { 2.0, 150, 300, -9 }, new[] { MainViewMode.LimiterStartTime, MainViewMode.LimiterHoldTime, MainViewMode.LimiterReleaseTime, MainViewMode.LimiterThreshold });
            Assert.True(MainViewMode.LockState);
            Assert.Empty(Sent());
        }

        [Fact]
        public void NearFarSwitchShiftsTheToneMode()
        {
            OpenDevice();
            Reply("dspMode 3");
            Assert.False(MainViewMode.IsMicFar);

            MainViewMode.IsMicFar = true;
            Assert.Equal(6, MainViewMode.ToneMode);
            Assert.Equal(new[] { "dspMode 6" }, Sent());
        }

        [Fact]
        public void FirstReplyLogsInAndAReadFailureLogsOut()
        {
            OpenDevice(connected: false);
            Reply("fwVersion 1.2.3");
            Assert.True(DevManager.IsConnected);
            Assert.Equal(2, MainViewMode.LoginState);
            Assert.Equal("1.2.3", MainViewMode.Fireware);

            Reply("micGain 20");
            DevManager.ReceiveReport();

            Assert.False(DevManager.IsConnected);
            Assert.Null(USBLib.USBHID.Instance.hidDevice);
            Assert.Equal(0, MainViewMode.LoginState);
            Assert.Equal("--", MainViewMode.Fireware);
            Assert.Equal(0, MainViewMode.GainValue);
            Assert.Equal(15, MainViewMode.MixerValue);
        }

        [Fact]
        public void HidCapsMatchTheNativeLayout()
        {
            // HidP_GetCaps fills 64 bytes, and the counts start after 10 length bytes and 34
            // reserved ones.
            Assert.Equal(64, Marshal.SizeOf(typeof(HIDP_CAPS)));
            Assert.Equal(44, (int)Marshal.OffsetOf(typeof(HIDP_CAPS), "NumberLinkCollectionNodes"));
        }

        [Fact]
        public void DeviceInfoQueriesEveryStatusAndBlock()
        {
            OpenDevice(connected: false);
            DevManager.GetDeviceInfo();
            var expected = new List<string> { "fwVersion", "serialNum", "dspMode", "micGain", "micMute", "headphoneGain",
                "headphoneMute", "mixerMute", "meterMode", "dimMode", "lock", "recordMode", "inRate", "inDepth" };
            expected.AddRange(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 10 }.Select(d => $"getBlock {d}"));
            Assert.Equal(expected, Sent());
        }

        [Fact]
        public void ResetRestoresDefaultsWithOneCommand()
        {
            OpenDevice();
            MainViewMode.CompRatio = 4;
            MainViewMode.CompThreshold = -20;
            int before = Sent().Count;

            MainViewMode.ResetDspParamter.Invoke(DevManager.ResetParamterType.CompReset, null);

            Assert.Equal(1.0, MainViewMode.CompRatio);
            Assert.Equal(0.0, MainViewMode.CompThreshold);
            Assert.Equal(new[] { "reset compressor" }, Sent().Skip(before));

            MainViewMode.DuckerGain = 10;
            Assert.True(MainViewMode.DuckerState);
            before = Sent().Count;
            MainViewMode.ResetDspParamter.Invoke(DevManager.ResetParamterType.DuckerReset, null);
            Assert.Equal(40.0, MainViewMode.DuckerGain);
            Assert.False(MainViewMode.DuckerState);
            Assert.Equal(new[] { "reset ducking" }, Sent().Skip(before));

            MainViewMode.GainValue = 30;
            before = Sent().Count;
            MainViewMode.ResetDspParamter.Invoke(DevManager.ResetParamterType.FactoryReset, null);
            Assert.Equal(0, MainViewMode.GainValue);
            Assert.Equal(new[] { "reset all" }, Sent().Skip(before));
        }
    }
}
