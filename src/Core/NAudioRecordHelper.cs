using NAudio.MediaFoundation;
using NAudio.Wave;
using System;
using System.IO;

namespace Seeker.Core
{
    /// <summary>
    /// 录音：把默认录音设备（麦克风）录成 WAV 或 MP3
    /// </summary>
    public static class NAudioRecordHelper
    {
        /// <summary>
        /// 录音设备，未录音时为空
        /// </summary>
        public static WaveInEvent waveIn;

        /// <summary>
        /// 录音状态改变事件
        /// </summary>
        public static event EventHandler RecordingChanged;

        /// <summary>
        /// Raised with each captured buffer's bytes as sender, and with null when recording stops.
        /// </summary>
        public static event EventHandler RecordPathChanged;

        /// <summary>
        /// 停止播放录音
        /// </summary>
        public static EventHandler StopPlayRecord;

        /// <summary>
        /// 文件格式 0:WAV 1:MP3
        /// </summary>
        public static int FileFarmat = 0;

        /// <summary>
        /// While paused the file stays open and captured buffers are dropped.
        /// </summary>
        public static bool IsPaused = false;

        private static WaveFileWriter writer;

        /// <summary>
        /// The file being written: the recording itself, or for MP3 a temporary WAV beside it.
        /// </summary>
        private static string wavPath;

        private static string recordPath;

        private static bool _isRecording = false;

        /// <summary>
        /// 是否正在录音
        /// </summary>
        public static bool IsRecording
        {
            get { return _isRecording; }
            private set
            {
                if (_isRecording != value)
                {
                    _isRecording = value;
                    RecordingChanged?.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Records two channels at the device's rate (InRate 1: 48000 Hz, else 44100) and depth
        /// (InDepth 1: 24-bit, else 16-bit; MP3 is always 16-bit) into filePath.
        /// </summary>
        public static void StartRecordAudio(string filePath)
        {
            try
            {
                int rate = Views.MainViewMode.MainViewMode.InRate == 1 ? 48000 : 44100;
                int bits = FileFarmat == 0 && Views.MainViewMode.MainViewMode.InDepth == 1 ? 24 : 16;
                recordPath = filePath;
                wavPath = FileFarmat == 1 ? filePath + ".tmp" : filePath;
                waveIn = new WaveInEvent { WaveFormat = new WaveFormat(rate, bits, 2) };
                waveIn.DataAvailable += WaveIn_DataAvailable;
                waveIn.RecordingStopped += WaveIn_RecordingStopped;
                writer = new WaveFileWriter(wavPath, waveIn.WaveFormat);
                IsPaused = false;
                waveIn.StartRecording();
                IsRecording = true;
            }
            catch (Exception ex)
            {
                PLogs.Error("NAudioRecordHelper", ex.ToString());
                CloseRecording();
            }
        }

        /// <summary>
        /// Stops the capture; the file is closed once the device reports that it stopped.
        /// </summary>
        public static void StopRecordAudio()
        {
            waveIn?.StopRecording();
        }

        private static void WaveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            if (IsPaused || writer == null)
                return;
            writer.Write(e.Buffer, 0, e.BytesRecorded);
            byte[] buffer = new byte[e.BytesRecorded];
            Array.Copy(e.Buffer, buffer, e.BytesRecorded);
            RecordPathChanged?.Invoke(buffer, null);
        }

        private static void WaveIn_RecordingStopped(object sender, StoppedEventArgs e)
        {
            if (e.Exception != null)
                PLogs.Error("NAudioRecordHelper", e.Exception.ToString());
            CloseRecording();
            if (FileFarmat == 1 && File.Exists(wavPath))
            {
                try
                {
                    MediaFoundationApi.Startup();
                    using (WaveFileReader reader = new WaveFileReader(wavPath))
                    {
                        MediaFoundationEncoder.EncodeToMp3(reader, recordPath);
                    }
                    File.Delete(wavPath);
                }
                catch (Exception ex)
                {
                    PLogs.Error("NAudioRecordHelper", ex.ToString());
                }
            }
            RecordPathChanged?.Invoke(null, null);
        }

        private static void CloseRecording()
        {
            writer?.Dispose();
            writer = null;
            waveIn?.Dispose();
            waveIn = null;
            IsRecording = false;
        }
    }
}
