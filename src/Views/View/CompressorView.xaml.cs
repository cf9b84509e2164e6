/*
 * Handles the compressor settings panel. It relabels its controls whenever LanguageConfig raises
 * LanguageChanged, and it forwards its two buttons to static delegates on MainViewMode instead of
 * changing any parameters itself.
 */
using Seeker.Configuration;
using Seeker.Core;
using Seeker.Views.MainViewMode;
using System;
using System.Windows.Input;

namespace Seeker.Views.View
{
    /// <summary>
    /// CompressorView.xaml 的交互逻辑
    /// </summary>
    public partial class CompressorView : System.Windows.Controls.UserControl
    {
        public CompressorView()
        {
            InitializeComponent();
            initEventHandle();
        }

        private void initEventHandle()
        {
            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            btn_save.PreviewMouseLeftButtonDown += Btn_save_PreviewMouseLeftButtonDown;
            LanguageConfig.LanguageChanged += LanguageChanged;
        }

        private void LanguageChanged(object sender, EventArgs e)
        {
            this.lbl_custom_comp.Content = LanguageConfig.CusCompressor[LanguageConfig.Code];
            this.lbl_start_time.Content = LanguageConfig.StartupTime[LanguageConfig.Code];
            this.lbl_release_time.Content = LanguageConfig.ReleaseTime[LanguageConfig.Code];
            this.lbl_ratio.Content = LanguageConfig.Ratio[LanguageConfig.Code];
            this.lbl_threshold.Content = LanguageConfig.Threshold[LanguageConfig.Code];
            this.btn_save.Content= LanguageConfig.Apply[LanguageConfig.Code];
            this.btn_reset.Content= LanguageConfig.Reset[LanguageConfig.Code];
        }

        /// <summary>
        /// Apply only asks for the DSP settings view to close, passing null for both sender and
        /// args; because of the ?. operator, nothing happens when no handler is attached.
        /// </summary>
        private void Btn_save_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainViewMode.MainViewMode.ExitDspSetView?.Invoke(null, null);
        }

        /// <summary>
        /// CompReset travels in the sender slot, and it is the only thing that sets this call apart
        /// from the ducker panel's reset, which sends DuckerReset.
        /// </summary>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainViewMode.MainViewMode.ResetDspParamter?.Invoke(DevManager.ResetParamterType.CompReset, null);
        }
    }
}
