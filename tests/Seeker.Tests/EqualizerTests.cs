using Seeker.Core;
using Seeker.Views.MainViewMode;
using Xunit;

namespace Seeker.Tests
{
    public class EqualizerTests : TestDevice
    {
        [Fact]
        public void EditingABandReachesTheDevice()
        {
            MainViewMode.EQUALIZER = MainViewMode.Equalizer_s[0];
            MainViewMode.GdCurrentEqIndex = 2;
            var band = MainViewMode.Equalizer_s[0].EQFilter[2];
            band.Freq.Value = 12505;
            band.QValue.Value = 141;
            band.Gain.Value = 0;
            OpenDevice();

            band.Gain.Value = -35;

            Assert.Equal(new[] { "setBlock 11 0 2 1250.5 -3.5 1.41" }, Sent());
        }

        [Fact]
        public void BlockElevenReplySetsTheBand()
        {
            OpenDevice();
            Reply("getBlock 11 1 2 1000.5 3 2.5");

            var band = MainViewMode.Equalizer_s[1].EQFilter[2];
            Assert.Equal(10005u, band.Freq.Value);
            Assert.Equal(30, band.Gain.Value);
            Assert.Equal(250, band.QValue.Value);
            Assert.Empty(Sent());
        }

        [Fact]
        public void QValueIsHeldAtItsMaximum()
        {
            var band = MainViewMode.Equalizer_s[3].EQFilter[0];
            band.QValue.Value = 700;
            Assert.Equal(600, band.QValue.Value);
            band.QValue.Value = 250;
        }

        [Fact]
        public void ResetRestoresTheSelectedEqualiserOrAll()
        {
            MainViewMode.Equalizer_s[0].EQFilter[1].Gain.Value = 60;
            MainViewMode.Equalizer_s[2].EQFilter[4].Freq.Value = 777;
            MainViewMode.EQUALIZER = MainViewMode.Equalizer_s[2];
            OpenDevice();

            MainViewMode.ResetDspParamter.Invoke(DevManager.ResetParamterType.EqReset, null);

            Assert.Equal(MainViewMode.freq[4], MainViewMode.Equalizer_s[2].EQFilter[4].Freq.Value);
            Assert.Equal(60, MainViewMode.Equalizer_s[0].EQFilter[1].Gain.Value);
            Assert.Equal(new[] { "reset EQ3" }, Sent());

            MainViewMode.ResetDspParamter.Invoke(DevManager.ResetParamterType.FactoryReset, null);
            Assert.Equal(0, MainViewMode.Equalizer_s[0].EQFilter[1].Gain.Value);
            MainViewMode.EQUALIZER = MainViewMode.Equalizer_s[0];
        }
    }
}
