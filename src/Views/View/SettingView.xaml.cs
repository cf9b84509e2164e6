/*
 * Ties the language combo box to LanguageConfig.Code and SysConfiguration.LangCode. It relabels
 * this view's controls whenever LanguageConfig raises LanguageChanged.
 */
using Seeker.Configuration;
using System.Windows.Controls;
using static Seeker.Configuration.SysConfiguration;

namespace Seeker.Views.View
{
    /// <summary>
    /// SettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView : UserControl
    {
        public SettingView()
        {
            InitializeComponent();
            LanguageConfig.LanguageChanged += LanguageChanged;
            cbox_lang.SelectionChanged += Cbox_lang_SelectionChanged;
        }
        void LanguageChanged(object sender, System.EventArgs e)
        {
            // Keeps the combo box in step when the language changes elsewhere. Setting
            // SelectedIndex raises SelectionChanged, which writes the same Code back.
            cbox_lang.SelectedIndex = LanguageConfig.Code;
            lbl_theme.Content = LanguageConfig.ThemeColor[LanguageConfig.Code];
            lbl_lang.Content = LanguageConfig.LanSet[LanguageConfig.Code];
            lbl_led.Content = LanguageConfig.RealTimelevel[LanguageConfig.Code];
            lbl_night.Content = LanguageConfig.NightMode[LanguageConfig.Code];
            chk_mode.UncheckText = LanguageConfig.DarkMode[LanguageConfig.Code];
            chk_mode.CheckText = LanguageConfig.BrightMode[LanguageConfig.Code];
            lang_chs.Content = LanguageConfig.CNS[LanguageConfig.Code];
            lang_cht.Content = LanguageConfig.CHT[LanguageConfig.Code];
            lang_english.Content = LanguageConfig.ENG[LanguageConfig.Code];
        }

        private void Cbox_lang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maps index to culture: 0 gives zh-CN and 2 gives zh-CHT. Every other index,
            // including 1 and -1 when nothing is selected, gives en-US.
            LanguageConfig.Code = cbox_lang.SelectedIndex;
            if (LanguageConfig.Code == 0) { SysConfiguration.LangCode = "zh-CN"; }
            else if (LanguageConfig.Code == 2) { SysConfiguration.LangCode = "zh-CHT"; }
            else { SysConfiguration.LangCode = "en-US"; }
        }
    }

}
