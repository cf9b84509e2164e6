/*
 * Keeps the current interface language and every UI text in three languages, with a static event
 * that tells subscribers when the language is set. Code selects the column, so a text is read as
 * Name[Code]: with Code = 1, Save[Code] gives "Save", and with Code = 2 it gives "儲存". Everything
 * is static, so one language holds for the whole process. Subscribers stay attached to
 * LanguageChanged until they remove themselves.
 */
using System;

namespace Seeker.Configuration
{
    /// <summary>
    /// 界面语言：每段文字一个数组，依次为简体中文、英文、繁体中文，以 Code 为下标
    /// </summary>
    public class LanguageConfig
    {
        /// <summary>
        /// 语言切换事件
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// Starts at 0, so texts read before any assignment are the simplified Chinese entries, and
        /// LanguageChanged has not fired yet.
        /// </summary>
        private static int _code = 0;

        /// <summary>
        /// 0 zh-CN, 1 English, 2 zh-CHT. Every assignment raises LanguageChanged, also when the
        /// value stays the same, so the first assignment at start fills every label.
        /// </summary>
        public static int Code
        {
            get { return _code; }
            set
            {
                // The value is stored before the event is raised, so handlers that read Code
                // already see the new language.
                _code = value;
                // Sender and arguments are both null, so handlers learn the language from Code
                // alone, and they run on whichever thread assigns Code. Code must stay within 0 to
                // 2 for Name[Code] to index these three-entry arrays, because any other int is
                // stored as given.
                LanguageChanged?.Invoke(null, null);
            }
        }

        /// <summary>
        /// The three entries of each array must describe the same text. Adding a text means adding
        /// all three entries, since every lookup indexes by Code.
        /// </summary>
        public static string[] ANS = { "噪声抑制", "Noise Suppression", "噪聲抑制" };
        public static string[] About = { "关于", "About", "關於" };
        public static string[] Apply = { "应用", "Apply", "應用" };
        public static string[] AudioControl = { "音频控制", "Audio Control", "音訊控制" };
        public static string[] Auto = { "自动", "Auto", "自動" };
        public static string[] BitDeep = { "位深度", "Bit Depth", "位元深度" };
        public static string[] Bright = { "明亮", "Bright", "明亮" };
        public static string[] BrightMode = { "浅色模式", "Light Mode", "淺色模式" };
        /// <summary>
        /// CHT, CNS and ENG name the languages themselves and are translated like any other text,
        /// so a language picker shows "Traditional Chinese" while Code is 1.
        /// </summary>
        public static string[] CHT = { "繁体中文", "Traditional Chinese", "繁體中文" };
        public static string[] CNS = { "简体中文", "Simplified Chinese", "簡體中文" };
        public static string[] Cancel = { "取消", "Cancel", "取消" };
        public static string[] CompanyName = { "公司名称", "Company", "公司名稱" };
        public static string[] Compressor = { "压缩器", "Compressor", "壓縮器" };
        public static string[] ControlMode = { "控制模式", "Control Mode", "控制模式" };
        public static string[] CopyRight = { "版权", "Copyright", "版權" };
        public static string[] CusCompressor = { "自定义压缩器", "Custom Compressor", "自訂壓縮器" };
        public static string[] CusDucker = { "自定义闪避器", "Custom Ducker", "自訂閃避器" };
        public static string[] CusEqualizer = { "自定义均衡器", "Custom Equalizer", "自訂等化器" };
        public static string[] CusLimiter = { "自定义限幅器", "Custom Limiter", "自訂限幅器" };
        public static string[] Custom = { "自定义", "Custom", "自訂" };
        public static string[] DarkMode = { "深色模式", "Dark Mode", "深色模式" };
        public static string[] Delete = { "删除", "Delete", "刪除" };
        public static string[] Details = { "详情", "Details", "詳情" };
        public static string[] DeviceModel = { "设备型号", "Device Model", "裝置型號" };
        /// <summary>
        /// The two Chinese entries say "download to device", while the English entry is just
        /// Download.
        /// </summary>
        public static string[] Download = { "下载到设备", "Download", "下載到裝置" };
        public static string[] Ducker = { "闪避器", "Ducker", "閃避器" };
        public static string[] ENG = { "英文", "English", "英文" };
        public static string[] Equalizer = { "均衡器", "Equalizer", "等化器" };
        public static string[] Exit = { "退出", "Exit", "結束" };
        public static string[] Export = { "导出", "Export", "匯出" };
        public static string[] Far = { "远", "Far", "遠" };
        public static string[] FileName = { "文件名", "File Name", "檔案名稱" };
        public static string[] FirmwareVersion = { "固件版本", "Firmware Version", "韌體版本" };
        public static string[] Flat = { "平直", "Flat", "平直" };
        public static string[] Format = { "格式", "Format", "格式" };
        public static string[] Freq = { "频率", "Freq", "頻率" };
        public static string[] Gain = { "增益", "Gain", "增益" };
        /// <summary>
        /// HP and HPass are distinct texts: HP Boost versus plain High Pass.
        /// </summary>
        public static string[] HP = { "高通增强", "HP Boost", "高通增強" };
        public static string[] HPass = { "高通", "High Pass", "高通" };
        public static string[] Heavy = { "重", "Heavy", "重" };
        public static string[] HelpFile = { "帮助文档", "Help", "說明文件" };
        /// <summary>
        /// The key is spelled Highten while its English text reads Heighten, and code refers to the
        /// key spelling.
        /// </summary>
        public static string[] Highten = { "增强", "Heighten", "增強" };
        public static string[] HoldTime = { "保持时间", "Hold Time", "保持時間" };
        public static string[] Import = { "导入", "Import", "匯入" };
        public static string[] LanSet = { "语言", "Language", "語言" };
        public static string[] Light = { "轻", "Light", "輕" };
        public static string[] Limiter = { "限幅器", "Limiter", "限幅器" };
        /// <summary>
        /// Loading's text speaks of connecting to the device rather than loading.
        /// </summary>
        public static string[] Loading = { "正在连接设备", "Connecting", "正在連接裝置" };
        public static string[] LowDeep = { "低沉", "Deep", "低沉" };
        public static string[] Manual = { "手动", "Manual", "手動" };
        public static string[] Medium = { "中", "Medium", "中" };
        /// <summary>
        /// Mic and Microphone share both Chinese entries and differ only in English.
        /// </summary>
        public static string[] Mic = { "麦克风", "Mic", "麥克風" };
        public static string[] MicNearlyFar = { "麦克风距离", "Mic Distance", "麥克風距離" };
        public static string[] Microphone = { "麦克风", "Microphone", "麥克風" };
        public static string[] MicrophoneGain = { "麦克风增益", "Mic Gain", "麥克風增益" };
        public static string[] MicrophoneMute = { "麦克风静音", "Mic Mute", "麥克風靜音" };
        public static string[] Minsize = { "最小化", "Minimize", "最小化" };
        public static string[] MonitorMix = { "监听混音", "Monitor Mix", "監聽混音" };
        public static string[] Nature = { "自然", "Natural", "自然" };
        public static string[] Near = { "近", "Near", "近" };
        public static string[] NearlyFar = { "远近", "Distance", "遠近" };
        public static string[] NightMode = { "夜间模式", "Night Mode", "夜間模式" };
        public static string[] NoiseGate = { "噪声门", "Noise Gate", "噪聲門" };
        public static string[] OK = { "确定", "OK", "確定" };
        public static string[] ON = { "开", "On", "開" };
        /// <summary>
        /// Oct's Chinese entries mean bandwidth, while its English entry shows just the letter Q.
        /// </summary>
        public static string[] Oct = { "带宽", "Q", "頻寬" };
        public static string[] Off = { "关", "Off", "關" };
        public static string[] OutPath = { "输出路径", "Output Path", "輸出路徑" };
        public static string[] Ratio = { "压缩比", "Ratio", "壓縮比" };
        public static string[] RealTimelevel = { "实时电平", "Live Meter", "即時電平" };
        public static string[] Record = { "录音", "Record", "錄音" };
        public static string[] RecordList = { "录音列表", "Record List", "錄音列表" };
        public static string[] RecordSound = { "录音来源", "Record Sound", "錄音來源" };
        public static string[] ReleaseTime = { "释放时间", "Release Time", "釋放時間" };
        public static string[] Rename = { "重命名", "Rename", "重新命名" };
        public static string[] Reset = { "重置", "Reset", "重設" };
        /// <summary>
        /// ResetAll is the command label, and ResetFactory below is its confirmation question,
        /// which ends in a question mark.
        /// </summary>
        public static string[] ResetAll = { "恢复出厂设置", "Factory Reset", "恢復原廠設定" };
        public static string[] ResetFactory = { "确定恢复出厂设置？", "Reset to factory settings?", "確定恢復原廠設定？" };
        public static string[] ReturnHome = { "返回主页", "Return Home", "返回主頁" };
        public static string[] ReturnRecord = { "返回录音", "Back to Recording", "返回錄音" };
        public static string[] SamplingRate = { "采样率", "Sampling Rate", "取樣率" };
        public static string[] Save = { "保存", "Save", "儲存" };
        public static string[] SceneList = { "情景列表", "Scene List", "情景列表" };
        public static string[] SceneManager = { "情景管理", "Scene Management", "情景管理" };
        public static string[] SceneName = { "情景名称", "Scene Name", "情景名稱" };
        public static string[] SceneSet = { "情景设置", "Scene Settings", "情景設定" };
        public static string[] SearchTip = { "搜索录音", "Search", "搜尋錄音" };
        public static string[] SerialNumber = { "序列号", "Serial Number", "序號" };
        public static string[] SoftwareName = { "软件名称", "Software", "軟體名稱" };
        public static string[] SoftwareVersion = { "软件版本", "Software Version", "軟體版本" };
        /// <summary>
        /// StartupTime's English entry reads Attack Time, which differs from its key.
        /// </summary>
        public static string[] StartupTime = { "启动时间", "Attack Time", "啟動時間" };
        public static string[] Strong = { "强", "Strong", "強" };
        public static string[] System = { "系统", "System", "系統" };
        public static string[] SystemMute = { "系统静音", "System Mute", "系統靜音" };
        public static string[] SystemVolume = { "系统音量", "System Volume", "系統音量" };
        public static string[] ThemeColor = { "主题", "Theme", "主題" };
        /// <summary>
        /// ThemeSet holds the general Settings label, not a theme label.
        /// </summary>
        public static string[] ThemeSet = { "设置", "Settings", "設定" };
        public static string[] Threshold = { "阈值", "Threshold", "閾值" };
        public static string[] Timbre = { "音色", "Timbre", "音色" };
        public static string[] UnFindDev = { "未找到设备", "No device found", "未找到裝置" };
        public static string[] Upgrade = { "固件升级", "Firmware Upgrade", "韌體升級" };
        /// <summary>
        /// Upgrade_fail, Upgrade_success and Upgradeing are status texts around a firmware upgrade.
        /// </summary>
        public static string[] Upgrade_fail = { "升级失败", "Upgrade failed", "升級失敗" };
        public static string[] Upgrade_success = { "升级成功", "Upgrade succeeded", "升級成功" };
        public static string[] Upgradeing = { "正在升级", "Upgrading", "正在升級" };
        public static string[] Website = { "网站", "Website", "網站" };
        /// <summary>
        /// duckerGain and existScene begin in lower case, so references must match that case
        /// exactly.
        /// </summary>
        public static string[] duckerGain = { "闪避增益", "Ducking Gain", "閃避增益" };
        public static string[] existScene = { "名称已存在", "Name already exists", "名稱已存在" };
    }
}
