/*
 * Drives an equalizer editor and a factory reset panel, both of which read and write shared state
 * in static members of MainViewMode. EQView shows the selected band of MainViewMode.EQUALIZER as
 * text, with frequency and gain in tenths and Q in hundredths. The user picks one of seven bands
 * through radio buttons or the dsp_peq control. Values change by typing, by clicking step buttons,
 * or by holding a step button, which repeats through a 100 ms timer. Any change to a band turns on
 * the set's ByPassAll flag, and the save button maps that flag to an EQMode value for the chosen
 * custom set. FactoryView closes the DSP settings view from either of its buttons and asks for a
 * factory reset only on save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;
using Seeker.Configuration;
using Seeker.Core;
using Seeker.Views.MainViewMode;

namespace Seeker.Views.View
{
    using MainViewMode = Seeker.Views.MainViewMode.MainViewMode;

    /// <summary>
    /// EQView.xaml 的交互逻辑
    /// </summary>
    public partial class EQView : UserControl
    {
        /// <summary>
        /// These arrays only serve to attach the press and release handlers to the six step
        /// buttons. Which value a button changes comes from its Tag in SetStepValue.
        /// </summary>
        private Button[] munisBtns;
        private Button[] addBtns;
        /// <summary>
        /// These are the seven band selectors. init stores each position as its Tag, so radios[i]
        /// stands for filter band i of the current set.
        /// </summary>
        private RadioButton[] radios;

        /// <summary>
        /// This is the custom equalizer set being edited, from 0 to 3. Save and reset map it to the
        /// EQMode values CurrCusIndex and CurrCusIndex + 4.
        /// </summary>
        private int CurrCusIndex = 0;
        System.Windows.Forms.Timer StepTimer;
        /// <summary>
        /// This holds the step button last pressed or released. SetStepValue reads its Tag on each
        /// press and each timer tick.
        /// </summary>
        Button CurrStepBtn = null;
        private bool isLongMouseDown;
        public EQView()
        {         
            InitializeComponent();
            // init must run first. UpdateEqualizer indexes radios and checks one of them, and that
            // only reaches EQView_Checked because init has already attached the handler.
            init();
            initEventHandle();
            UpdateEqualizer();
        }

        private void init()
        {
            munisBtns = new Button[]{ btn_f_munis, btn_g_munis, btn_b_munis };
            addBtns = new Button[] {btn_f_add,btn_g_add,btn_b_add };
            radios = new RadioButton[] { curr_index1,curr_index2,curr_index3,curr_index4,curr_index5,curr_index6,curr_index7 };

            Tiger.bas.DspParams.Equalizer_P peq = MainViewMode.EQUALIZER;
            dsp_peq.PeqParam = peq;
            // Band marks are drawn black in bright mode and white otherwise. The same rule is
            // applied again whenever IsBrightMode changes.
            dsp_peq.MarkForeColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(SysConfiguration.IsBrightMode ? "#000000" : "#FFFFFF"));
            for (int i = 0; i < radios.Length; i++)
            {
                radios[i].Tag = i;
                radios[i].Checked += EQView_Checked;
            }
            for (int i = 0; i < munisBtns.Length; i++)
            {
                addBtns[i].PreviewMouseLeftButtonUp += Step_PreviewMouseLeftButtonUp;
                munisBtns[i].PreviewMouseLeftButtonUp += Step_PreviewMouseLeftButtonUp;
                addBtns[i].PreviewMouseLeftButtonDown += Step_PreviewMouseLeftButtonDown;
                munisBtns[i].PreviewMouseLeftButtonDown += Step_PreviewMouseLeftButtonDown;
            }
            // The timer ticks every 100 ms while a step button is held. It starts disabled, and
            // only a press enables it.
            StepTimer = new System.Windows.Forms.Timer();
            StepTimer.Interval = 100;
            StepTimer.Enabled = false;
            StepTimer.Tick += StepTimer_Tick;
        }

        private void StepTimer_Tick(object sender, EventArgs e)
        {
            SetStepValue();
        }
        /// <summary>
        /// Moves one parameter of the selected band by one raw unit, chosen by CurrStepBtn's Tag: 1
        /// to 3 lower Freq, Gain and QValue, and 4 to 6 raise them. Any other Tag, or no pressed
        /// button, changes nothing. One unit is 0.1 of frequency or gain, or 0.01 of Q, as GetData
        /// shows them. For example, Freq 10005 (shown as 1000.5) becomes 10006 (1000.6).
        /// </summary>
        private void SetStepValue()
        {
            if (null != CurrStepBtn)
            {
                Tiger.bas.DspParams.Equalizer_P peq = MainViewMode.EQUALIZER;
                // The Tag must hold an integer string, because int.Parse reads it.
                switch (int.Parse(CurrStepBtn.Tag.ToString()))
                {
                    case 1:
                        {
                            peq.EQFilter[dsp_peq.GdCurrentEqIndex].Freq.Value -= 1; 
                        }
                        break;
                    case 2:
                        {
                            peq.EQFilter[dsp_peq.GdCurrentEqIndex].Gain.Value -= 1;
                        }
                        break;
                    case 3:
                        {
                            peq.EQFilter[dsp_peq.GdCurrentEqIndex].QValue.Value -= 1;
                        }
                        break;
                    case 4:
                        {
                            peq.EQFilter[dsp_peq.GdCurrentEqIndex].Freq.Value += 1;
                        }
                        break;
                    case 5:
                        {
                            peq.EQFilter[dsp_peq.GdCurrentEqIndex].Gain.Value  += 1; 
                        }
                        break;
                    case 6:
                        {
                            peq.EQFilter[dsp_peq.GdCurrentEqIndex].QValue.Value += 1; 
                        }
                        break;
                }
            }
        }
        private void Step_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release ends a press-and-hold. Stopping the timer means no more steps happen until
            // the next press.
            CurrStepBtn = (Button)sender;
            isLongMouseDown = false;
            StepTimer.Enabled = false;
            StepTimer.Stop();
        }
        private void Step_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press applies one step at once, then waits 100 ms, then starts the timer. Holding
            // the button therefore repeats the step every 100 ms until release.
            CurrStepBtn = (Button)sender;
            isLongMouseDown = true;
            SetStepValue();
            System.Threading.Thread.Sleep(100);//0.1s
            if (!StepTimer.Enabled && isLongMouseDown)
            {
                StepTimer.Enabled = true;
                StepTimer.Start();
            }
        }

        private void initEventHandle()
        {
            // These are static events, so each subscription lasts as long as those classes keep
            // raising them.
            SysConfiguration.StaticPropertyChanged += SysConfiguration_StaticPropertyChanged;
            btn_save.PreviewMouseLeftButtonDown += Btn_save_PreviewMouseLeftButtonDown;
            LanguageConfig.LanguageChanged += LanguageChanged;
            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;

            chk_auto_bypass.Unchecked += Chk_auto_bypass_Checked;
            chk_auto_bypass.Checked += Chk_auto_bypass_Checked;

            MainViewMode.EqualizerChanged += MainViewMode_EqualizerChanged;
            dsp_peq.CurrentEQIndexChanged += CurrentEQIndexChanged;
        }
        private void SysConfiguration_StaticPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // For this static event, the sender is the name of the changed property, and only
            // IsBrightMode is acted on here.
            if ((sender as string).Equals(nameof(SysConfiguration.IsBrightMode)))
            {
                dsp_peq.MarkForeColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(SysConfiguration.IsBrightMode ? "#000000" : "#FFFFFF"));
            }
        }
        private void LanguageChanged(object sender, EventArgs e)
        {
            lbl_cus_eq.Content = LanguageConfig.CusEqualizer[LanguageConfig.Code];
            lbl_cus1.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 1";
            lbl_cus2.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 2";
            lbl_cus3.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 3";
            lbl_cus4.Content = LanguageConfig.Custom[LanguageConfig.Code] + " 4";
            lbl_freq1.Content = LanguageConfig.Freq[LanguageConfig.Code];
            lbl_gain1.Content = LanguageConfig.Gain[LanguageConfig.Code];
            lbl_bw1.Content = LanguageConfig.Oct[LanguageConfig.Code];
            btn_save.Content = LanguageConfig.Apply[LanguageConfig.Code];
            btn_reset.Content = LanguageConfig.Reset[LanguageConfig.Code];

            // The custom set number is shown one-based, so CurrCusIndex 2 appears as Custom 3 in
            // the current language.
            lbl_cus_index.Content = LanguageConfig.Custom[LanguageConfig.Code] + " " + (this.CurrCusIndex + 1).ToString();
        }
        private void Btn_save_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The DSP view closes first. If the current set has ByPassAll on, EQMode becomes
            // CurrCusIndex + 4 (set 2 gives 6), and EQCustom gets a fresh snapshot of all four
            // sets' flags. If the flag is off and EQMode still holds that set's +4 value, it falls
            // back to CurrCusIndex (6 goes back to 2). Any other EQMode value is left as it is.
            MainViewMode.ExitDspSetView?.Invoke(null, null);

            if (MainViewMode.Equalizer_s[CurrCusIndex].ByPassAll.Value)
            {
                MainViewMode.EQMode = CurrCusIndex + 4;

                MainViewMode.EQCustom = new bool[4] {
                    MainViewMode.Equalizer_s[0].ByPassAll.Value,
                    MainViewMode.Equalizer_s[1].ByPassAll.Value,
                    MainViewMode.Equalizer_s[2].ByPassAll.Value,
                    MainViewMode.Equalizer_s[3].ByPassAll.Value };
            }
            else
            {
                if (!MainViewMode.Equalizer_s[CurrCusIndex].ByPassAll.Value
                    && CurrCusIndex + 4 == MainViewMode.EQMode)
                {
                    MainViewMode.EQMode = CurrCusIndex;
                }
            }
           
        }
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Asks for an equalizer reset, passing the reset type as the first argument. Then, as
            // save does when the flag is off, it drops EQMode from the current set's +4 value back
            // to CurrCusIndex.
            MainViewMode.ResetDspParamter?.Invoke(DevManager.ResetParamterType.EqReset, null);
            if (CurrCusIndex + 4== MainViewMode.EQMode)
            {
                MainViewMode.EQMode = CurrCusIndex;
            }
        }

        private void EQView_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radio = (RadioButton)sender;
            // The radio's Tag is the band index set in init. It goes to both dsp_peq and
            // MainViewMode, so the graph, the shared state and the text boxes all show the same
            // band.
            dsp_peq.GdCurrentEqIndex = int.Parse(radio.Tag.ToString());
            MainViewMode.GdCurrentEqIndex = dsp_peq.GdCurrentEqIndex;
            Tiger.bas.DspParams.Equalizer_P peq = MainViewMode.EQUALIZER;
            GetData(peq);
        }

        private void CurrentEQIndexChanged(object sender, EventArgs e)
        {
            MainViewMode.GdCurrentEqIndex = dsp_peq.GdCurrentEqIndex;
            // Checking the radio raises EQView_Checked when it was not already checked. That
            // handler writes the same index again and refreshes the text.
            radios[dsp_peq.GdCurrentEqIndex].IsChecked = true;
            Tiger.bas.DspParams.Equalizer_P peq = MainViewMode.EQUALIZER;
            GetData(peq);
        }

        private void Chk_auto_bypass_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void MainViewMode_EqualizerChanged(object sender, EventArgs e)
        {
            UpdateEqualizer() ;
        }
        private void UpdateEqualizer()
        {
            // Rebinds the view to whichever set MainViewMode.EQUALIZER holds now. The graph
            // receives the set, and its ByPassAll flag is copied into EQCustom at the set's
            // ChnnIndex. The current band's radio and the bypass check box are then synced, and
            // the text is refreshed.
            Tiger.bas.DspParams.Equalizer_P peq = MainViewMode.EQUALIZER;
            dsp_peq.PeqParam = peq;
            MainViewMode.EQCustom[peq.ChnnIndex] = peq.ByPassAll.Value;
           
            radios[dsp_peq.GdCurrentEqIndex].IsChecked = true;
            chk_auto_bypass.IsChecked = MainViewMode.EQUALIZER.ByPassAll.Value;
            GetData(peq);

            for (int i = 0; i < peq.EQFilter.Count; i++)
            {
                // Removing each handler before adding it keeps one subscription per value, even
                // when the same set is bound again.
                peq.EQFilter[i].Freq.PropertyChanged -= Freq_Gain_QValue_PropertyChanged;
                peq.EQFilter[i].Gain.PropertyChanged -= Freq_Gain_QValue_PropertyChanged;
                peq.EQFilter[i].QValue.PropertyChanged -= Freq_Gain_QValue_PropertyChanged;

                peq.EQFilter[i].Freq.PropertyChanged += Freq_Gain_QValue_PropertyChanged;
                peq.EQFilter[i].Gain.PropertyChanged += Freq_Gain_QValue_PropertyChanged;
                peq.EQFilter[i].QValue.PropertyChanged += Freq_Gain_QValue_PropertyChanged;
            }
        }

        private void Freq_Gain_QValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Tiger.bas.DspParams.Equalizer_P peq = MainViewMode.EQUALIZER;
            GetData(peq);
            // Any edit of Freq, Gain or QValue turns on the set's ByPassAll flag, whether it comes
            // from the text boxes, the step buttons or elsewhere. The save button later reads that
            // flag.
            peq.ByPassAll.Value = true;
        }


        private void GetData(Tiger.bas.DspParams.Equalizer_P peq)
        {
            // Raw values are fixed-point: Freq and Gain in tenths, QValue in hundredths. For
            // example, Gain -35 shows as -3.5 and QValue 141 shows as 1.41. Only the band at
            // GdCurrentEqIndex is shown.
            lbl_freq.Text = ((double)peq.EQFilter[dsp_peq.GdCurrentEqIndex].Freq.Value / 10).ToString("f1");
            lbl_gain.Text = ((double)peq.EQFilter[dsp_peq.GdCurrentEqIndex].Gain.Value / 10).ToString("f1");
            lbl_bw.Text = ((double)peq.EQFilter[dsp_peq.GdCurrentEqIndex].QValue.Value / 100).ToString("f2");
        }

        private void RadioButton_CustomChecked(object sender, RoutedEventArgs e)
        {
            // Checked can be raised while the XAML is still loading, before lbl_cus_index exists.
            // Such early calls are ignored, and CurrCusIndex stays at 0.
            if (lbl_cus_index == null) return;
            RadioButton radio = (RadioButton)sender;
            int index = int.Parse(radio.Tag.ToString());

            CurrCusIndex = index;

            // Switches the shared current set to the chosen custom set, so later edits and GetData
            // work on Equalizer_s[index].
            MainViewMode.EQUALIZER=MainViewMode.Equalizer_s[index];

            lbl_cus_index.Content = LanguageConfig.Custom[LanguageConfig.Code] + " " + (index + 1).ToString();
        }

        private void InputValid_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox text = (TextBox)sender;
            // Each typed piece of text is judged against the whole text already in the box, not
            // against the caret or selection. A dot is refused when the box is empty, starts with
            // a dot or already has one. A leading zero cannot be doubled, either by typing 0 after
            // 0 or by typing 0 in front of 0.
            if (text.Text.StartsWith(".") || string.IsNullOrWhiteSpace(text.Text) || text.Text.Contains("."))
            {
                if (e.Text == ".")
                {
                    e.Handled = true;
                    return;
                }
            }
            int position = ((TextBox)e.Source).CaretIndex;
            if (text.Text.StartsWith("0.") && position == 0 && e.Text == "0")
            {
                e.Handled = true;
                return;
            }

            if (text.Text.StartsWith("0") && text.Text.Length == 1 && e.Text == "0")
            {
                e.Handled = true;
                return;
            }

            // Gain accepts digits, a dot and a minus. A second leading minus is refused, as is a
            // dot straight after a lone minus. Once a digit follows the dot, every further
            // character is refused, which allows one decimal place, as in -3.5.
            if (text == lbl_gain)
            {
                if (e.Text != "0" && e.Text != "1" && e.Text != "2" && e.Text != "3"
               && e.Text != "4" && e.Text != "5" && e.Text != "6" && e.Text != "7"
               && e.Text != "8" && e.Text != "9" && e.Text != "." && e.Text != "-")
                {
                    e.Handled = true;
                    return;
                }
                if (text.Text.StartsWith("-") && e.Text == "-")
                {
                    e.Handled = true;
                    return;
                }
                if (text.Text.StartsWith("-") && text.Text.Length == 1 && e.Text == ".")
                {
                    e.Handled = true;
                    return;
                }
                if (text.Text.Contains(".") && text.Text.Split('.')[1].Length > 0)
                {
                    e.Handled = true;
                    return;
                }
            }
            else
            {
                // Frequency keeps one decimal and Q keeps two, since input stops once the part
                // after the dot reaches that length, as in 1000.5 or 1.41. The regex lets no minus
                // through, so these boxes only take unsigned numbers.
                if (text.Text.Contains("."))
                {
                    string[] strs = text.Text.Split('.');
                    bool IsFreq = text == lbl_freq;
                    if (strs[1].Length > (IsFreq ? 0 : 1))
                    {
                        e.Handled = true;
                        return;
                    }
                }
                if (Regex.IsMatch(e.Text, @"[^\d\.]+"))
                {
                    e.Handled = true;
                    return;
                }
            }
        }
        private void Text_MouseLeave(object sender, MouseEventArgs e)
        {
            // Commits a box when the pointer leaves it. Empty or unparsable text is replaced by
            // the stored value. Otherwise the number is scaled back to raw units and written into
            // the selected band, which raises the PropertyChanged handler above. GetData then
            // rewrites all three boxes from the stored values.
            Tiger.bas.DspParams.Equalizer_P peq = MainViewMode.EQUALIZER;
            TextBox text = (TextBox)sender;
            float value;
            if (text == lbl_freq)
            {
                if (string.IsNullOrEmpty(text.Text) || !float.TryParse(text.Text, out value))
                {
                    text.Text = ((double)peq.EQFilter[dsp_peq.GdCurrentEqIndex].Freq.Value / 10).ToString("f1");
                }
                else
                {
                    // Convert rounds to the nearest integer, so 1000.5 still becomes 10005 when
                    // value * 10 comes out slightly off in float.
                    peq.EQFilter[dsp_peq.GdCurrentEqIndex].Freq.Value = Convert.ToUInt32(value * 10);
                }
            }
            else if (text == lbl_gain)
            {
                if (string.IsNullOrEmpty(text.Text) || !float.TryParse(text.Text, out value))
                {
                    text.Text = ((double)peq.EQFilter[dsp_peq.GdCurrentEqIndex].Gain.Value / 10).ToString("f1");
                }
                else
                {
                    peq.EQFilter[dsp_peq.GdCurrentEqIndex].Gain.Value = Convert.ToInt32(value * 10);
                }
            }
            else if (text == lbl_bw)
            {
                if (string.IsNullOrEmpty(text.Text) || !float.TryParse(text.Text, out value))
                {
                    text.Text = ((double)peq.EQFilter[dsp_peq.GdCurrentEqIndex].QValue.Value / 10).ToString("f2");
                }
                else
                {
                    // Q is stored in hundredths, so 1.41 becomes 141.
                    peq.EQFilter[dsp_peq.GdCurrentEqIndex].QValue.Value = Convert.ToInt32(value * 100);
                }
            }
            GetData(peq);
        }
    }

    public partial class FactoryView : UserControl
    {
        public FactoryView()
        {
            InitializeComponent();
            // Save and cancel share one handler, which tells them apart by Name.
            btn_cancel.PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
            btn_save.PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
            LanguageConfig.LanguageChanged += LanguageChanged;
        }
        private void LanguageChanged(object sender, EventArgs e)
        {
            btn_save.Content = LanguageConfig.Apply[LanguageConfig.Code];
            btn_cancel.Content = LanguageConfig.Cancel[LanguageConfig.Code];
            lvl_resetall.Content = LanguageConfig.ResetFactory[LanguageConfig.Code];
        }
        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Control btn = sender as System.Windows.Controls.Control;
            // Both buttons close the DSP settings view, and only save goes on to request a factory
            // reset.
            MainViewMode.ExitDspSetView?.Invoke(null, null);
            if (btn.Name.Equals(btn_save.Name))
            {
                MainViewMode.ResetDspParamter?.Invoke(DevManager.ResetParamterType.FactoryReset, null);
            }
        }
    }
}
