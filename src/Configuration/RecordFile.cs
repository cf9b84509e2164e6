namespace Seeker.Configuration
{
    /// <summary>
    /// 录音文件信息
    /// </summary>
    public class RecordFile
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 创建时间（时:分）
        /// </summary>
        public string HourMinute { get; set; }

        /// <summary>
        /// 创建日期（月/日）
        /// </summary>
        public string MonthDay { get; set; }

        /// <summary>
        /// 创建日期（年/月/日）
        /// </summary>
        public string YearMonthDay { get; set; }

        /// <summary>
        /// 文件完整路径
        /// </summary>
        public string Path { get; set; }
    }
}
