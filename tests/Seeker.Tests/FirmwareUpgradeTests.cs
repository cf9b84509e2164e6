using Seeker.Core;
using Seeker.Views.MainViewMode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

namespace Seeker.Tests
{
    public class FirmwareUpgradeTests : TestDevice
    {
        private static byte[] Firmware()
        {
            byte[] image = new byte[1000];
            for (int i = 0; i < image.Length; i++)
                image[i] = (byte)(i * 7);
            return image;
        }

        [Fact]
        public void Crc16IsModbus()
        {
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0x4B37, DataPack.CalCRC16(check, (ushort)check.Length));
            Assert.Equal(0xFFFF, DataPack.CalCRC16(check, 0));
        }

        [Fact]
        public void ImageIsSplitIntoCheckedPackets()
        {
            MainViewMode.upgradeQueue.Clear();
            MainViewMode.updateBytes = Firmware();
            MainViewMode.AddUpgradeByte();

            List<byte[]> packets = MainViewMode.upgradeQueue.ToList();
            MainViewMode.upgradeQueue.Clear();
            Assert.Equal(20, packets.Count);
            Assert.Equal(20, MainViewMode.MaxValue);
            for (int i = 0; i < packets.Count; i++)
            {
                byte[] p = packets[i];
                Assert.Equal(64, p.Length);
                Assert.Equal(1000u, BitConverter.ToUInt32(p, 2));
                Assert.Equal((uint)(i * 51), BitConverter.ToUInt32(p, 6));
                int valid = i < 19 ? 51 : 31;
                Assert.Equal(valid, p[10]);
                Assert.Equal(Firmware().Skip(i * 51).Take(valid), p.Skip(11).Take(valid));
                Assert.Equal(DataPack.CalCRC16(p, 62), BitConverter.ToUInt16(p, 62));
            }
        }

        [Fact]
        public void HandshakeSendsEachPacketOnTheDevicesEcho()
        {
            var results = new List<bool>();
            EventHandler handler = (s, e) => results.Add((bool)s);
            MainViewMode.UpGradeHandle += handler;
            try
            {
                MainViewMode.SetTimer(true);
                MainViewMode.updateBytes = Firmware();
                MainViewMode.AddUpgradeByte();
                byte[][] packets = MainViewMode.upgradeQueue.ToArray();
                OpenDevice();

                Reply("update start");
                Assert.Equal(packets[0], SentReports().Last().Skip(1).Take(64));
                for (int i = 1; i < 20; i++)
                {
                    Reply($"update {i}");
                    Assert.Equal(packets[i], SentReports().Last().Skip(1).Take(64));
                }
                Assert.Equal("100.0%", MainViewMode.Percent);
                Reply("update 20");
                Assert.Equal("update end", Sent().Last());

                Reply("update ok");
                Assert.Equal(new[] { true }, results);
                Assert.Empty(MainViewMode.upgradeQueue);

                MainViewMode.AddUpgradeByte();
                Reply("update fail");
                Assert.Equal(new[] { true, false }, results);
                Assert.Empty(MainViewMode.upgradeQueue);
            }
            finally
            {
                MainViewMode.UpGradeHandle -= handler;
            }
        }
    }
}
