/*
 * Shows the about panel: product, firmware, device and company labels, a website link, and a help
 * link that opens a local PDF. The constructor wires the handlers once. The labels get their text
 * only when LanguageConfig raises LanguageChanged, and each one is read from a per-language table
 * indexed by LanguageConfig.Code. Hovering the help label changes the cursor for the whole view.
 */
using Seeker.Configuration;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;

namespace Seeker.Views.View
{
    /// <summary>
    /// AboutView.xaml 的交互逻辑
    /// </summary>
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
            initEventHandle();
        }
        private void initEventHandle()
        {
            this.lbl_help.PreviewMouseLeftButtonDown += LabelHelp_PreviewMouseLeftButtonDown;
            this.lbl_help.MouseEnter += Lbl_help_MouseEnter;
            this.lbl_help.MouseLeave += Lbl_help_MouseLeave;
            LanguageConfig.LanguageChanged += LanguageChanged;
        }

        private void Lbl_help_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The cursor is set on the view itself, not on the label, so MouseLeave must restore Arrow
        /// or the hand stays over the rest of the panel.
        /// </summary>
        private void Lbl_help_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void LanguageChanged(object sender, EventArgs e)
        {
            this.lbl_softname.Content = LanguageConfig.SoftwareName[LanguageConfig.Code];
            this.lbl_softver.Content = LanguageConfig.SoftwareVersion[LanguageConfig.Code];
            this.lbl_warever.Content = LanguageConfig.FirmwareVersion[LanguageConfig.Code];
            this.lbl_wareserial.Content = LanguageConfig.SerialNumber[LanguageConfig.Code];
            this.lbl_devtype.Content = LanguageConfig.DeviceModel[LanguageConfig.Code];
            this.lbl_companyright.Content = LanguageConfig.CopyRight[LanguageConfig.Code];
            this.lbl_website.Content = LanguageConfig.Website[LanguageConfig.Code];
            this.lbl_companyname.Content = LanguageConfig.CompanyName[LanguageConfig.Code];
            this.lbl_HepFile.Content = LanguageConfig.HelpFile[LanguageConfig.Code];
        }

        /// <summary>
        /// Opens the address held in MainViewMode.Website with Process.Start; a null address does
        /// nothing.
        /// </summary>
        private void Label_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Views.MainViewMode.MainViewMode.Website != null)
                Process.Start(Views.MainViewMode.MainViewMode.Website);
        }

        private void LabelHelp_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The zh-CN code uses plain help.pdf and any other code gets a suffixed name, so en-US
            // gives help_en-US.pdf; both are looked up under the working directory.
            string path = Environment.CurrentDirectory + @"\help.pdf";
            if (SysConfiguration.LangCode != "zh-CN")
                path = Environment.CurrentDirectory + @"\help_" + SysConfiguration.LangCode + ".pdf";
            // A missing file is ignored rather than passed to Process.Start.
            if (path != string.Empty && File.Exists(path))
                Process.Start(path);
        }
    }
}
