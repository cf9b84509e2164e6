using Seeker.Configuration;
using System;
using System.Windows;
using System.Windows.Controls;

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
        }
        /// <summary>
        /// Unchecked shows Near and checked shows Far, so the unchecked state stands for a near
        /// microphone. Labels stay empty until this first runs.
        /// </summary>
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
