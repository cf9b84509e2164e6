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
    /// ManualView.xaml 的交互逻辑
    /// </summary>
    public partial class ManualView : UserControl
    {
        public ManualView()
        {
            InitializeComponent();
            this.initEventHandle();
            // IsHaveCustom is read once here, so these four settings buttons do not show or hide
            // if it changes after the view is built.
            this.btn_comp.Visibility = MainViewMode.MainViewMode.IsHaveCustom ? Visibility.Visible : Visibility.Collapsed;
            this.btn_ducker.Visibility = MainViewMode.MainViewMode.IsHaveCustom ? Visibility.Visible : Visibility.Collapsed;
            this.btn_limiter.Visibility = MainViewMode.MainViewMode.IsHaveCustom ? Visibility.Visible : Visibility.Collapsed;
            this.btn_peq.Visibility = MainViewMode.MainViewMode.IsHaveCustom ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化事件句柄
        /// </summary>
        private void initEventHandle()
        {
            // Labels keep their XAML text until LanguageChanged is raised.
            LanguageConfig.LanguageChanged += this.LanguageChanged;
        }

        /// <summary>
        /// 语言改变处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageChanged(object sender, EventArgs e)
        {
            this.lbl_audio_control.Content = LanguageConfig.AudioControl[LanguageConfig.Code];
            this.lbl_ducker.Content = LanguageConfig.Ducker[LanguageConfig.Code];
            this.lbl_limiter.Content = LanguageConfig.Limiter[LanguageConfig.Code];
            this.lbl_eq.Content = LanguageConfig.Equalizer[LanguageConfig.Code];
            this.lbl_comp.Content = LanguageConfig.Compressor[LanguageConfig.Code];
            this.lbl_flat.Content = LanguageConfig.Flat[LanguageConfig.Code];
            this.lbl_hPass.Content = LanguageConfig.HPass[LanguageConfig.Code];
            this.lbl_highten.Content = LanguageConfig.Highten[LanguageConfig.Code];
            this.lbl_hp.Content = LanguageConfig.HP[LanguageConfig.Code];
            this.lbl_off.Content = LanguageConfig.Off[LanguageConfig.Code];
            this.lbl_light.Content = LanguageConfig.Light[LanguageConfig.Code];
            this.lbl_medium.Content = LanguageConfig.Medium[LanguageConfig.Code];
            this.lbl_heavy.Content = LanguageConfig.Heavy[LanguageConfig.Code];
            // The custom preset labels share one translated word with a fixed number suffix, so
            // only the word changes with the language.
            this.lbl_eq_cus1.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 1";
            this.lbl_eq_cus2.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 2";
            this.lbl_eq_cus3.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 3";
            this.lbl_eq_cus4.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 4";
        }

        /// <summary>
        /// 切换视图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Set_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Tag in the XAML holds the target view index: 4 compressor, 5 ducker, 6 limiter, 7
            // equaliser. int.Parse throws if a Tag is not a number, and a sender that is not a
            // Button gives a NullReferenceException. The XAML wires this to
            // PreviewMouseLeftButtonUp despite the name.
            MainViewMode.MainViewMode.ViewIndex = int.Parse((sender as Button).Tag.ToString());
        }
    }
}
