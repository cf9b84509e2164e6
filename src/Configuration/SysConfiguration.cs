/*
 * Keeps the application's settings in static fields: language, three processing switches, light or
 * dark theme, the recording folder, and a set of theme-dependent images and a slider style.
 * GetSysConfig reads an XML file under the working directory and assigns each value through its
 * property setter. Every setter raises StaticPropertyChanged and then calls SaveSysConfig, which
 * writes only LangCode, IsBrightMode and RecordPath back to the same file. Setting IsBrightMode
 * also calls SetDictionaryResources, which swaps brushes, images and the slider style, and then
 * raises ModeChaned. Each of those image and style assignments goes through a setter too, so a
 * single theme change rewrites the file many times.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace Seeker.Configuration
{
    /// <summary>
    /// 软件配置--其他的
    /// </summary>
    public class SysConfiguration
    {
        /// <summary>
        /// Pack URI base for the images in the Seeker assembly. The "Properties/.." pair cancels
        /// out, so names resolve under Resources. It is declared first because C# runs static
        /// initializers in textual order, and the image field initializers below concatenate onto
        /// it.
        /// </summary>
        private static readonly string imgPath = "pack://application:,,,/Seeker;component/Properties/../Resources/";
        #region 运行状态
        /// <summary>
        /// 属性值变更事件
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        /// <summary>
        /// Called by every property setter in this class, so any change is announced and then
        /// persisted at once. Callers such as GetSysConfig therefore cause one file write per
        /// assigned property.
        /// </summary>
        public static void NotifyChanged(string propertyName)
        {
            // The sender passed to handlers is the property name string, not an object instance,
            // because the class is static.
            StaticPropertyChanged?.Invoke(propertyName, new PropertyChangedEventArgs(propertyName));
            //写入配置文件
            SaveSysConfig();
        }
        #endregion
        #region 退出系统配置
        /// <summary>
        /// 退出前保存
        /// </summary>
        public static void SaveSysConfig()
        {
            // Reads the file fresh on each save and changes only three nodes, so the other nodes
            // in the file keep whatever text they already had.
            XmlDocument configDoc = ConfigFileWriteReader.ReadConfig(PathUrl);
            // SelectSingleNode on the document finds the root element named SysConfig, then its
            // child. If either element is missing, the call returns null and the InnerText
            // assignment throws.
            configDoc.SelectSingleNode(XmlElementName.SysConfig.ToString()).SelectSingleNode(XmlElementName.LangCode.ToString()).InnerText = LangCode;
            // bool.ToString gives "True" or "False", which bool.Parse in GetSysConfig reads back
            // without change.
            configDoc.SelectSingleNode(XmlElementName.SysConfig.ToString()).SelectSingleNode(XmlElementName.IsBrightMode.ToString()).InnerText = IsBrightMode.ToString();
            configDoc.SelectSingleNode(XmlElementName.SysConfig.ToString()).SelectSingleNode(XmlElementName.RecordPath.ToString()).InnerText = RecordPath;
            ConfigFileWriteReader.SaveConfig(configDoc, PathUrl);
        }
        /// <summary>
        /// 获取配置文件
        /// </summary>
        public static void GetSysConfig()
        {
            // All later values in this method come from this one loaded document. The saves
            // triggered by each setter along the way do not change what is read afterwards.
            XmlDocument configDoc = ConfigFileWriteReader.ReadConfig(PathUrl);
            // Assigning through the property calls SaveSysConfig at once. At that point
            // IsBrightMode and RecordPath still hold their defaults, and those defaults are
            // written to the file until their own assignments below.
            LangCode = configDoc.SelectSingleNode(XmlElementName.SysConfig.ToString()).SelectSingleNode(XmlElementName.LangCode.ToString()).InnerText;
            
            // bool.Parse accepts "true" or "false" in any letter case, with surrounding
            // whitespace. Any other text, including an empty node, throws FormatException and
            // stops the rest of the load.
            IsHaveNoise = bool.Parse(configDoc.SelectSingleNode(XmlElementName.SysConfig.ToString()).SelectSingleNode(XmlElementName.IsHaveNoise.ToString()).InnerText);
            IsHaveAns = bool.Parse(configDoc.SelectSingleNode(XmlElementName.SysConfig.ToString()).SelectSingleNode(XmlElementName.IsHaveAns.ToString()).InnerText);
            IsHaveDucker = bool.Parse(configDoc.SelectSingleNode(XmlElementName.SysConfig.ToString()).SelectSingleNode(XmlElementName.IsHaveDucker.ToString()).InnerText);
            
            // Assigning this applies the theme as well, by rebuilding the brushes and images and
            // raising ModeChaned, even when the stored value equals the current one.
            IsBrightMode = bool.Parse(configDoc.SelectSingleNode(XmlElementName.SysConfig.ToString()).SelectSingleNode(XmlElementName.IsBrightMode.ToString()).InnerText);
            string rpath = configDoc.SelectSingleNode(XmlElementName.SysConfig.ToString()).SelectSingleNode(XmlElementName.RecordPath.ToString()).InnerText;
            // A stored path is adopted only if it is non-empty and the folder already exists.
            // Otherwise RecordPath keeps its current value, by default CurrentDirectory\Records,
            // and no save is triggered for it.
            if (!string.IsNullOrEmpty(rpath)&&System.IO.Directory.Exists(rpath))
            {
                RecordPath = rpath;
            }

            // This covers the default path, or an earlier value that no longer exists.
            // DirectoryInfo.Create also creates any missing parent folders and does nothing if the
            // folder already exists.
            if(!System.IO.Directory.Exists(RecordPath))
            {
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(RecordPath);     //检查目录是否存在，不存在就创建
                dir.Create();
            }
        }
        #endregion
        #region Stle配置
        /// <summary>
        /// 系统样式--浅色深色
        /// </summary>
        public static ResourceDictionary dicColor = new ResourceDictionary { Source = new Uri("/Seeker;component/UserStyle/ColorStyles.xaml", UriKind.RelativeOrAbsolute) };
        /// <summary>
        /// 系统样式--样式
        /// </summary>
        public static ResourceDictionary dicStyle = new ResourceDictionary { Source = new Uri("/Seeker;component/UserStyle/UserControlStyles.xaml", UriKind.RelativeOrAbsolute) };

        /// <summary>
        /// Builds a fresh color dictionary from ColorStyles.xaml and overrides four brushes for the
        /// current mode. It replaces every theme image and the slider style through their setters,
        /// then merges the dictionary into the application resources.
        /// </summary>
        private static void SetDictionaryResources()
        {
            // 创建新的资源字典实例，用于存储颜色资源
            ResourceDictionary newDictionary = new ResourceDictionary { Source = new Uri("/Seeker;component/UserStyle/ColorStyles.xaml", UriKind.RelativeOrAbsolute) };
            // 设置默认的前景色，根据不同的模式设置为不同的颜色
            newDictionary["DefaultForeColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBrightMode ? "#000000" : "#FFFFFF"));
            // Secondary foreground color: #444444 on the light theme and #999999 on the dark one.
            newDictionary["DefaultForeColor2"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBrightMode ? "#444444" : "#999999"));
            // 设置默认的背景色，根据不同的模式设置为不同的颜色
            newDictionary["ViewBackColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBrightMode ? "#E8EDF0" : "#1f2428"));
            // 设置下拉项悬停的背景色，根据不同的模式设置为不同的颜色
            newDictionary["CoboxItemOverColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBrightMode ? "#F5F5F5" : "#34393F"));

            // 加载背景图
            BigBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "bkg2.png" : "bkg.png"), UriKind.RelativeOrAbsolute));
            // Light-theme file names mostly add a "2" suffix to the dark-theme name. The dark logo
            // is "LOGO.png" in capitals, so the pairs are listed one by one rather than built from
            // a rule.
            LogoBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "logo2.png" : "LOGO.png"), UriKind.RelativeOrAbsolute));
            ContentBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "content_bkg2.png" : "content_bkg.png"), UriKind.RelativeOrAbsolute));
            AudioBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "audiobkg2.png" : "audiobkg.png"), UriKind.RelativeOrAbsolute));
            FuncModeBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "funcMode2.png" : "funcMode.png"), UriKind.RelativeOrAbsolute));
            MicBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "mix_mic2.png" : "mix_mic.png"), UriKind.RelativeOrAbsolute));
            SysBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "mix_sys2.png" : "mix_sys.png"), UriKind.RelativeOrAbsolute));
            EQControlBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "eqbkg2.png" : "eqbkg.png"), UriKind.RelativeOrAbsolute));
            GainBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "gainbkg2.png" : "gainbkg.png"), UriKind.RelativeOrAbsolute));
            // For this image the dark-theme file carries the suffix "1" instead of no suffix.
            NFBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "NFBKG2.png" : "NFBKG1.png"), UriKind.RelativeOrAbsolute));
            // 设置样式
            SliderStyle = IsBrightMode ? (Style)dicStyle["SliderEx2"] : (Style)dicStyle["SliderEx"];
            // This assignment and the next one come after the slider style, but like the others
            // each one still triggers its own save and change notification.
            FarBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "f2.png" : "f1.png"), UriKind.RelativeOrAbsolute));
            NearBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + (IsBrightMode ? "n2.png" : "n1.png"), UriKind.RelativeOrAbsolute));
            // 将新字典添加到应用程序的资源中
            Application.Current.Resources.MergedDictionaries.Add(newDictionary);
        }


        /// <summary>
        /// The initial value uses dicStyle, which is declared earlier and so is already loaded when
        /// this initializer runs. "SliderEx" is the dark-theme style, matching the false default of
        /// _IsBrightMode.
        /// </summary>
        private static Style _SliderStyle = (Style)dicStyle["SliderEx"];
        public static Style SliderStyle
        {
            get { return _SliderStyle; }
            // The style is not stored in the XML file. It is rebuilt from IsBrightMode each time
            // the mode is set.
            set { _SliderStyle = value; NotifyChanged("SliderStyle"); }
        }
        #endregion
        #region 前处理配置
        /// <summary>
        /// The default true applies until GetSysConfig loads the stored value. SaveSysConfig never
        /// writes this flag back, so changes made at runtime last only for the session.
        /// </summary>
        private static bool _isHaveNoise = true;
        /// <summary>
        /// 是否包含噪声抑制
        /// </summary>
        public static bool IsHaveNoise
        {
            // Plain read of the static field, with no file access.
            get { return _isHaveNoise; }
            set { _isHaveNoise = value; NotifyChanged("IsHaveNoise"); }
        }
        private static bool _isHaveAns = true;
        /// <summary>
        /// 是否包含AnsDsp
        /// </summary>
        public static bool IsHaveAns
        {
            get { return _isHaveAns; }
            set { _isHaveAns = value; NotifyChanged("IsHaveAns"); }
        }
        private static bool _isHaveDucker = true;
        /// <summary>
        /// 是否包含压制效果
        /// </summary>
        public static bool IsHaveDucker
        {
            get { return _isHaveDucker; }
            set { _isHaveDucker = value; NotifyChanged("IsHaveDucker"); }
        }
        #endregion
        #region 路径配置
        /// <summary>
        /// 路径配置
        /// </summary>
        private static string _RecordPath = System.Environment.CurrentDirectory + @"\Records";
        /// <summary>
        /// 录制路径
        /// </summary>
        public static string RecordPath
        {
            get { return _RecordPath; }
            // The setter does not check the path or create the folder. Only GetSysConfig checks
            // that the folder exists and creates it.
            set { _RecordPath = value; NotifyChanged("RecordPath"); }
        }

        #endregion
        #region 通讯配置
        /// <summary>
        /// 语言编码
        /// </summary>
        private static string _langcode = "zh-CN";
        public static string LangCode
        {
            get { return _langcode; }
            // The new code is written to the file at once through NotifyChanged. Nothing in this
            // class applies the language beyond storing it.
            set { _langcode = value; NotifyChanged("LangCode"); }
        }

        /// <summary>
        /// 是否是亮色主题
        /// </summary>
        private static bool _IsBrightMode = false;

        /// <summary>
        /// 模式改变事件
        /// </summary>
        public static event EventHandler ModeChaned;

        /// <summary>
        /// Order inside the setter: the value is stored and saved first, then resources and images
        /// are rebuilt, then ModeChaned fires. Handlers of ModeChaned therefore see the new images
        /// and brushes. ModeChaned is raised with a null sender and null arguments.
        /// </summary>
        public static bool IsBrightMode
        {
            get { return _IsBrightMode; }
            set { _IsBrightMode = value; NotifyChanged("IsBrightMode"); SetDictionaryResources(); ModeChaned?.Invoke(null, null); }
        }

        /// <summary>
        /// Each image field starts with its dark-theme file, matching the false default of
        /// IsBrightMode. They change only when IsBrightMode is assigned.
        /// </summary>
        private static ImageSource _BigBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "bkg.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource BigBkg
        {
            get { return _BigBkg; }
            set { _BigBkg = value; NotifyChanged("BigBkg"); }
        }

        private static ImageSource _logoBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "LOGO.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource LogoBkg
        {
            get { return _logoBkg; }
            set { _logoBkg = value; NotifyChanged("LogoBkg"); }
        }


        private static ImageSource _ContentBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "content_bkg.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// content内容区背景图
        /// </summary>
        public static System.Windows.Media.ImageSource ContentBkg
        {
            get { return _ContentBkg; }
            set { _ContentBkg = value; NotifyChanged("ContentBkg"); }
        }

        private static ImageSource _AudioBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "audiobkg.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource AudioBkg
        {
            get { return _AudioBkg; }
            set { _AudioBkg = value; NotifyChanged("AudioBkg"); }
        }

        /// <summary>
        /// The dark-theme default here is "NFBKG1.png". Its light counterpart is "NFBKG2.png" in
        /// SetDictionaryResources.
        /// </summary>
        private static ImageSource _NFBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "NFBKG1.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource NFBkg
        {
            get { return _NFBkg; }
            set { _NFBkg = value; NotifyChanged("NFBkg"); }
        }

        private static ImageSource _FuncModeBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "funcMode.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource FuncModeBkg
        {
            get { return _FuncModeBkg; }
            set { _FuncModeBkg = value; NotifyChanged("FuncModeBkg"); }
        }

        private static ImageSource _MicBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "mix_mic.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource MicBkg
        {
            get { return _MicBkg; }
            set { _MicBkg = value; NotifyChanged("MicBkg"); }
        }

        private static ImageSource _SysBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "mix_sys.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource SysBkg
        {
            get { return _SysBkg; }
            set { _SysBkg = value; NotifyChanged("SysBkg"); }
        }

        private static ImageSource _gainbkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "gainbkg.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource GainBkg
        {
            get { return _gainbkg; }
            set { _gainbkg = value; NotifyChanged("GainBkg"); }
        }

        private static ImageSource _EQControlBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "eqbkg.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource EQControlBkg
        {
            get { return _EQControlBkg; }
            set { _EQControlBkg = value; NotifyChanged("EQControlBkg"); }
        }

        /// <summary>
        /// FarBkg and NearBkg default to "f1.png" and "n1.png". The light theme uses the files
        /// ending in "2".
        /// </summary>
        private static ImageSource _FarBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "f1.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource FarBkg
        {
            get { return _FarBkg; }
            set { _FarBkg = value; NotifyChanged("FarBkg"); }
        }

        private static ImageSource _NearBkg = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(imgPath + "n1.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 背景图
        /// </summary>
        public static System.Windows.Media.ImageSource NearBkg
        {
            get { return _NearBkg; }
            set { _NearBkg = value; NotifyChanged("NearBkg"); }
        }
        #endregion

        /// <summary>
        /// 配置文件路径
        /// </summary>
        private static string PathUrl = System.Environment.CurrentDirectory + @"\Config\SysConfig.xml";


        /// <summary>
        /// 配置文件节点
        /// </summary>
        public enum XmlElementName
        {
            /// <summary>
            /// 系统配置
            /// </summary>
            SysConfig, 
            /// <summary>
            /// 语言类型
            /// </summary>
            LangCode,
            /// <summary>
            /// 是否有降噪 
            /// </summary>
            IsHaveNoise,
            /// <summary>
            /// 是否有AnsDsp 
            /// </summary>
            IsHaveAns,
            /// <summary>
            /// 是否有压制效果 
            /// </summary>
            IsHaveDucker,
            /// <summary>
            /// 是明亮色系
            /// </summary>
            IsBrightMode,
            /// <summary>
            /// 录制路径
            /// </summary>
            RecordPath,
        }
    }
}
