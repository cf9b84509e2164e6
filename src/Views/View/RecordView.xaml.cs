/*
 * Code-behind for the recording page. It drives the static Core.NAudioRecordHelper (start, pause,
 * resume, stop, output format) from one toggle and a format combo, and mirrors its
 * RecordingChanged state back into the controls. Opening the list toggle scans
 * SysConfiguration.RecordPath for .wav and .mp3 files, groups them by creation year and month in
 * Records, and builds one RecordList per group. Closing the list stops playback through
 * StopPlayRecord. Search text is not filtered here; it is forwarded to the static SearchRecord
 * event. Several handlers set IsChecked in code, which raises the same Checked and Unchecked paths
 * as a click.
 */
using Seeker.Configuration;
using Seeker.CustomControl;
using Seeker.Views.MainViewMode;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Seeker.Views.View
{
    /// <summary>
    /// RecordView.xaml 的交互逻辑
    /// </summary>
    public partial class RecordView : UserControl
    {
        /// <summary>
        /// Static, so every subscriber hears text from any RecordView. The search text travels as
        /// the sender and the args are null.
        /// </summary>
        public static event EventHandler SearchRecord;//搜索录音文件事件

        /// <summary>
        /// 以年月作为键值对存储录音列表
        /// </summary>
        private Dictionary<string, List<RecordFile>> Records = new Dictionary<string, List<RecordFile>>();
        public RecordView()
        {
            InitializeComponent();
            this.initEventHandle();
        }

        /// <summary>
        /// 初始化事件句柄
        /// </summary>
        private void initEventHandle()
        {
            this.IsVisibleChanged += this.RecordView_IsVisibleChanged;
            this.txt_search_content.TextChanged += this.Txt_search_content_TextChanged;
            this.lbl_searchTip.PreviewMouseLeftButtonDown += this.Btn_search_PreviewMouseLeftButtonDown;
            this.btn_return.PreviewMouseLeftButtonDown += this.Btn_return_PreviewMouseLeftButtonDown;
            this.btn_list_return.PreviewMouseLeftButtonDown += this.Btn_list_return_PreviewMouseLeftButtonDown;
            LanguageConfig.LanguageChanged += this.LanguageChanged;
            // Both Checked and Unchecked go to one handler, which branches on IsChecked.
            this.btn_search.Checked += this.Btn_search_Checked;
            this.btn_search.Unchecked += this.Btn_search_Checked;
            this.btn_list.Checked += this.Btn_List_Checked;
            // Unchecking the list stops playback, whether it comes from a click, the list return
            // button or the view being hidden.
            this.btn_list.Unchecked += this.Btn_list_Unchecked;
            this.btn_file_path.PreviewMouseLeftButtonDown += this.Btn_file_path_PreviewMouseLeftButtonDown;
            this.btn_stop_record.PreviewMouseLeftButtonDown += this.Btn_stop_record_PreviewMouseLeftButtonDown;
            Core.NAudioRecordHelper.RecordingChanged += this.RecordingChanged;
            this.cobox_format.SelectionChanged += this.Cobox_format_SelectionChanged;
            // One handler for both states, which chooses between pause, resume and start.
            this.chk_start_suspend.Checked += this.Chk_start_suspend_Checked;
            this.chk_start_suspend.Unchecked += this.Chk_start_suspend_Checked;
        }

        /// <summary>
        /// 开始、暂停或继续录音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chk_start_suspend_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so null is treated like unchecked and pauses.
            if (this.chk_start_suspend.IsChecked != true)
            {
                Core.NAudioRecordHelper.IsPaused = true;
            }
            else if (Core.NAudioRecordHelper.IsRecording)
            {
                // Checked while a recording exists resumes that recording instead of starting a
                // new file.
                Core.NAudioRecordHelper.IsPaused = false;
            }
            else
            {
                // An empty name gives the start time, e.g. 20260101093000.wav.
                string name = string.IsNullOrWhiteSpace(this.txt_file_name.Text) ? DateTime.Now.ToString("yyyyMMddHHmmss") : this.txt_file_name.Text;
                // Format 1 gives .mp3 and any other value gives .wav, matching the combo index
                // stored by Cobox_format_SelectionChanged. The path is RecordPath, a backslash and
                // the name, so a typed name that already has an extension gets a second one.
                Core.NAudioRecordHelper.StartRecordAudio(SysConfiguration.RecordPath + "\\" + name + (Core.NAudioRecordHelper.FileFarmat == 1 ? ".mp3" : ".wav"));
                // If the start left IsRecording false, this unchecks the box. That raises
                // Unchecked and re-enters this handler, which sets IsPaused to true.
                this.chk_start_suspend.IsChecked = Core.NAudioRecordHelper.IsRecording;
            }
        }

        /// <summary>
        /// 录音文件格式改变处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cobox_format_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The raw index is stored. Only index 1 is read as MP3; every other index records WAV.
            Core.NAudioRecordHelper.FileFarmat = this.cobox_format.SelectedIndex;
            if (this.cobox_format.SelectedIndex == 1)
            {
                this.lbl_bitdeep.Visibility = Visibility.Collapsed;
                this.cobox_depth.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbl_bitdeep.Visibility = Visibility.Visible;
                this.cobox_depth.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 可见性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecordView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This checks the control's own Visibility, not e.NewValue, so hiding an ancestor
            // leaves the list open. When it does run, unchecking btn_list raises
            // Btn_list_Unchecked and stops playback.
            if (this.Visibility != Visibility.Visible)
            {
                this.btn_list.IsChecked = false;
            }
        }

        /// <summary>
        /// 检测录音状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecordingChanged(object sender, EventArgs e)
        {
            // The settings grid is dimmed and disabled for as long as IsRecording is true, so
            // format and path cannot change mid-file.
            this.grid_record_set.Opacity = Core.NAudioRecordHelper.IsRecording ? 0.65 : 1;
            this.grid_record_set.IsEnabled = !Core.NAudioRecordHelper.IsRecording;
            if (!Core.NAudioRecordHelper.IsRecording)
            {
                // Clearing the toggle raises Unchecked, which runs Chk_start_suspend_Checked and
                // sets IsPaused to true after the recording has ended.
                this.chk_start_suspend.IsChecked = false;
            }
        }

        /// <summary>
        /// 停止录音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_stop_record_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Returns without action when there is no input device object or nothing is recording,
            // so a stray click is a no-op.
            if (Core.NAudioRecordHelper.waveIn == null || !Core.NAudioRecordHelper.IsRecording)
            {
                return;
            }
            Core.NAudioRecordHelper.StopRecordAudio();
        }

        /// <summary>
        /// 设置录音文件存放目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_file_path_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
            // Cancel leaves RecordPath unchanged. A new path takes effect at the next start and
            // the next list open.
            if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SysConfiguration.RecordPath = folder.SelectedPath;
            }
        }

        /// <summary>
        /// 停止播放录音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_list_Unchecked(object sender, RoutedEventArgs e)
        {
            // Raised with a null sender and null args; the ?. skips it when no handler is set.
            Core.NAudioRecordHelper.StopPlayRecord?.Invoke(null, null);
        }

        /// <summary>
        /// 显示录音列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_List_Checked(object sender, RoutedEventArgs e)
        {
            // The list is rebuilt from disk each time it opens. Both the panel and Records are
            // cleared so groups from an earlier open do not remain. A RecordPath that does not
            // exist yet gives an empty list.
            this.pnl_recordList.Children.Clear();
            Records.Clear();
            DirectoryInfo directoryInfo = new DirectoryInfo(SysConfiguration.RecordPath);
            FileInfo[] fileInfo = directoryInfo.Exists ? directoryInfo.GetFiles() : new FileInfo[0];
            this.AddRecordFileInfo(fileInfo);

            // No sort by date is applied here. Groups are added in dictionary enumeration order,
            // one RecordList per month key.
            foreach (string item in Records.Keys)
            {
                RecordList recordList = new RecordList();
                recordList.init(item, Records[item]);
                this.pnl_recordList.Children.Add(recordList);
            }
        }

        /// <summary>
        /// 添加录音列表
        /// </summary>
        /// <param name="fileInfo"></param>
        private void AddRecordFileInfo(FileInfo[] fileInfo)
        {
            for (int i = 0; i < fileInfo.Length; i++)
            {
                // EndsWith with a string argument is case-sensitive, so files ending in .WAV or
                // .MP3 are left out, as is every other file in the folder.
                if (fileInfo[i].FullName.EndsWith(".wav") || fileInfo[i].FullName.EndsWith(".mp3"))
                {
                    // Creation time, not modification time, picks the group. In these format
                    // strings "/" is the culture's date separator, so the key, MonthDay and
                    // YearMonthDay use a slash only where the culture does.
                    string key = fileInfo[i].CreationTime.ToString("yyyy/MM");
                    RecordFile recordFile = new RecordFile();
                    recordFile.FileName = fileInfo[i].Name;
                    // The short time string follows the current culture, for example a 12- or
                    // 24-hour clock.
                    recordFile.HourMinute = fileInfo[i].CreationTime.ToShortTimeString();
                    recordFile.MonthDay = fileInfo[i].CreationTime.ToString("MM/dd");
                    recordFile.Path = fileInfo[i].FullName;
                    recordFile.YearMonthDay = fileInfo[i].CreationTime.ToString("yyyy/MM/dd");
                    // The first file of a month creates its list and later files append to it, so
                    // one key holds all that month's files in scan order.
                    if (!Records.ContainsKey(key))
                    {
                        List<RecordFile> recordFiles = new List<RecordFile>();
                        recordFiles.Add(recordFile);
                        Records.Add(key, recordFiles);
                    }
                    else
                    {
                        Records[key].Add(recordFile);
                    }
                }
            }
        }

        /// <summary>
        /// 录音文件搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_search_content_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Raised on every text change, including the clear done when search is unchecked, so
            // subscribers then receive an empty string.
            SearchRecord?.Invoke(this.txt_search_content.Text, null);
        }

        /// <summary>
        /// 打开录音列表搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_search_Checked(object sender, RoutedEventArgs e)
        {
            // Opening the search focuses the box. Closing it clears the text, which sends an empty
            // search through TextChanged.
            if (this.btn_search.IsChecked.Value)
            {
                this.txt_search_content.Focus();
            }
            else
            {
                this.txt_search_content.Text = string.Empty;
            }
        }

        /// <summary>
        /// 开始搜索录音列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_search_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Checking raises Btn_search_Checked, which also focuses the box. The second Focus
            // covers a toggle that was already checked, where no Checked event fires.
            this.btn_search.IsChecked = true;
            this.txt_search_content.Focus();
        }

        /// <summary>
        /// 返回主页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_return_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Index 0 is the view the return button's tooltip calls home.
            MainViewMode.MainViewMode.ViewIndex = 0;
        }

        /// <summary>
        /// 返回录音列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_list_return_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Unchecking raises Btn_list_Unchecked, so leaving the list also stops playback.
            this.btn_list.IsChecked = false;
        }

        /// <summary>
        /// 更换语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageChanged(object sender, EventArgs e)
        {
            // All texts come from tables indexed by LanguageConfig.Code. The icon buttons'
            // tooltips are updated alongside the labels, and the mic-and-system option joins two
            // entries with an ampersand.
            this.lbl_bitdeep.Content = LanguageConfig.BitDeep[LanguageConfig.Code];
            this.lbl_file_name.Content = LanguageConfig.FileName[LanguageConfig.Code];
            this.lbl_output_path.Content = LanguageConfig.OutPath[LanguageConfig.Code];
            this.lbl_record_format.Content = LanguageConfig.Format[LanguageConfig.Code];
            this.lbl_record_sound.Content = LanguageConfig.RecordSound[LanguageConfig.Code];
            this.lbl_simple.Content = LanguageConfig.SamplingRate[LanguageConfig.Code];
            this.rad_mic.Content = LanguageConfig.Mic[LanguageConfig.Code];
            this.rad_mic_sys.Content = LanguageConfig.Mic[LanguageConfig.Code]+"&"+LanguageConfig.System[LanguageConfig.Code];
            this.btn_file_path.ToolTip = LanguageConfig.OutPath[LanguageConfig.Code];
            this.btn_list.ToolTip = LanguageConfig.RecordList[LanguageConfig.Code];
            this.btn_return.ToolTip = LanguageConfig.ReturnHome[LanguageConfig.Code];
            this.btn_list_return.ToolTip = LanguageConfig.ReturnRecord[LanguageConfig.Code];
            this.lbl_record.Content = LanguageConfig.Record[LanguageConfig.Code];
            this.lbl_recordList.Content = LanguageConfig.RecordList[LanguageConfig.Code];
            this.lbl_searchTip.Content = LanguageConfig.SearchTip[LanguageConfig.Code];
        }
    }
}
