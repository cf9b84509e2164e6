/*
 * Displays one saved scene preset: its name, a read-only summary of DSP settings parsed from an
 * XML node, and four toggle buttons that pick one action panel (download, rename, delete,
 * details). Setting xnl, or a language change while a node is set, rebuilds the summary labels.
 * Confirming rename or delete changes no data here; the control sets _ModifyType, plus presetName
 * for rename, and raises Scene_Changed for its owner. Confirming download calls
 * SceneConfiguration.DownLoadFile with presetKey and runs a timer that advances the progress bar,
 * then after 120 ticks re-enables the buttons and clears the toggles.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using Seeker.Configuration;

namespace Seeker.CustomControl
{
    /// <summary>
    /// Interaction logic for Scene.xaml
    /// </summary>
    public partial class Scene : UserControl
    {
        //这个定时器很重要
        System.Windows.Forms.Timer Timer;
        /// <summary>
        /// Ticks since the download started; StopTimer zeroes it so each download restarts the
        /// count.
        /// </summary>
        int DataCount = 0;

        /// <summary>
        /// Key handed to SceneConfiguration.DownLoadFile when the download is confirmed.
        /// </summary>
        public string presetKey = "";
        /// <summary>
        /// Copied into the name fields by init; a rename that passes the duplicate check overwrites
        /// it with the new text before Scene_Changed fires.
        /// </summary>
        public string presetName = "";

        /// <summary>
        /// Tells Scene_Changed handlers which action was confirmed; it keeps its last value between
        /// events.
        /// </summary>
        public SceneConfiguration.ModifyTyep _ModifyType = SceneConfiguration.ModifyTyep.Rename;
        public string PresetKey = string.Empty;

        /// <summary>
        /// Raised with null event args; the sender carries _ModifyType and, for rename, the new
        /// presetName.
        /// </summary>
        public EventHandler Scene_Changed;
        public Scene()
        {
            InitializeComponent();
            // Array order fixes each button's index: initEventHandle stores it in Tag and
            // Changed_Btn_Checked uses it, so this must be built before initEventHandle runs.
            toggleButtons = new ToggleButton[]
            {
                btn_upload,
                btn_rename,
                btn_delete,
                btn_info,
            };
            initEventHandle();
            // Fills captions and tooltips in the current language; xnl is still null here, so the
            // settings summary is skipped.
            LanguageChanged(null, null);
            // A Windows Forms timer raises Tick on the thread that created it, so the handler can
            // update the progress bar directly.
            Timer = new System.Windows.Forms.Timer();
            Timer.Enabled = false;
            Timer.Interval = 5;
            Timer.Tick += Timer_Tick;

        }
        void Timer_Tick(object sender, EventArgs e)
        {
            // StartTimer sets Maximum to 100 and WPF coerces Value to that range, so the bar stays
            // full for the ticks beyond 100 until the cap resets it.
            DataCount++;
            pro.Value += 1;

            // The 121st tick stops the timer, nominally about 0.6 s at a 5 ms interval, longer in
            // practice because tick rate is limited by timer resolution.
            if (DataCount > 120)//收不到最终返回数据时的超时保护
            {
                StopTimer();
            }
        }
        private ToggleButton[] toggleButtons;
        private void initEventHandle()
        {
            for (int i = 0; i < toggleButtons.Length; i++)
            {
                // Tag holds the array index as a boxed int, read back by Changed_Btn_Checked.
                toggleButtons[i].Tag = i;
                toggleButtons[i].Checked += Changed_Btn_Checked;
            }
            this.txt_rename.TextChanged += Txt_rename_TextChanged;
            // Preview mouse-down events tunnel before the button handles the press, so these
            // actions run on press rather than on release.
            this.btn_upload_ok.PreviewMouseLeftButtonDown += Btn_Upload_PreviewMouseLeftButtonDown;
            this.btn_save.PreviewMouseLeftButtonDown += Btn_rename_PreviewMouseLeftButtonDown;
            this.btn_delete_ok.PreviewMouseLeftButtonDown += Btn_delete_ok_PreviewMouseLeftButtonDown;
            this.btn_delete_cancel.PreviewMouseLeftButtonDown += Cancel_PreviewMouseLeftButtonDown;
            this.btn_upload_cancel.PreviewMouseLeftButtonDown += Cancel_PreviewMouseLeftButtonDown;
            this.btn_rename_cancel.PreviewMouseLeftButtonDown += Cancel_PreviewMouseLeftButtonDown;
            LanguageConfig.LanguageChanged += LanguageChanged;
        }

        private void Cancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clears every toggle; StopTimer reuses this with null arguments to return the control
            // to idle after a download.
            for (int i = 0; i < toggleButtons.Length; i++)
            {
                toggleButtons[i].IsChecked = false;
            }
        }

        private void Txt_rename_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Editing the name hides the duplicate-name warning until the next save attempt.
            lbl_tip.Visibility = Visibility.Hidden;
        }

        private XmlNode _xmlNode;
        /// <summary>
        /// Delete has no validation: it only flags the action and notifies, leaving presetName
        /// unchanged.
        /// </summary>
        private void Btn_delete_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ModifyType = SceneConfiguration.ModifyTyep.Delete;
            Scene_Changed?.Invoke(this, null);
        }

        private void Btn_rename_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A name SceneConfiguration reports as existing shows the warning and returns before
            // presetName or _ModifyType change, so no event fires.
            if (SceneConfiguration.IsHaveSceneName(txt_rename.Text))
            {
                lbl_tip.Visibility = Visibility.Visible;
                return;
            }
            this._ModifyType = SceneConfiguration.ModifyTyep.Rename;
            this.presetName = txt_rename.Text;
            Scene_Changed?.Invoke(this, null);
        }

        private void Btn_Upload_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starting the timer first disables the OK and cancel buttons before DownLoadFile is
            // called.
            this.StartTimer();
            SceneConfiguration.DownLoadFile(presetKey);
        }
        //定时器开始
        private void StartTimer()
        {
            // The Enabled check makes a second start a no-op while a download is running.
            if (!Timer.Enabled)
            {
                this.btn_upload_cancel.IsEnabled = false;
                this.btn_upload_ok.IsEnabled = false;
                this.pro.Maximum = 100.0;
                Timer.Enabled = true;
                Timer.Start();
            }
        }
        //定时器停止
        private void StopTimer()
        {
            // Resetting DataCount and the bar lets the next StartTimer begin from zero; the
            // Enabled check makes a repeated stop harmless.
            if (Timer.Enabled)
            {
                DataCount = 0;
                pro.Value = 0;
                Timer.Enabled = false;
                Timer.Stop();
                this.btn_upload_cancel.IsEnabled = true;
                this.btn_upload_ok.IsEnabled = true;
                Cancel_PreviewMouseLeftButtonDown(null, null);
            }
        }
        private void LanguageChanged(object sender, EventArgs e)
        {
            // Every string table is indexed by LanguageConfig.Code, the current language.
            this.btn_upload.ToolTip = LanguageConfig.Download[LanguageConfig.Code];
            this.btn_info.ToolTip = LanguageConfig.Details[LanguageConfig.Code];
            this.btn_delete.ToolTip = LanguageConfig.Delete[LanguageConfig.Code];
            this.btn_rename.ToolTip = LanguageConfig.Rename[LanguageConfig.Code];
            this.lbl_upload.Content = LanguageConfig.Download[LanguageConfig.Code];
            this.btn_upload_ok.Content = LanguageConfig.OK[LanguageConfig.Code];
            this.btn_upload_cancel.Content = LanguageConfig.Cancel[LanguageConfig.Code];
            this.lbl_rename.Content = LanguageConfig.Rename[LanguageConfig.Code];
            this.btn_save.Content = LanguageConfig.Save[LanguageConfig.Code];
            this.btn_rename_cancel.Content = LanguageConfig.Cancel[LanguageConfig.Code];
            this.btn_delete_ok.Content = LanguageConfig.OK[LanguageConfig.Code];
            this.btn_delete_cancel.Content = LanguageConfig.Cancel[LanguageConfig.Code];
            this.lbl_delete_scene.Content = LanguageConfig.Delete[LanguageConfig.Code];


            this.lbl_T_mode.Content = LanguageConfig.ControlMode[LanguageConfig.Code];
            this.lbl_T_mixmonitor.Content = LanguageConfig.MonitorMix[LanguageConfig.Code];
            this.lbl_T_micmute.Content = LanguageConfig.MicrophoneMute[LanguageConfig.Code];
            this.lbl_T_mic_gain.Content = LanguageConfig.MicrophoneGain[LanguageConfig.Code];
            this.lbl_T_sysVol.Content = LanguageConfig.SystemVolume[LanguageConfig.Code];
            this.lbl_T_sysMute.Content = LanguageConfig.SystemMute[LanguageConfig.Code];
            this.lbl_T_ducker.Content = LanguageConfig.Ducker[LanguageConfig.Code];
            this.lbl_T_limiter.Content = LanguageConfig.Limiter[LanguageConfig.Code];
            this.lbl_T_eq.Content = LanguageConfig.Equalizer[LanguageConfig.Code];
            this.lbl_T_comp.Content = LanguageConfig.Compressor[LanguageConfig.Code];
            this.lbl_T_noisegate.Content = LanguageConfig.NoiseGate[LanguageConfig.Code];
            this.lbl_T_ans.Content = LanguageConfig.ANS[LanguageConfig.Code];
            this.lbl_T_NearFar.Content = LanguageConfig.NearlyFar[LanguageConfig.Code];
            this.lbl_T_Timbre.Content = LanguageConfig.Timbre[LanguageConfig.Code];
            this.lbl_tip.Content = LanguageConfig.existScene[LanguageConfig.Code];
            // Summary values such as On/Off and mode names are localized too, so they are rebuilt
            // when a node is present.
            if (this.xnl != null)
            {
                this.ConfigInfo();
            }
        }

        private void Changed_Btn_Checked(object sender, RoutedEventArgs e)
        {
            lbl_tip.Visibility = Visibility.Hidden;
            // The index comes back from Tag via its string form.
            int index = int.Parse(((ToggleButton)sender).Tag.ToString());
            for (int i = 0; i < toggleButtons.Length; i++)
            {
                // Checking one button unchecks the others; setting the sender true again changes
                // nothing, so Checked is not raised a second time.
                toggleButtons[i].IsChecked = index == i;
            }
        }

        #region 配置信息
        /// <summary>
        /// Copies presetName into the title, the delete confirmation and the rename box, so
        /// presetName must be assigned before calling this.
        /// </summary>
        public void init()
        {
            lbl_scenename.Content = presetName;
            txt_deleteName.Text = presetName;
            txt_rename.Text = presetName;
        }
        public XmlNode xnl
        {
            get => _xmlNode;
            // A non-null node renders the summary at once; assigning null keeps the previous label
            // text.
            set
            {
                _xmlNode = value;
                if (_xmlNode != null)
                {
                    this.ConfigInfo();
                }
            }
        }

        /// <summary>
        /// Each value is read from the child element named after a SceneConfiguration.ParameterName
        /// member and parsed, so a missing element or unparsable text throws. The monitor mix is
        /// scaled from 0-30 to a truncated percentage: 15 gives 50%, 20 gives 66%. Volume and gain
        /// show the parsed number with a dB suffix.
        /// </summary>
        private void ConfigInfo()
        {
            //先读取dsp模式，手动还是自动
            int dsp_mode = int.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.DspMode.ToString()).InnerText);
            grid_auto.Visibility = dsp_mode == 0 ? Visibility.Visible : Visibility.Collapsed;
            grid_manual.Visibility = dsp_mode == 0 ? Visibility.Collapsed : Visibility.Visible;
            //模式
            lbl_mode.Content = dsp_mode == 0 ? LanguageConfig.Auto[LanguageConfig.Code] : LanguageConfig.Manual[LanguageConfig.Code];
            //mixmonitor
            lbl_mixmonitor.Content = (int)(int.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.MixerValue.ToString()).InnerText) / 30f * 100f) + "%";
            //sysMute
            lbl_sysMute.Content = bool.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.HeadphoneMute.ToString()).InnerText) ? LanguageConfig.ON[LanguageConfig.Code] : LanguageConfig.Off[LanguageConfig.Code];
            //sysVol
            lbl_sysVol.Content = float.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.HeadphoneVolume.ToString()).InnerText) + "dB";
            //micmute
            lbl_micmute.Content = bool.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.GainMute.ToString()).InnerText) ? LanguageConfig.ON[LanguageConfig.Code] : LanguageConfig.Off[LanguageConfig.Code];
            //micVol
            lbl_mic_gain.Content = float.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.GainValue.ToString()).InnerText) + "dB";

            //DUCKER
            lbl_ducker.Content = bool.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.DuckerState.ToString()).InnerText) ? LanguageConfig.ON[LanguageConfig.Code] : LanguageConfig.Off[LanguageConfig.Code];

            // Labels belonging to the hidden mode are not cleared; they keep text from any earlier
            // node.
            if (dsp_mode == 0)//自动模式没有limiter，noisegate，ans，EQ,COMP,只有nealy,tone
            {
                // NearlyPos 0 shows Near; any other value shows Far.
                lbl_NearFar.Content = int.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.NearlyPos.ToString()).InnerText) == 0 ? LanguageConfig.Near[LanguageConfig.Code] : LanguageConfig.Far[LanguageConfig.Code];
                int tone_mode = int.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.ToneMode.ToString()).InnerText);
                // Tone modes pair up: 2 or 5 Nature, 3 or 6 LowDeep, 4 or 7 Bright; any other
                // value leaves lbl_Timbre unchanged.
                if (tone_mode == 2 || tone_mode == 5)
                {
                    lbl_Timbre.Content = LanguageConfig.Nature[LanguageConfig.Code];
                }
                else if (tone_mode == 3 || tone_mode == 6)
                {
                    lbl_Timbre.Content = LanguageConfig.LowDeep[LanguageConfig.Code];
                }
                else if (tone_mode == 4 || tone_mode == 7)
                {
                    lbl_Timbre.Content = LanguageConfig.Bright[LanguageConfig.Code];
                }
            }
            else//手动模式就没有neally和tone
            {
                //limiter
                lbl_limiter.Content = bool.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.LimByPass.ToString()).InnerText) ? LanguageConfig.ON[LanguageConfig.Code] : LanguageConfig.Off[LanguageConfig.Code];
                //Noisegate
                lbl_noisegate.Content = bool.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.NoisegateState.ToString()).InnerText) ? LanguageConfig.ON[LanguageConfig.Code] : LanguageConfig.Off[LanguageConfig.Code];
                //ANS
                int ans_mode = int.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.AnsLever.ToString()).InnerText);
                // ANS levels 0-3 map to Off, Light, Strong and Auto; other values leave lbl_ans
                // unchanged.
                if (ans_mode == 0)
                {
                    lbl_ans.Content = LanguageConfig.Off[LanguageConfig.Code];
                }
                else if (ans_mode == 1)
                {
                    lbl_ans.Content = LanguageConfig.Light[LanguageConfig.Code];
                }
                else if (ans_mode == 2)
                {
                    lbl_ans.Content = LanguageConfig.Strong[LanguageConfig.Code];
                }
                else if (ans_mode == 3)
                {
                    lbl_ans.Content = LanguageConfig.Auto[LanguageConfig.Code];
                }
                //EQ
                int eq_mode = int.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.EQMode.ToString()).InnerText);
                // Modes 4-7 share the Custom caption with a suffix of mode minus 3, so mode 6
                // appends " 3"; values outside 0-7 leave lbl_eq unchanged.
                if (eq_mode == 0)
                {
                    lbl_eq.Content = LanguageConfig.Flat[LanguageConfig.Code];
                }
                else if (eq_mode == 1)
                {
                    lbl_eq.Content = LanguageConfig.HPass[LanguageConfig.Code];
                }
                else if (eq_mode == 2)
                {
                    lbl_eq.Content = LanguageConfig.Highten[LanguageConfig.Code];
                }
                else if (eq_mode == 3)
                {
                    lbl_eq.Content = LanguageConfig.HP[LanguageConfig.Code];
                }
                else if (eq_mode == 4)
                {
                    lbl_eq.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 1";
                }
                else if (eq_mode == 5)
                {
                    lbl_eq.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 2";
                }
                else if (eq_mode == 6)
                {
                    lbl_eq.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 3";
                }
                else if (eq_mode == 7)
                {
                    lbl_eq.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 4";
                }
                //Comp
                int com_mode = int.Parse(xnl.SelectSingleNode(SceneConfiguration.ParameterName.CompMode.ToString()).InnerText);
                // Compressor modes 0-4 map to Off, Light, Medium, Heavy and Custom; other values
                // leave lbl_comp unchanged.
                if (com_mode == 0)
                {
                    lbl_comp.Content = LanguageConfig.Off[LanguageConfig.Code];
                }
                else if (com_mode == 1)
                {
                    lbl_comp.Content = LanguageConfig.Light[LanguageConfig.Code];
                }
                else if (com_mode == 2)
                {
                    lbl_comp.Content = LanguageConfig.Medium[LanguageConfig.Code];
                }
                else if (com_mode == 3)
                {
                    lbl_comp.Content = LanguageConfig.Heavy[LanguageConfig.Code];
                }
                else if (com_mode == 4)
                {
                    lbl_comp.Content = LanguageConfig.Custom[LanguageConfig.Code];
                }
            }
        }
        #endregion
    }
}
