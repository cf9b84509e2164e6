/*
 * Code-behind for the limiter settings panel. Its reset and apply buttons only raise the static
 * delegates on MainViewMode: ResetDspParamter with LimiterReser, and ExitDspSetView. A
 * LanguageConfig subscription relabels the controls. No limiter values are read from or written to
 * the controls here.
 */
using Seeker.Configuration;
using Seeker.CustomControl;
using Seeker.Views.MainViewMode;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Seeker.Views.View
{
    /// <summary>
    /// LimiterView.xaml 的交互逻辑
    /// </summary>
    public partial class LimiterView : UserControl
    {
        public LimiterView()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent, because the named controls exist
            // only after it runs. Labels keep their XAML text until LanguageChanged first fires.
            initEventHandle();
        }

        /// <summary>
        /// 初始化事件句柄
        /// </summary>
        private void initEventHandle()
        {
            this.btn_reset.PreviewMouseLeftButtonDown += this.Btn_reset_PreviewMouseLeftButtonDown;
            this.btn_save.PreviewMouseLeftButtonDown += this.Btn_save_PreviewMouseLeftButtonDown;
            LanguageConfig.LanguageChanged += this.LanguageChanged;
        }

        /// <summary>
        /// 重置参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The ?. makes the click do nothing when no handler is set. The second argument is
            // null for this reset type.
            MainViewMode.MainViewMode.ResetDspParamter?.Invoke(Core.DevManager.ResetParamterType.LimiterReser, null);
        }

        /// <summary>
        /// 更换语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageChanged(object sender, EventArgs e)
        {
            // Each string table is indexed by the current LanguageConfig.Code. The attack label
            // takes the StartupTime entry.
            this.lbl_cus_limiter.Content = LanguageConfig.CusLimiter[LanguageConfig.Code];
            this.lbl_release.Content = LanguageConfig.ReleaseTime[LanguageConfig.Code];
            this.lbl_threshold.Content = LanguageConfig.Threshold[LanguageConfig.Code];
            this.btn_save.Content = LanguageConfig.Apply[LanguageConfig.Code];
            this.btn_reset.Content = LanguageConfig.Reset[LanguageConfig.Code];
            this.lbl_attack.Content = LanguageConfig.StartupTime[LanguageConfig.Code];
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_save_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only raises ExitDspSetView with a null sender and null args. Nothing is read from
            // the controls at this point.
            MainViewMode.MainViewMode.ExitDspSetView?.Invoke(null, null);
        }
    }
}
