/*
 * Shows a group of recordings under a caption button. init sets the caption to the key and appends
 * one Recording control per RecordFile, in list order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Seeker.CustomControl
{
    /// <summary>
    /// RecordList.xaml 的交互逻辑
    /// </summary>
    public partial class RecordList : UserControl
    {
        public RecordList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The panel is never cleared, so calling init again adds the records after the existing
        /// ones.
        /// </summary>
        public void init(string key,List<Configuration.RecordFile> records) {
            btn.Content = key;
           for (int i = 0; i < records.Count; i++)
            {
                CustomControl.Recording recording = new CustomControl.Recording();
                recording.RecordFile = records[i];
                pnl_records.Children.Add(recording);
            }
        }
    }
}
