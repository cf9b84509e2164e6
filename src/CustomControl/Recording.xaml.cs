/*
 * Shows one recording row with a play/pause toggle and a progress bar. Checking the toggle raises
 * the static StopPlayRecord event so any other playing row stops. It then opens the file with
 * MediaFoundationReader and plays it through WaveOut, while unchecking pauses. A 20 ms timer
 * copies the playback position into the progress bar and notices when playback has stopped.
 * OnPlaybackStopped then disposes both players and resets the row. The search event hides rows
 * whose file name or date text lacks the search key.
 */
using NAudio;
using NAudio.Wave;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using static Seeker.Core.NAudioRecordHelper;

namespace Seeker.CustomControl
{
    /// <summary>
    /// Recording.xaml 的交互逻辑
    /// </summary>
    public partial class Recording : UserControl
    {
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so Timer_Tick can touch the controls
        /// directly.
        /// </summary>
        private System.Windows.Forms.Timer Timer;
        MediaFoundationReader readerStream;
        WaveOut waveOut;
        Configuration.RecordFile recordFile;
        public Recording()
        {
            InitializeComponent();
            Seeker.Views.View.RecordView.SearchRecord += RecordView_SearchRecord;
            chk_start_pause.Checked += Chk_start_pause_Checked;
            chk_start_pause.Unchecked += Chk_start_pause_Checked;
            Timer = new System.Windows.Forms.Timer {  Interval = 20, Enabled = false};
            Timer.Tick += Timer_Tick;
            Seeker.Core.NAudioRecordHelper.StopPlayRecord += StopPlayRecord;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (waveOut != null && readerStream != null)
            {
                // Polling for Stopped duplicates the PlaybackStopped event; OnPlaybackStopped
                // nulls the players, so a second call does nothing harmful.
                if (waveOut.PlaybackState == PlaybackState.Playing) { pro.Value = readerStream.CurrentTime.TotalSeconds; }
                else if (waveOut.PlaybackState == PlaybackState.Stopped) { OnPlaybackStopped(null, null); }
            }
        }

        private void RecordView_SearchRecord(object sender, EventArgs e)
        {
            string key = (string)sender;
            // A null or empty key shows every row.
            if (string.IsNullOrEmpty(key))
            {
                Visibility = Visibility.Visible;
                return;
            }
            // An ordinal, case-sensitive substring match on the file name or the year-month-day
            // text.
            if (RecordFile.FileName.Contains(key) || RecordFile.YearMonthDay.Contains(key))
            {
                Visibility = Visibility.Visible;
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handles both Checked and Unchecked; IsChecked tells which one fired.
        /// </summary>
        private void Chk_start_pause_Checked(object sender, RoutedEventArgs e)
        {
            pro.Visibility = Visibility.Visible;
            if (Timer.Enabled == false) { Timer.Enabled = true; Timer.Start(); }
            if (chk_start_pause.IsChecked.Value)
            {
                if (waveOut == null)
                {
                    try
                    {
                        // This row's own StopPlayRecord handler also runs here, but its waveOut is
                        // still null, so only other rows stop.
                        Seeker.Core.NAudioRecordHelper.StopPlayRecord?.Invoke(null, null);
                        readerStream = new MediaFoundationReader(RecordFile.Path);
                        readerStream.Position = 0;
                        waveOut = new WaveOut();
                        // The progress range is in seconds, matching the CurrentTime.TotalSeconds
                        // value that Timer_Tick writes.
                        pro.Maximum = readerStream.TotalTime.TotalSeconds;
                        waveOut.Init(readerStream);
                        waveOut.Volume = 1f;
                        waveOut.PlaybackStopped += OnPlaybackStopped;
                        waveOut.Play();
                    }
                    catch (Exception ex)
                    {
                        Core.PLogs.Error("Recording",ex.ToString());
                        // Resets the row so a failed open leaves the toggle unchecked and the
                        // players released.
                        OnPlaybackStopped(null,null);
                    }
                }
                else
                {
                    // Resumes from the paused position with the existing reader.
                    waveOut.Play();
                }
            }
            else
            {
                if (waveOut != null)
                {
                    // Pause keeps the reader and output alive, so checking again resumes rather
                    // than restarting.
                    waveOut.Pause();
                }
            }
        }
        private void StopPlayRecord(object sender, EventArgs e)
        {
            if (waveOut != null)
            {
                // Stopping makes WaveOut raise PlaybackStopped, which runs the normal cleanup in
                // OnPlaybackStopped.
                waveOut.Stop();
            }
        }
        private void OnPlaybackStopped(object sender, StoppedEventArgs e)
        {
            Timer.Enabled = false;Timer.Stop();
            if (waveOut != null) { waveOut.Dispose(); waveOut = null; }
            if (readerStream != null) { readerStream.Dispose(); readerStream = null; }
            pro.Value = 0;
            // Unchecking raises Unchecked and re-enters Chk_start_pause_Checked; the players are
            // already null, so nothing is paused.
            chk_start_pause.IsChecked = false;
            pro.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Fills the labels and stores the file path in Tag; a null value keeps the old labels.
        /// </summary>
        public Configuration.RecordFile RecordFile { get => recordFile; set { recordFile = value;
                if (recordFile != null) { 
                    lbl_fileName.Content = recordFile.FileName;
                    lbl_HourMinute.Content = recordFile.HourMinute;
                    lbl_MonthDay.Content = recordFile.MonthDay;
                    lbl_YearMonthDay.Content = recordFile.YearMonthDay;
                    Tag = recordFile.Path;
                }
            } 
        }
    }
}
