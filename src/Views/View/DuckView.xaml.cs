/*
 * Handles the ducker settings panel in the same way as the compressor panel. Its text comes from
 * LanguageConfig on each LanguageChanged event. Apply and Reset are forwarded through
 * MainViewMode's static delegates, which leaves the parameter work to whatever handles them.
 */
using Seeker.Configuration;
using Seeker.Core;
using Seeker.Views.MainViewMode;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Seeker.Views.View
{
    /// <summary>
    /// DuckView.xaml 的交互逻辑
    /// </summary>
    public partial class DuckView : UserControl
    {
        public DuckView()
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
            this.lbl_cus_ducker.Content = LanguageConfig.CusDucker[LanguageConfig.Code];
            this.lbl_release.Content=LanguageConfig.ReleaseTime[LanguageConfig.Code];
            // The threshold caption joins the translated Mic and Threshold words with no
            // separator, so any spacing must come from the table entries.
            this.lbl_threshold.Content = LanguageConfig.Mic[LanguageConfig.Code] + LanguageConfig.Threshold[LanguageConfig.Code];
            this.lbl_start.Content=LanguageConfig.StartupTime[LanguageConfig.Code];
            this.lbl_hold.Content=LanguageConfig.HoldTime[LanguageConfig.Code];
            this.btn_save.Content= LanguageConfig.Apply[LanguageConfig.Code];
            this.btn_reset.Content= LanguageConfig.Reset[LanguageConfig.Code];
            this.lbl_duck_gain.Content = LanguageConfig.duckerGain[LanguageConfig.Code];
        }

        private void Btn_save_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainViewMode.MainViewMode.ExitDspSetView?.Invoke(null, null);
        }

        /// <summary>
        /// Sends DuckerReset as the sender; if no handler is attached to ResetDspParamter, the
        /// click has no effect.
        /// </summary>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainViewMode.MainViewMode.ResetDspParamter?.Invoke(DevManager.ResetParamterType.DuckerReset, null);
        }
    }
}
