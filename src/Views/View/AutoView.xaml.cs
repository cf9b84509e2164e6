/*
 * Drives the tone choice on the auto panel. Each of the three tone labels holds a base code in its
 * Tag, and the chosen code is stored in MainViewMode.ToneMode, raised by 3 when the microphone is
 * set to far. A click writes ToneMode, MainViewMode's static change notification calls
 * MarkToneMode back, and MarkToneMode bolds the matching label; the click handler never sets the
 * bold itself.
 */
using Seeker.Configuration;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Seeker.Views.View
{
    /// <summary>
    /// AutoView.xaml 的交互逻辑
    /// </summary>
    public partial class AutoView : UserControl
    {
        public AutoView()
        {
            InitializeComponent();
            initEventHandle();
        }
        private void initEventHandle()
        {
            LanguageConfig.LanguageChanged += LanguageChanged;
            MainViewMode.MainViewMode.StaticPropertyChanged += MainViewMode_StaticPropertyChanged;
            // Marks the tone already stored before any change event arrives.
            MarkToneMode();
        }

        /// <summary>
        /// Picks the tone: 2, 3, 4 near and 5, 6, 7 far.
        /// </summary>
        private void Tone_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The Tag must parse as an integer or int.Parse throws; for example, tag 3 gives 6
            // with the far mic and 3 with the near mic.
            MainViewMode.MainViewMode.ToneMode = int.Parse(((Label)sender).Tag.ToString()) + (MainViewMode.MainViewMode.IsMicFar ? 3 : 0);
        }

        private void MainViewMode_StaticPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MainViewMode.MainViewMode.ToneMode))
                MarkToneMode();
        }

        /// <summary>
        /// 标记当前音色
        /// </summary>
        private void MarkToneMode()
        {
            // A label is bold when ToneMode equals its tag in either range, so ToneMode 6 bolds
            // the tag-3 label; every other label is set back to normal.
            foreach (Label label in new[] { lbl_low, lbl_nartrue, lbl_bright })
            {
                int tone = int.Parse(label.Tag.ToString());
                label.FontWeight = MainViewMode.MainViewMode.ToneMode == tone || MainViewMode.MainViewMode.ToneMode == tone + 3 ? FontWeights.Bold : FontWeights.Normal;
            }
        }
        private void LanguageChanged(object sender, EventArgs e)
        {
            this.lbl_near_far.Content = LanguageConfig.MicNearlyFar[LanguageConfig.Code];
            this.chk_NearFar.UncheckText = LanguageConfig.Near[LanguageConfig.Code];
            this.chk_NearFar.CheckText = LanguageConfig.Far[LanguageConfig.Code];
            this.lbl_timbre.Content = LanguageConfig.Timbre[LanguageConfig.Code];
            this.lbl_low.Content = LanguageConfig.LowDeep[LanguageConfig.Code];
            this.lbl_nartrue.Content = LanguageConfig.Nature[LanguageConfig.Code];
            this.lbl_bright.Content = LanguageConfig.Bright[LanguageConfig.Code];
        }
    }
}
