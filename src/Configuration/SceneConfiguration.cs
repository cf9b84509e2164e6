using Microsoft.Win32;
using Seeker.Core;
using Seeker.Views.MainViewMode;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Xml;

namespace Seeker.Configuration
{
    /// <summary>
    /// 情景配置文件
    /// </summary>
    public class SceneConfiguration
    {
        /// <summary>
        /// Static event for change notification of static members; WPF bindings to static
        /// properties listen for an event with exactly this name and signature, so renaming it or
        /// changing its type stops them from refreshing.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;
        /// <summary>
        /// Property方式通知
        /// </summary>
        /// <param name="propertyName"></param>
        public static void NotifyChanged(string propertyName)
        {
            // Raised with a null sender because there is no instance; the null-conditional call
            // makes it a no-op when nothing has subscribed.
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 情景配置路径
        /// </summary>
        public static string PathUrl = Environment.CurrentDirectory + "\\Config\\SceneConfig.xml";

        /// <summary>
        /// 情景配置文件字典
        /// </summary>
        public static Dictionary<string, XmlNode> SceneInfoList = new Dictionary<string, XmlNode>();

        /// <summary>
        /// 情景设置的配置参数
        /// </summary>
        public enum ParameterName
        {
            /// <summary>
            /// Sence配置
            /// </summary>
            SceneConfig,
            /// <summary>
            /// 情景数据
            /// </summary>
            SceneInfo,
            /// <summary>
            /// 情景编码
            /// </summary>
            PresetKey,
            /// <summary>
            /// 情景预设值名称
            /// </summary>
            PresetName,
            /// <summary>
            /// 锁状态
            /// </summary>
            LockState,
            /// <summary>
            /// 舒适灯状态
            /// </summary>
            LEDState,
            /// <summary>
            /// Audio Ducker状态
            /// </summary>
            DuckerState,
            /// <summary>
            /// Noise gate状态
            /// </summary>
            NoisegateState,
            /// <summary>
            /// 夜间模式
            /// </summary>
            NightModeState,
            /// <summary>
            /// DSP模式
            /// </summary>
            DspMode,
            /// <summary>
            /// 增益值
            /// </summary>
            GainValue,
            /// <summary>
            /// 混合值
            /// </summary>
            MixerValue,
            /// <summary>
            /// EQ模式设置
            /// </summary>
            EQMode,
            /// <summary>
            /// 旁路限幅
            /// </summary>
            LimByPass,
            /// <summary>
            /// 增益静音
            /// </summary>
            GainMute,
            /// <summary>
            /// 压缩模式
            /// </summary>
            CompMode,
            /// <summary>
            /// 近端低音
            /// </summary>
            NearlyPos,
            /// <summary>
            /// 音色模式
            /// </summary>
            ToneMode,
            /// <summary>
            /// 耳机静音
            /// </summary>
            HeadphoneMute,
            /// <summary>
            /// 耳机音量
            /// </summary>
            HeadphoneVolume,
            /// <summary>
            /// 混合静音
            /// </summary>
            MixerMute,

            /// <summary>
            /// ANS等级
            /// </summary>
            AnsLever,
            /// <summary>
            /// AD30触发时间
            /// </summary>
            DuckerStartTime,
            /// <summary>
            ///  AD保持时间
            /// </summary>
            DuckerHoldTime,
            /// <summary>
            /// AD30释放时间
            /// </summary>
            DuckerReleaseTime,
            /// <summary>
            /// AD30感应阀值
            /// </summary>
            DuckerThreshold,
            /// <summary>
            /// AD30增益
            /// </summary>
            DuckerGain,
            /// <summary>
            /// 限幅器触发时间
            /// </summary>
            LimiterStartTime,
            /// <summary>
            ///  限幅器释放时间
            /// </summary>
            LimiterReleaseTime,
            /// <summary>
            /// 限幅器感应阀值
            /// </summary>
            LimiterThreshold,
            /// <summary>
            /// 压缩器触发时间
            /// </summary>
            CompStartTime,
            /// <summary>
            /// 压缩器释放时间
            /// </summary>
            CompReleaseTime,
            /// <summary>
            /// 压缩器阀值
            /// </summary>
            CompThreshold,
            /// <summary>
            /// 压缩器比率
            /// </summary>
            CompRatio,

            /// <summary>
            /// 自定义EQ
            /// </summary>
            CustomEQ,
            /// <summary>
            /// 下标
            /// </summary>
            Index,
            /// <summary>
            /// Eq段
            /// </summary>
            Section,
            /// <summary>
            /// 频率
            /// </summary>
            Freq,
            /// <summary>
            /// 增益
            /// </summary>
            Gain,
            /// <summary>
            /// 频宽
            /// </summary>
            Bandwidth,

        }

        /// <summary>
        /// 修改类型
        /// </summary>
        public enum ModifyTyep
        {
            /// <summary>
            /// The members have no explicit values, so Add, Rename and Delete are 0, 1 and 2 in
            /// declaration order, and reordering them changes those numbers.
            /// </summary>
            Add,

            Rename,

            Delete
        }

        /// <summary>
        /// Adds each child of the SceneConfig root to SceneInfoList, keyed by its PresetKey
        /// attribute. Entries already in the dictionary are neither cleared nor replaced, so a
        /// second call only adds keys it has not seen and keeps the older nodes for the rest.
        /// </summary>
        public static void GetSceneInfolist()
        {
            // First-run path: a missing file is created as a UTF-8 declaration plus an empty
            // SceneConfig root, so the read below finds the root with no children.
            if (!File.Exists(PathUrl))
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(xmldecl);
                XmlElement root = xmlDoc.CreateElement(ParameterName.SceneConfig.ToString());
                xmlDoc.AppendChild(root);
                // XmlDocument.Save does not create directories, so this throws if the Config
                // folder under the current directory does not exist yet.
                xmlDoc.Save(PathUrl);
            }
            // SelectSingleNode with the bare root name matches only a document element called
            // SceneConfig; a file with another root gives null and the ChildNodes access throws.
            var childList = ConfigFileWriteReader.ReadConfig(PathUrl).SelectSingleNode(ParameterName.SceneConfig.ToString()).ChildNodes;
            if (childList.Count > 0)
            {
                foreach (XmlNode item in childList)
                {
                    // Every child must carry a PresetKey attribute: if it is absent the indexer
                    // returns null and reading Value throws, which aborts the load with the
                    // entries before it already added.
                    string key = item.Attributes[ParameterName.PresetKey.ToString()].Value;
                    // With duplicate keys in the file the first node wins and later ones are
                    // skipped silently, so only one survives in the dictionary and the next
                    // SaveSceneConfig drops the others from the file.
                    if (!SceneInfoList.ContainsKey(key))
                    {
                        SceneInfoList.Add(key, item);
                    }
                }
            }
        }

        /// <summary>
        /// 保存情景配置文件
        /// </summary>
        public static void SaveSceneConfig()
        {
            // Re-reads the existing file to get a document and its root rather than building a new
            // one, so the file's declaration and root element are kept.
            XmlDocument doc = ConfigFileWriteReader.ReadConfig(PathUrl);
            // XmlNode.RemoveAll below drops the root's attributes as well as its children, so
            // afterwards the content under SceneConfig is exactly the dictionary's values; any
            // preset present in the file but not in the dictionary is lost here.
            var root = doc.SelectSingleNode(ParameterName.SceneConfig.ToString());
            //------判断是否存在任何数据,存在则清除
            root.RemoveAll();

            //--------遍历集合写入文件
            if (SceneInfoList.Count > 0)
            {
                // Presets are written in the dictionary's enumeration order, which is not
                // guaranteed to match insertion order once entries have been removed, so the order
                // of presets in the file can change after a delete.
                foreach (var item in SceneInfoList.Values)
                {
                    // The stored nodes belong to other XmlDocument instances (the one read in
                    // GetSceneInfolist or the one built in AddSceneConfig), and appending a node
                    // owned by another document throws, so each is deep-copied into this document
                    // with ImportNode while the dictionary keeps its own nodes.
                    root.AppendChild(doc.ImportNode(item, true));
                }
            }
            ConfigFileWriteReader.SaveConfig(doc, PathUrl);

        }

        /// <summary>
        /// 修改配置方案名称
        /// </summary>
        /// <param name="presetKey">情景编码</param>
        /// <param name="newname">名称</param>
        public static void ModifySceneName(string presetKey, string newname)
        {
            // A key that is not in the dictionary leaves everything unchanged, yet the file is
            // still rewritten below. The name is set on the stored node itself, and the change
            // reaches disk only through the SaveSceneConfig call that follows.
            if (SceneInfoList.Keys.Count > 0 && SceneInfoList.ContainsKey(presetKey))
            {
                // Assumes the SceneInfo node has a PresetName child; without one SelectSingleNode
                // returns null and setting InnerText throws before anything is saved. No
                // duplicate-name check is made here; IsHaveSceneName and IsExistPresetName provide
                // that test.
                SceneInfoList[presetKey].SelectSingleNode(ParameterName.PresetName.ToString()).InnerText = newname;
            }
            SaveSceneConfig();
        }

        /// <summary>
        /// 删除场景配置
        /// </summary>
        public static void DeleteSceneConfig(string presetkey, bool isdeleteAll = false)
        {
            // With isdeleteAll true the presetkey argument is ignored and every preset goes;
            // otherwise only that key is removed, and an unknown key is a no-op because
            // Dictionary.Remove just returns false. A null key with isdeleteAll false throws
            // ArgumentNullException before the save.
            if (isdeleteAll)
            {
                SceneInfoList.Clear();
            }
            else
            {
                SceneInfoList.Remove(presetkey);
            }
            // Saves in both branches, so deleting all leaves the file with an empty SceneConfig
            // root.
            SaveSceneConfig();

        }

        /// <summary>
        /// 是否有同名情景
        /// </summary>
        public static bool IsHaveSceneName(string presetname)
        {
            // Linear scan comparing each preset's PresetName text with ordinal, case-sensitive
            // equality, so "Live" and "live" count as different names and surrounding spaces
            // matter. An empty dictionary returns false, and each stored node needs a PresetName
            // child or the lookup throws.
            bool istrue = false;
            if (SceneInfoList.Keys.Count > 0)
            {
                foreach (var item in SceneInfoList.Keys)
                {
                    if (SceneInfoList[item].SelectSingleNode(ParameterName.PresetName.ToString()).InnerText == presetname)
                    {
                        istrue = true;
                        break;
                    }
                }
            }

            return istrue;
        }

        /// <summary>
        /// 添加场景配置
        /// </summary>
        public static void AddSceneConfig(string presetname)
        {
            // The key is the current local time to the second, with the six time digits after the
            // eight date digits (14:05:09 ends in "140509"), so keys sort chronologically as text.
            // Two presets added within the same second get the same key, and Dictionary.Add below
            // then throws before the file is touched.
            string presetkey = DateTime.Now.ToString("yyyyMMddHHmmss");
            // The new element is created by the document read from the file, so it can be appended
            // to that document's root directly, and the same node object is the one stored in the
            // dictionary.
            XmlDocument xmlDoc = ConfigFileWriteReader.ReadConfig(PathUrl);
            var root = xmlDoc.SelectSingleNode(ParameterName.SceneConfig.ToString());
            XmlElement presetelem = xmlDoc.CreateElement(ParameterName.SceneInfo.ToString());
            presetelem.SetAttribute(ParameterName.PresetKey.ToString(), presetkey);
            // PresetName is the only value not taken from MainViewMode; lookups in the other
            // methods find it by element name, not by its position among the children.
            XmlElement presetnamenode = xmlDoc.CreateElement(ParameterName.PresetName.ToString()); presetnamenode.InnerText = presetname;

            //-------锁状态
            XmlElement lockstate = xmlDoc.CreateElement(ParameterName.LockState.ToString());
            // Each setting becomes the text of its own element via ToString() of the current
            // MainViewMode property; bool values come out as "True" or "False", which bool.Parse
            // in SendToDeviceXml accepts regardless of case.
            lockstate.InnerText = MainViewMode.LockState.ToString();
            XmlElement ledstate = xmlDoc.CreateElement(ParameterName.LEDState.ToString());
            ledstate.InnerText = MainViewMode.LEDState.ToString();
            XmlElement noisegatestate = xmlDoc.CreateElement(ParameterName.NoisegateState.ToString());
            noisegatestate.InnerText = MainViewMode.NoisegateState.ToString();
            XmlElement duckerstate = xmlDoc.CreateElement(ParameterName.DuckerState.ToString());
            duckerstate.InnerText = MainViewMode.DuckerState.ToString();
            XmlElement nightmodestate = xmlDoc.CreateElement(ParameterName.NightModeState.ToString());
            nightmodestate.InnerText = MainViewMode.NightModeState.ToString();
            XmlElement dspmode = xmlDoc.CreateElement(ParameterName.DspMode.ToString());
            dspmode.InnerText = MainViewMode.DspMode.ToString();
            XmlElement gainvalue = xmlDoc.CreateElement(ParameterName.GainValue.ToString());
            gainvalue.InnerText = MainViewMode.GainValue.ToString();
            XmlElement mixervalue = xmlDoc.CreateElement(ParameterName.MixerValue.ToString());
            mixervalue.InnerText = MainViewMode.MixerValue.ToString();
            XmlElement mixermute = xmlDoc.CreateElement(ParameterName.MixerMute.ToString());
            mixermute.InnerText = MainViewMode.MixerMute.ToString();
            XmlElement headphonemute = xmlDoc.CreateElement(ParameterName.HeadphoneMute.ToString());
            headphonemute.InnerText = MainViewMode.HeadphoneMute.ToString();
            XmlElement headphonevolume = xmlDoc.CreateElement(ParameterName.HeadphoneVolume.ToString());
            headphonevolume.InnerText = MainViewMode.HeadphoneVolume.ToString();
            XmlElement anslever = xmlDoc.CreateElement(ParameterName.AnsLever.ToString());
            anslever.InnerText = MainViewMode.AnsLever.ToString();
            XmlElement eqmode = xmlDoc.CreateElement(ParameterName.EQMode.ToString());
            eqmode.InnerText = MainViewMode.EQMode.ToString();
            XmlElement limbypass = xmlDoc.CreateElement(ParameterName.LimByPass.ToString());
            limbypass.InnerText = MainViewMode.LimByPass.ToString();
            XmlElement gainmute = xmlDoc.CreateElement(ParameterName.GainMute.ToString());
            // The element is named GainMute but holds MainViewMode.Mute, and SendToDeviceXml reads
            // GainMute back into Mute, so the two names must stay paired on both sides.
            gainmute.InnerText = MainViewMode.Mute.ToString();
            XmlElement compmode = xmlDoc.CreateElement(ParameterName.CompMode.ToString());
            compmode.InnerText = MainViewMode.CompMode.ToString();
            XmlElement tonemode = xmlDoc.CreateElement(ParameterName.ToneMode.ToString());
            tonemode.InnerText = MainViewMode.ToneMode.ToString();
            XmlElement nearlypos = xmlDoc.CreateElement(ParameterName.NearlyPos.ToString());
            nearlypos.InnerText = MainViewMode.NearlyPos.ToString();

            ////////////////////////////duker///////////// 
            XmlElement duckerstarttime = xmlDoc.CreateElement(ParameterName.DuckerStartTime.ToString());
            // Times and thresholds are written with the current culture's number formatting and
            // read back with double.Parse under the current culture, so a file written where the
            // decimal separator is a comma fails to parse where it is a point; SendToDeviceXml
            // catches and logs that error.
            duckerstarttime.InnerText = MainViewMode.DuckerStartTime.ToString();
            XmlElement duckerholdtime = xmlDoc.CreateElement(ParameterName.DuckerHoldTime.ToString());
            duckerholdtime.InnerText = MainViewMode.DuckerHoldTime.ToString();
            XmlElement duckerreleasetime = xmlDoc.CreateElement(ParameterName.DuckerReleaseTime.ToString());
            duckerreleasetime.InnerText = MainViewMode.DuckerReleaseTime.ToString();
            XmlElement duckerthreshold = xmlDoc.CreateElement(ParameterName.DuckerThreshold.ToString());
            duckerthreshold.InnerText = MainViewMode.DuckerThreshold.ToString();
            XmlElement duckergain = xmlDoc.CreateElement(ParameterName.DuckerGain.ToString());
            duckergain.InnerText = MainViewMode.DuckerGain.ToString();
            //////////////////////////limiter///////////// 
            XmlElement limiterstarttime = xmlDoc.CreateElement(ParameterName.LimiterStartTime.ToString());
            limiterstarttime.InnerText = MainViewMode.LimiterStartTime.ToString();
            XmlElement limiterreleasetime = xmlDoc.CreateElement(ParameterName.LimiterReleaseTime.ToString());
            limiterreleasetime.InnerText = MainViewMode.LimiterReleaseTime.ToString();
            XmlElement limiterthreshold = xmlDoc.CreateElement(ParameterName.LimiterThreshold.ToString());
            limiterthreshold.InnerText = MainViewMode.LimiterThreshold.ToString();
            //////////////////////////compressor///////////// 
            XmlElement compstarttime = xmlDoc.CreateElement(ParameterName.CompStartTime.ToString());
            compstarttime.InnerText = MainViewMode.CompStartTime.ToString();
            XmlElement compreleasetime = xmlDoc.CreateElement(ParameterName.CompReleaseTime.ToString());
            compreleasetime.InnerText = MainViewMode.CompReleaseTime.ToString();
            XmlElement compthreshold = xmlDoc.CreateElement(ParameterName.CompThreshold.ToString());
            compthreshold.InnerText = MainViewMode.CompThreshold.ToString();
            XmlElement comratio = xmlDoc.CreateElement(ParameterName.CompRatio.ToString());
            comratio.InnerText = MainViewMode.CompRatio.ToString();
            ///////////////////存放情景配置////////// 
            presetelem.AppendChild(presetnamenode);
            // Child order carries no meaning for reading, because SendToDeviceXml looks up each
            // value by element name.
            presetelem.AppendChild(duckerstate);
            presetelem.AppendChild(duckergain);
            presetelem.AppendChild(duckerholdtime);
            presetelem.AppendChild(duckerreleasetime);
            presetelem.AppendChild(duckerstarttime);
            presetelem.AppendChild(duckerthreshold);
            presetelem.AppendChild(limbypass);
            presetelem.AppendChild(limiterreleasetime);
            presetelem.AppendChild(limiterstarttime);
            presetelem.AppendChild(limiterthreshold);
            presetelem.AppendChild(gainmute);
            presetelem.AppendChild(compmode);
            presetelem.AppendChild(comratio);
            presetelem.AppendChild(compreleasetime);
            presetelem.AppendChild(compstarttime);
            presetelem.AppendChild(compthreshold);
            presetelem.AppendChild(nightmodestate);
            presetelem.AppendChild(dspmode);
            presetelem.AppendChild(gainvalue);
            presetelem.AppendChild(mixervalue);
            presetelem.AppendChild(headphonemute);
            presetelem.AppendChild(mixermute);
            presetelem.AppendChild(headphonevolume);
            presetelem.AppendChild(anslever);
            presetelem.AppendChild(eqmode);
            presetelem.AppendChild(tonemode);
            presetelem.AppendChild(nearlypos);
            presetelem.AppendChild(lockstate);
            presetelem.AppendChild(ledstate);
            presetelem.AppendChild(noisegatestate);
            // Captures four custom EQ curves (Index 0 to 3), each with seven sections (Index 0 to
            // 6), 28 Section elements in all. Equalizer_s must hold at least four entries and each
            // EQFilter at least seven, or the indexing throws before anything is added or saved.
            for (int i = 0; i < 4; i++)
            {
                XmlElement eq = xmlDoc.CreateElement(ParameterName.CustomEQ.ToString());
                eq.SetAttribute(ParameterName.Index.ToString(), i.ToString());
                for (int j = 0; j < 7; j++)
                {
                    XmlElement section = xmlDoc.CreateElement(ParameterName.Section.ToString());
                    section.SetAttribute(ParameterName.Index.ToString(), j.ToString());
                    // Freq, Gain and Bandwidth are attributes of the Section element rather than
                    // child elements; Bandwidth holds the filter's QValue, and SendToDeviceXml
                    // converts them back with Convert.ToUInt32 and Convert.ToInt32.
                    section.SetAttribute(ParameterName.Freq.ToString(), MainViewMode.Equalizer_s[i].EQFilter[j].Freq.Value.ToString());
                    section.SetAttribute(ParameterName.Gain.ToString(), MainViewMode.Equalizer_s[i].EQFilter[j].Gain.Value.ToString());
                    section.SetAttribute(ParameterName.Bandwidth.ToString(), MainViewMode.Equalizer_s[i].EQFilter[j].QValue.Value.ToString());
                    eq.AppendChild(section);
                }
                presetelem.AppendChild(eq);

            }

            // Added to the dictionary before the file is saved; if saving throws, the preset still
            // exists in memory and is written by the next SaveSceneConfig.
            SceneInfoList.Add(presetkey, presetelem);

            // Only this new element is appended; the rest of the file stays as it was read, so
            // unlike SaveSceneConfig this path does not rewrite the other presets from the
            // dictionary.
            root.AppendChild(presetelem);
            ConfigFileWriteReader.SaveConfig(xmlDoc, PathUrl);
        }

        /// <summary>
        /// 是否有同名的配置
        /// </summary>
        public static bool IsExistPresetName(string presetname)
        {
            // Same test as IsHaveSceneName with an early return: true at the first preset whose
            // PresetName text equals presetname exactly, false for no match or an empty
            // dictionary.
            foreach (var item in SceneInfoList.Values)
            {
                if (item.SelectSingleNode(ParameterName.PresetName.ToString()).InnerText == presetname)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 发送到设备
        /// </summary>
        /// <param name="xnl"></param>
        private static void SendToDeviceXml(XmlNode xnl)
        {
            //------------------先赋值同一级的-------------
            try
            {
                // Each value is parsed from the InnerText of the child element named by its
                // ParameterName and assigned straight to MainViewMode. The first missing element
                // or unparsable text throws, and the catch ends the whole call, leaving the values
                // assigned before it in place and the rest unchanged.
                MainViewMode.LEDState = bool.Parse(xnl.SelectSingleNode(ParameterName.LEDState.ToString()).InnerText);
                // Every assignment is followed by a pause of at least 5 ms on the calling thread.
                // Counting the sleeps, a preset with DspMode 0 passes 12 of them (about 60 ms) and
                // any other mode passes 28 (about 140 ms), and the total grows with each added
                // assignment.
                Thread.Sleep(5);
                MainViewMode.LockState = bool.Parse(xnl.SelectSingleNode(ParameterName.LockState.ToString()).InnerText);
                Thread.Sleep(5);
                MainViewMode.Mute = bool.Parse(xnl.SelectSingleNode(ParameterName.GainMute.ToString()).InnerText);
                Thread.Sleep(5);
                MainViewMode.NightModeState = bool.Parse(xnl.SelectSingleNode(ParameterName.NightModeState.ToString()).InnerText);
                Thread.Sleep(5);
                MainViewMode.GainValue = double.Parse(xnl.SelectSingleNode(ParameterName.GainValue.ToString()).InnerText);
                Thread.Sleep(5);
                MainViewMode.DspMode = int.Parse(xnl.SelectSingleNode(ParameterName.DspMode.ToString()).InnerText);
                Thread.Sleep(5);
                // The branch tests DspMode as read back from MainViewMode after being set. Mode 0
                // applies only ToneMode and NearlyPos; any other mode applies the EQ mode, noise
                // gate, ANS level, ducker, limiter and compressor settings and the custom EQ
                // curves instead. The other group's values in the file are ignored, even though
                // AddSceneConfig and ExportFile write both groups.
                if (MainViewMode.DspMode == 0)
                {
                    MainViewMode.ToneMode = int.Parse(xnl.SelectSingleNode(ParameterName.ToneMode.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.NearlyPos = int.Parse(xnl.SelectSingleNode(ParameterName.NearlyPos.ToString()).InnerText);
                    Thread.Sleep(5);
                }
                else
                {
                    MainViewMode.EQMode = int.Parse(xnl.SelectSingleNode(ParameterName.EQMode.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.NoisegateState = bool.Parse(xnl.SelectSingleNode(ParameterName.NoisegateState.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.AnsLever = int.Parse(xnl.SelectSingleNode(ParameterName.AnsLever.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.DuckerStartTime = double.Parse(xnl.SelectSingleNode(ParameterName.DuckerStartTime.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.DuckerHoldTime = double.Parse(xnl.SelectSingleNode(ParameterName.DuckerHoldTime.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.DuckerReleaseTime = double.Parse(xnl.SelectSingleNode(ParameterName.DuckerReleaseTime.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.DuckerThreshold = double.Parse(xnl.SelectSingleNode(ParameterName.DuckerThreshold.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.DuckerGain = double.Parse(xnl.SelectSingleNode(ParameterName.DuckerGain.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.DuckerState = bool.Parse(xnl.SelectSingleNode(ParameterName.DuckerState.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.LimiterStartTime = double.Parse(xnl.SelectSingleNode(ParameterName.LimiterStartTime.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.LimiterReleaseTime = double.Parse(xnl.SelectSingleNode(ParameterName.LimiterReleaseTime.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.LimiterThreshold = double.Parse(xnl.SelectSingleNode(ParameterName.LimiterThreshold.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.LimByPass = bool.Parse(xnl.SelectSingleNode(ParameterName.LimByPass.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.CompStartTime = double.Parse(xnl.SelectSingleNode(ParameterName.CompStartTime.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.CompReleaseTime = double.Parse(xnl.SelectSingleNode(ParameterName.CompReleaseTime.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.CompThreshold = double.Parse(xnl.SelectSingleNode(ParameterName.CompThreshold.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.CompRatio = double.Parse(xnl.SelectSingleNode(ParameterName.CompRatio.ToString()).InnerText);
                    Thread.Sleep(5);
                    MainViewMode.CompMode = int.Parse(xnl.SelectSingleNode(ParameterName.CompMode.ToString()).InnerText);
                    Thread.Sleep(5);

                    // Scans every child of the preset and acts only on CustomEQ elements, taking
                    // the curve number from their Index attribute rather than their position, so
                    // curves may appear in any order or be absent.
                    foreach (var item in xnl.ChildNodes)
                    {
                        XmlElement element = item as XmlElement;
                        if (element.Name.Equals(ParameterName.CustomEQ.ToString()))
                        {
                            int index = int.Parse(element.GetAttribute(ParameterName.Index.ToString()));

                            // Each child of a CustomEQ element is treated as one section, placed
                            // by its own Index attribute; an index outside the Equalizer_s or
                            // EQFilter range throws and ends the call through the catch.
                            foreach (XmlElement xmlEl in element.ChildNodes)
                            {
                                int section = int.Parse(xmlEl.GetAttribute(ParameterName.Index.ToString()));
                                // DevManager.IsSendToDevice is cleared before the three values of
                                // one section are written and set again after them, so it is false
                                // only while that section is being updated.
                                DevManager.IsSendToDevice = false;
                                string freq = xmlEl.GetAttribute(ParameterName.Freq.ToString());
                                string gain = xmlEl.GetAttribute(ParameterName.Gain.ToString());
                                string bw = xmlEl.GetAttribute(ParameterName.Bandwidth.ToString());
                                // An absent attribute comes back from GetAttribute as an empty
                                // string, which Convert.ToUInt32 and Convert.ToInt32 reject with a
                                // FormatException, handled by the catch below.
                                MainViewMode.Equalizer_s[index].EQFilter[section].Freq.Value = Convert.ToUInt32(freq);
                                MainViewMode.Equalizer_s[index].EQFilter[section].Gain.Value = Convert.ToInt32(gain);
                                MainViewMode.Equalizer_s[index].EQFilter[section].QValue.Value = Convert.ToInt32(bw);
                                // If any of the three conversions throws, this line is skipped,
                                // which is why the catch also sets the flag back to true.
                                DevManager.IsSendToDevice = true;
                            }


                        }
                    }
                }

                // These last values are applied for every DspMode, after the mode-specific group.
                MainViewMode.MixerValue = int.Parse(xnl.SelectSingleNode(ParameterName.MixerValue.ToString()).InnerText);
                Thread.Sleep(5);
                MainViewMode.HeadphoneMute = bool.Parse(xnl.SelectSingleNode(ParameterName.HeadphoneMute.ToString()).InnerText);
                Thread.Sleep(5);
                MainViewMode.MixerMute = bool.Parse(xnl.SelectSingleNode(ParameterName.MixerMute.ToString()).InnerText);
                Thread.Sleep(5);
                MainViewMode.HeadphoneVolume = double.Parse(xnl.SelectSingleNode(ParameterName.HeadphoneVolume.ToString()).InnerText);
                Thread.Sleep(5);
                MainViewMode.AnsLever = int.Parse(xnl.SelectSingleNode(ParameterName.AnsLever.ToString()).InnerText);
            }
            catch (Exception e)
            {
                // Restores the flag in case the exception came from inside the section loop while
                // it was false. The exception is logged through PLogs.Error with its full text and
                // not rethrown, so callers get no signal that the restore stopped partway.
                DevManager.IsSendToDevice = true;
                PLogs.Error("SendToDeviceXml", e.ToString());
            }


        }

        /// <summary>
        /// Applies a stored preset by key. The dictionary lookup runs outside SendToDeviceXml's
        /// try, so an unknown key throws KeyNotFoundException to the caller instead of being
        /// logged.
        /// </summary>
        public static void DownLoadFile(string presetKey)
        {
            SendToDeviceXml(SceneInfoList[presetKey]);
        }

        /// <summary>
        /// 导入配置文件
        /// </summary>
        public static void ImportFile()
        {
            // Lets the user pick an XML file and applies its first SceneInfo element to
            // MainViewMode, without adding it to SceneInfoList or to the scene file.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            //------过滤类型
            openFileDialog.Filter = "(.xml)|*.xml";
            //于点击"打开"按钮时后验证文件名是否有效
            bool? result = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true proceeds, while false or
            // null does nothing.
            if (result == true)
            {
                // The extension test is a case-sensitive substring check on the file name, so
                // "a.XML" is skipped and "b.xml.bak" passes.
                if (openFileDialog.SafeFileName.Contains(".xml"))
                {
                    // The root must be a SceneConfig element, or the first SelectSingleNode
                    // returns null and the chained call throws here, outside SendToDeviceXml's
                    // try. With several SceneInfo elements only the first is applied; with none,
                    // null is passed on and the resulting error is caught and logged there.
                    XmlDocument xml_Doc = ConfigFileWriteReader.ReadConfig(openFileDialog.FileName);
                    var file_item = xml_Doc.SelectSingleNode(ParameterName.SceneConfig.ToString()).SelectSingleNode(ParameterName.SceneInfo.ToString());
                    SendToDeviceXml(file_item);
                    return;
                }
            }

        }

        /// <summary>
        /// 导出配置文件
        /// </summary>
        public static void ExportFile()
        {
            // Writes the current MainViewMode settings to a new standalone file chosen by the
            // user, in the same SceneConfig/SceneInfo layout that ImportFile reads; SceneInfoList
            // and the scene file are left unchanged.
            SaveFileDialog sv = new SaveFileDialog();
            //------过滤类型
            sv.Filter = "(.xml)|*.xml";
            //于点击"打开"按钮时后验证文件名是否有效
            bool? result = sv.ShowDialog();
            // Only a confirmed dialog writes anything; cancelling returns without building the
            // document.
            if (result == true)
            {
                //-----指定一个存放文件路径 
                #region 声明文件

                XmlDocument xmlDoc = new XmlDocument();
                // The declaration is created before the root but must be appended first, since
                // XmlDocument accepts an XmlDeclaration only as the document's first node.
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                XmlElement root = xmlDoc.CreateElement(ParameterName.SceneConfig.ToString());
                xmlDoc.AppendChild(xmldecl);
                xmlDoc.AppendChild(root);
                // SelectSingleNode finds the root that was just appended, so rootnode is the same
                // element as root.
                var rootnode = xmlDoc.SelectSingleNode(ParameterName.SceneConfig.ToString());

                #endregion

                #region 创建数据节点
                XmlElement presetelem = xmlDoc.CreateElement(ParameterName.SceneInfo.ToString());
                // The key is the export time in the same fourteen-digit format as AddSceneConfig;
                // SendToDeviceXml does not read PresetKey, so it has no effect on import.
                presetelem.SetAttribute(ParameterName.PresetKey.ToString(), DateTime.Now.ToString("yyyyMMddHHmmss"));
                XmlElement presetnamenode = xmlDoc.CreateElement(ParameterName.PresetName.ToString());
                string pname = string.Empty;
                // The preset name is the saved file name up to its first dot: "Studio.v2.xml"
                // gives "Studio"; a name without any dot leaves pname empty.
                if (sv.SafeFileName.Contains("."))
                {
                    pname = sv.SafeFileName.Substring(0, sv.SafeFileName.IndexOf('.'));
                }

                // An empty name, such as from ".xml" where the first dot is at position 0, falls
                // back to "Custom scene" plus one more than the current preset count, so with
                // three presets loaded it becomes "Custom scene4"; it is not checked against
                // existing names.
                if (string.IsNullOrEmpty(pname))
                {
                    pname = "Custom scene" + (SceneInfoList.Count + 1);
                }
                presetnamenode.InnerText = pname;
                //-------锁状态
                XmlElement lockstate = xmlDoc.CreateElement(ParameterName.LockState.ToString());
                // As in AddSceneConfig, each setting is written as element text from ToString() of
                // the current property, with GainMute again taken from MainViewMode.Mute.
                lockstate.InnerText = MainViewMode.LockState.ToString();
                XmlElement ledstate = xmlDoc.CreateElement(ParameterName.LEDState.ToString());
                ledstate.InnerText = MainViewMode.LEDState.ToString();
                XmlElement noisegatestate = xmlDoc.CreateElement(ParameterName.NoisegateState.ToString());
                noisegatestate.InnerText = MainViewMode.NoisegateState.ToString();
                XmlElement duckerstate = xmlDoc.CreateElement(ParameterName.DuckerState.ToString());
                duckerstate.InnerText = MainViewMode.DuckerState.ToString();
                XmlElement nightmodestate = xmlDoc.CreateElement(ParameterName.NightModeState.ToString());
                nightmodestate.InnerText = MainViewMode.NightModeState.ToString();
                XmlElement dspmode = xmlDoc.CreateElement(ParameterName.DspMode.ToString());
                dspmode.InnerText = MainViewMode.DspMode.ToString();
                XmlElement gainvalue = xmlDoc.CreateElement(ParameterName.GainValue.ToString());
                gainvalue.InnerText = MainViewMode.GainValue.ToString();
                XmlElement mixervalue = xmlDoc.CreateElement(ParameterName.MixerValue.ToString());
                mixervalue.InnerText = MainViewMode.MixerValue.ToString();
                XmlElement mixermute = xmlDoc.CreateElement(ParameterName.MixerMute.ToString());
                mixermute.InnerText = MainViewMode.MixerMute.ToString();
                XmlElement headphonemute = xmlDoc.CreateElement(ParameterName.HeadphoneMute.ToString());
                headphonemute.InnerText = MainViewMode.HeadphoneMute.ToString();
                XmlElement headphonevolume = xmlDoc.CreateElement(ParameterName.HeadphoneVolume.ToString());
                headphonevolume.InnerText = MainViewMode.HeadphoneVolume.ToString();
                XmlElement anslever = xmlDoc.CreateElement(ParameterName.AnsLever.ToString());
                anslever.InnerText = MainViewMode.AnsLever.ToString();
                XmlElement eqmode = xmlDoc.CreateElement(ParameterName.EQMode.ToString());
                eqmode.InnerText = MainViewMode.EQMode.ToString();
                XmlElement limbypass = xmlDoc.CreateElement(ParameterName.LimByPass.ToString());
                limbypass.InnerText = MainViewMode.LimByPass.ToString();
                XmlElement gainmute = xmlDoc.CreateElement(ParameterName.GainMute.ToString());
                gainmute.InnerText = MainViewMode.Mute.ToString();
                XmlElement compmode = xmlDoc.CreateElement(ParameterName.CompMode.ToString());
                compmode.InnerText = MainViewMode.CompMode.ToString();
                XmlElement tonemode = xmlDoc.CreateElement(ParameterName.ToneMode.ToString());
                tonemode.InnerText = MainViewMode.ToneMode.ToString();
                XmlElement nearlypos = xmlDoc.CreateElement(ParameterName.NearlyPos.ToString());
                nearlypos.InnerText = MainViewMode.NearlyPos.ToString();

                ////////////////////////////duker///////////// 
                XmlElement duckerstarttime = xmlDoc.CreateElement(ParameterName.DuckerStartTime.ToString());
                duckerstarttime.InnerText = MainViewMode.DuckerStartTime.ToString();
                XmlElement duckerholdtime = xmlDoc.CreateElement(ParameterName.DuckerHoldTime.ToString());
                duckerholdtime.InnerText = MainViewMode.DuckerHoldTime.ToString();
                XmlElement duckerreleasetime = xmlDoc.CreateElement(ParameterName.DuckerReleaseTime.ToString());
                duckerreleasetime.InnerText = MainViewMode.DuckerReleaseTime.ToString();
                XmlElement duckerthreshold = xmlDoc.CreateElement(ParameterName.DuckerThreshold.ToString());
                duckerthreshold.InnerText = MainViewMode.DuckerThreshold.ToString();
                XmlElement duckergain = xmlDoc.CreateElement(ParameterName.DuckerGain.ToString());
                duckergain.InnerText = MainViewMode.DuckerGain.ToString();
                //////////////////////////limiter///////////// 
                XmlElement limiterstarttime = xmlDoc.CreateElement(ParameterName.LimiterStartTime.ToString());
                limiterstarttime.InnerText = MainViewMode.LimiterStartTime.ToString();
                XmlElement limiterreleasetime = xmlDoc.CreateElement(ParameterName.LimiterReleaseTime.ToString());
                limiterreleasetime.InnerText = MainViewMode.LimiterReleaseTime.ToString();
                XmlElement limiterthreshold = xmlDoc.CreateElement(ParameterName.LimiterThreshold.ToString());
                limiterthreshold.InnerText = MainViewMode.LimiterThreshold.ToString();
                //////////////////////////compressor///////////// 
                XmlElement compstarttime = xmlDoc.CreateElement(ParameterName.CompStartTime.ToString());
                compstarttime.InnerText = MainViewMode.CompStartTime.ToString();
                XmlElement compreleasetime = xmlDoc.CreateElement(ParameterName.CompReleaseTime.ToString());
                compreleasetime.InnerText = MainViewMode.CompReleaseTime.ToString();
                XmlElement compthreshold = xmlDoc.CreateElement(ParameterName.CompThreshold.ToString());
                compthreshold.InnerText = MainViewMode.CompThreshold.ToString();
                XmlElement comratio = xmlDoc.CreateElement(ParameterName.CompRatio.ToString());
                comratio.InnerText = MainViewMode.CompRatio.ToString();
                ///////////////////存放情景配置////////// 
                presetelem.AppendChild(presetnamenode);
                presetelem.AppendChild(duckerstate);
                presetelem.AppendChild(duckergain);
                presetelem.AppendChild(duckerholdtime);
                presetelem.AppendChild(duckerreleasetime);
                presetelem.AppendChild(duckerstarttime);
                presetelem.AppendChild(duckerstate);
                presetelem.AppendChild(duckerthreshold);
                presetelem.AppendChild(limbypass);
                presetelem.AppendChild(limiterreleasetime);
                presetelem.AppendChild(limiterstarttime);
                presetelem.AppendChild(limiterthreshold);
                presetelem.AppendChild(gainmute);
                presetelem.AppendChild(compmode);
                presetelem.AppendChild(comratio);
                presetelem.AppendChild(compreleasetime);
                presetelem.AppendChild(compstarttime);
                presetelem.AppendChild(compthreshold);
                presetelem.AppendChild(nightmodestate);
                presetelem.AppendChild(dspmode);
                presetelem.AppendChild(gainvalue);
                presetelem.AppendChild(mixervalue);
                presetelem.AppendChild(headphonemute);
                presetelem.AppendChild(mixermute);
                presetelem.AppendChild(headphonevolume);
                presetelem.AppendChild(anslever);
                presetelem.AppendChild(eqmode);
                presetelem.AppendChild(tonemode);
                presetelem.AppendChild(nearlypos);
                presetelem.AppendChild(lockstate);
                presetelem.AppendChild(ledstate);
                presetelem.AppendChild(noisegatestate);
                // Same four-by-seven EQ capture as in AddSceneConfig, 28 section entries, each
                // carrying the Index, Freq, Gain and Bandwidth attributes that SendToDeviceXml
                // uses to place and convert the values.
                for (int i = 0; i < 4; i++)
                {
                    XmlElement eq = xmlDoc.CreateElement(ParameterName.CustomEQ.ToString());
                    eq.SetAttribute(ParameterName.Index.ToString(), i.ToString());
                    for (int j = 0; j < 7; j++)
                    {
                        XmlElement items = xmlDoc.CreateElement(ParameterName.CustomEQ.ToString());
                        items.SetAttribute(ParameterName.Index.ToString(), j.ToString());
                        items.SetAttribute(ParameterName.Freq.ToString(), MainViewMode.Equalizer_s[i].EQFilter[j].Freq.Value.ToString());
                        items.SetAttribute(ParameterName.Gain.ToString(), MainViewMode.Equalizer_s[i].EQFilter[j].Gain.Value.ToString());
                        items.SetAttribute(ParameterName.Bandwidth.ToString(), MainViewMode.Equalizer_s[i].EQFilter[j].QValue.Value.ToString());
                        eq.AppendChild(items);
                    }
                    presetelem.AppendChild(eq);
                }
                #endregion


                rootnode.AppendChild(presetelem);


                // Saved with XmlDocument.Save straight to the chosen path rather than through
                // ConfigFileWriteReader, replacing any file already there.
                xmlDoc.Save(sv.FileName);
            }

        }

    }
}
