/*
 * Main window of a USB HID audio device panel. The constructor loads configuration, starts
 * DevManager on the UI dispatcher and wires control events to static events on MainViewMode,
 * LanguageConfig, SysConfiguration and NAudioRecordHelper. Navigation is driven by
 * MainViewMode.ViewIndex: menu picks and buttons set it, and ViewIndexChanged shows the child view
 * whose Tag matches and slides the panel in, with 0 meaning home. A WM_DEVICECHANGE hook and the
 * Loaded event both call ConnectDevice. A firmware upgrade loads a .bin file, pauses the
 * MainViewMode timer and sends a start command. UpGradeHandle later shows the result, and a
 * 2-second timer then resets to home.
 */
using Microsoft.Expression.Shapes;
using Seeker.Configuration;
using Seeker.Core;
using Seeker.CustomControl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Seeker
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 弧形
        /// </summary>
        private List<Arc> Arcs;

        /// <summary>
        /// English subtitles for the menu entries, indexed 0 to 3 for scene, setting, about and
        /// reset in Combox_list_SelectionChanged. The upgrade entry has no subtitle.
        /// </summary>
        private string[] comboxStringList = new string[]
        {
            "/  SCENE MANAGEMENT",
            "/  SETTING",
            "/  CONCERNING",
            "/  FACTORY RESET"
        };

        /// <summary>
        /// DEVICECHANGE is the Win32 WM_DEVICECHANGE message, the only member WndProc compares
        /// against.
        /// </summary>
        private enum WM:int
        {
            DEVICECHANGE = 0x0219,
            DEVICEARRIVAL = 0x80000,
            DEVICEREMOVE = 0x8004,

        }

        /// <summary>
        /// 主窗口构造函数
        /// </summary>
        public MainWindow()
        {
            // Configuration is loaded before the XAML is built and before init reads
            // SysConfiguration.LangCode and IsBrightMode.
            GetConfigs();
            InitializeComponent();

            Core.DevManager.Run(Dispatcher);

            // arc1 to arc7 exist only after InitializeComponent. The list must be built before
            // events are wired, because Knob_gain_ValueChanged iterates it.
            Arcs = new List<Arc>() { arc1, arc2, arc3, arc4, arc5, arc6, arc7 };
            initEventHandle();
            init();
        }

        /// <summary>
        /// Maps LangCode to the index used in every LanguageConfig string array: "zh-CN" gives 0,
        /// "zh-CHT" gives 2, and anything else, including null, gives 1.
        /// </summary>
        private void init()
        {
            if (SysConfiguration.LangCode == "zh-CN")
            {
                LanguageConfig.Code = 0;
            }
            else if (SysConfiguration.LangCode == "zh-CHT")
            {
                LanguageConfig.Code = 2;
            }
            else
            {
                LanguageConfig.Code = 1;
            }

            level_sys.IsDefault = SysConfiguration.IsBrightMode;
            level_microphone.IsDefault = SysConfiguration.IsBrightMode;
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void initEventHandle()
        {
            this.PreviewKeyDown += MainWindow_PreviewKeyDown;
            Views.MainViewMode.MainViewMode.ExitDspSetView += ExitDspSetView_EventHandler;
            knob_gain.ValueChanged += Knob_gain_ValueChanged;
            btn_close.PreviewMouseLeftButtonDown += Btn_close_PreviewMouseLeftButtonDown;
            btn_min.PreviewMouseLeftButtonDown += Btn_min_PreviewMouseLeftButtonDown;
            btn_record.PreviewMouseLeftButtonDown += Btn_record_PreviewMouseLeftButtonDown;
            grid_title.PreviewMouseMove += Grid_PreviewMouseMove;
            this.Loaded += MainWindow_Loaded;
            combox_list.SelectionChanged += Combox_list_SelectionChanged;
            Views.MainViewMode.MainViewMode.ViewIndexChanged += MainViewMode_ViewIndexChanged;
            Views.MainViewMode.MainViewMode.MeterChanged += MainViewMode_MeterChanged;
            LanguageConfig.LanguageChanged += LanguageChanged;
            NAudioRecordHelper.RecordingChanged += RecordingChanged;
            // Removing the handler before adding it keeps this window subscribed at most once to
            // the static event.
            Views.MainViewMode.MainViewMode.UpGradeHandle -= MainViewMode_UpGradeHandle;
            Views.MainViewMode.MainViewMode.UpGradeHandle += MainViewMode_UpGradeHandle;
            SysConfiguration.ModeChaned += SysConfiguration_ModeChaned;
        }

        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab and Alt keys are swallowed before any control sees them. Key.System is what WPF
            // reports for keys pressed together with Alt.
            if (e.Key == Key.Tab ||
                e.Key == Key.LeftAlt ||
                e.Key == Key.RightAlt ||
                e.Key == Key.System)
            {
                e.Handled = true;
            }
        }

        private void SysConfiguration_ModeChaned(object sender, EventArgs e)
        {
            level_sys.IsDefault = SysConfiguration.IsBrightMode;
            level_microphone.IsDefault = SysConfiguration.IsBrightMode;
        }

        /// <summary>
        /// The sender carries the upgrade result as a boxed bool. The tip is shown, and a 2000 ms
        /// timer later hides it and returns home.
        /// </summary>
        private void MainViewMode_UpGradeHandle(object sender, EventArgs e)
        {
            bool isOK = (bool)sender;

            lbl_upGrade_tip.Visibility = Visibility.Visible;
            lbl_upGrade_tip.Content = isOK ? LanguageConfig.Upgrade_success[LanguageConfig.Code] : LanguageConfig.Upgrade_fail[LanguageConfig.Code];

            // A System.Windows.Forms.Timer raises Tick on the thread that created it, here the UI
            // thread, so Timer_Tick can touch controls directly.
            if(UpdateTip_timer == null)
            {
                UpdateTip_timer = new System.Windows.Forms.Timer();
                UpdateTip_timer.Interval = 2000;
                UpdateTip_timer.Tick += Timer_Tick;
                UpdateTip_timer.Enabled = true;
                UpdateTip_timer.Start();
            }
            else
            {
                // While the timer is running, a second result only replaces the text and does not
                // restart the countdown.
                if( !UpdateTip_timer.Enabled)
                {
                    UpdateTip_timer.Enabled = true;
                    UpdateTip_timer.Start();
                }
            }
        }

        private System.Windows.Forms.Timer UpdateTip_timer;

        /// <summary>
        /// Fires once: it clears the upgrade queue and resumes the timer paused by SetTimer(false)
        /// at upgrade start. It then zeroes the counters, stops itself and returns to home.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            Views.MainViewMode.MainViewMode.upgradeQueue.Clear();
            Views.MainViewMode.MainViewMode.SetTimer(true);

            Views.MainViewMode.MainViewMode.timeCount = 0;
            Views.MainViewMode.MainViewMode.Value = 0;

            UpdateTip_timer.Enabled = false;
            UpdateTip_timer.Stop();

            InitViewIndexAndMenuIndex();
            lbl_upGrade_tip.Visibility = Visibility.Collapsed;
            lbl_upGrade_tip.Content = string.Empty;
        }

        private void RecordingChanged(object sender, EventArgs e)
        {
            btn_record.IsRecordingBkg = NAudioRecordHelper.IsRecording;
        }

        /// <summary>
        /// The sender is the message type. headphoneMeter updates the system level, and any other
        /// type updates the microphone level.
        /// </summary>
        private void MainViewMode_MeterChanged(object sender, EventArgs e)
        {
            if ((DevManager.CommadMsgType)sender == DevManager.CommadMsgType.headphoneMeter)
                level_sys.Value = Views.MainViewMode.MainViewMode.HeadphoneMeter;
            else
                level_microphone.Value = Views.MainViewMode.MainViewMode.MicMeter;
        }

        /// <summary>
        /// Reapplies every localized text. lbl_menu holds a copy of the selected item's content, so
        /// it is refreshed from the item matching the current view. Only views 1 to 3 are
        /// refreshed; the reset view 9 keeps its old text.
        /// </summary>
        private void LanguageChanged(object sender, EventArgs e)
        {
            btn_min.ToolTip = LanguageConfig.Minsize[LanguageConfig.Code];
            btn_close.ToolTip = LanguageConfig.Exit[LanguageConfig.Code];
            chk_mode.UncheckText = LanguageConfig.Manual[LanguageConfig.Code];
            chk_mode.CheckText = LanguageConfig.Auto[LanguageConfig.Code];
            lbl_sys_volumn.Content = LanguageConfig.SystemVolume[LanguageConfig.Code];
            lbl_mix_monitor.Content = LanguageConfig.MonitorMix[LanguageConfig.Code];
            item_about.Content = LanguageConfig.About[LanguageConfig.Code];
            item_reset.Content = LanguageConfig.ResetAll[LanguageConfig.Code];
            item_scene.Content = LanguageConfig.SceneManager[LanguageConfig.Code];
            item_set.Content = LanguageConfig.ThemeSet[LanguageConfig.Code];
            item_upgrade.Content = LanguageConfig.Upgrade[LanguageConfig.Code];
            btn_return.ToolTip = LanguageConfig.ReturnHome[LanguageConfig.Code];
            knob_gain.Content = LanguageConfig.Microphone[LanguageConfig.Code];
            lbl_UnFindDev.Content = LanguageConfig.UnFindDev[LanguageConfig.Code];

            switch (Views.MainViewMode.MainViewMode.ViewIndex)
            {
                case 1:
                    //scene
                    lbl_menu.Content = item_scene.Content;
                    break;
                case 2:
                    //setting
                    lbl_menu.Content = item_set.Content;
                    break;
                case 3:
                    //About
                    lbl_menu.Content = item_about.Content;
                    break;
            }
        }

        /// <summary>
        /// 点击实体按键
        /// </summary>
        private void Btn_record_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // View 8 hides grid_title, since 8 is above 3 and is not 9.
            Views.MainViewMode.MainViewMode.ViewIndex = 8;
        }

        private void ExitDspSetView_EventHandler(object sender, EventArgs e)
        {
            InitViewIndexAndMenuIndex();
        }

        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Returns to home and clears the menu selection.
            InitViewIndexAndMenuIndex();
        }

        private void MainViewMode_ViewIndexChanged(object sender, EventArgs e)
        {
            // The view whose Tag is the new index shows; on the way home the last one stays while
            // the panel slides away.
            if (Views.MainViewMode.MainViewMode.ViewIndex != 0)
            {
                foreach (UIElement child in grid_menu.Children)
                {
                    // Tags are compared as text, so Tag "2" matches ViewIndex 2. Each UserControl
                    // child needs a Tag, because ToString is called on it.
                    if (child is UserControl view)
                        view.Visibility = view.Tag.ToString() == Views.MainViewMode.MainViewMode.ViewIndex.ToString() ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            ShowChildView();
            // The title grid shows for home, views 1 to 3 and the reset view 9. Views 8 and 10,
            // for example, hide it.
            grid_title.Visibility = Views.MainViewMode.MainViewMode.ViewIndex <= 3 || Views.MainViewMode.MainViewMode.ViewIndex == 9 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Combox_list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // InitViewIndexAndMenuIndex sets SelectedIndex to -1, which raises this event again.
            // This guard ignores that call.
            if (combox_list.SelectedIndex < 0)
                return;

            // AddedItems[0] is the newly chosen item, identified by comparing its Name with the
            // named menu items.
            ComboBoxItem item = (ComboBoxItem)e.AddedItems[0];
            lbl_menu.Content = item.Content;
            if (item.Name.Equals(item_scene.Name))
            {
                Views.MainViewMode.MainViewMode.ViewIndex = 1;
                lbl_EnName.Content = comboxStringList[0];
            }
            else if (item.Name.Equals(item_set.Name))
            {
                Views.MainViewMode.MainViewMode.ViewIndex = 2;
                lbl_EnName.Content = comboxStringList[1];
            }
            else if (item.Name.Equals(item_about.Name))
            {
                Views.MainViewMode.MainViewMode.ViewIndex = 3;
                lbl_EnName.Content = comboxStringList[2];
            }
            else if (item.Name.Equals(item_reset.Name))
            {
                Views.MainViewMode.MainViewMode.ViewIndex = 9;
                lbl_EnName.Content = comboxStringList[3];
            }
            else if (item.Name.Equals(item_upgrade.Name))
            {
                // The view changes only after a file is picked. Cancelling returns home and clears
                // the selection, so the upgrade item can be chosen again.
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.Filter = "(.bin)|*.bin";

                if (dialog.ShowDialog() == true)
                {
                    // The whole file is read into MainViewMode.updateBytes, sized to the file
                    // length.
                    FileStream fileStream = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read);
                    Views.MainViewMode.MainViewMode.updateBytes = new byte[fileStream.Length];
                    fileStream.Read(Views.MainViewMode.MainViewMode.updateBytes, 0, Views.MainViewMode.MainViewMode.updateBytes.Length);
                    fileStream.Close();
                    fileStream.Dispose();

                    Views.MainViewMode.MainViewMode.AddUpgradeByte();

                    // Paused here and resumed by SetTimer(true) in Timer_Tick once the upgrade
                    // result has been shown.
                    Views.MainViewMode.MainViewMode.SetTimer(false);

                    Views.MainViewMode.MainViewMode.ViewIndex = 10;
                    Views.MainViewMode.MainViewMode.Dot_Timer.Enabled = true;
                    Views.MainViewMode.MainViewMode.Dot_Timer.Start();

                    // The command text is the name of the update member, a space, then the InfoCmd
                    // entry keyed by the name updateStart.
                    DevManager.SendValueToDevice(DevManager.CommadMsgType.update.ToString() + " " + DevManager.InfoCmd[DevManager.CommadMsgType.updateStart.ToString()]);
                }
                else
                {
                    InitViewIndexAndMenuIndex();
                }
            }
        }

        /// <summary>
        /// Places the window at the bottom-right of the work area, which excludes the taskbar, with
        /// a 2 px margin. A 1920 px-wide area and a 400 px window give Left = 1518. It then checks
        /// once for a device already plugged in.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;
            this.Left = rect.Right - this.Width - 2;
            this.Top = rect.Bottom - this.Height - 2;

            ConnectDevice(); 
        }

        /// <summary>
        /// 获取配置参数
        /// </summary>
        private void GetConfigs()
        {
            SysConfiguration.GetSysConfig();
            Views.MainViewMode.MainViewMode.GetACompanyConfig();
            SceneConfiguration.GetSceneInfolist();
        }

        /// <summary>
        /// 话筒增益变化
        /// </summary>
        private void Knob_gain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Each arc whose StartAngle is at or below the pointer's end angle turns blue and the
            // rest turn dark grey, so arcs light up in sequence as the knob turns. An arc starting
            // at 20 is lit with the pointer at 30 and dark with it at 10.
            for (int i = 0; i < Arcs.Count; i++)
            {
                if (Arcs[i].StartAngle <= knob_gain.PointerEndAngle)
                {
                    Arcs[i].Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#238bcd"));
                }
                else
                {
                    Arcs[i].Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2f353b"));
                }
            }
        }

        /// <summary>
        /// 关闭应用事件
        /// </summary>
        private void Btn_close_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The end flag is set and the worker thread is aborted. Environment.Exit then ends the
            // process without the normal WPF shutdown.
            DevManager._threadEnd = true;
            DevManager._procThread.Abort();
            Environment.Exit(Environment.ExitCode);
        }

        /// <summary>
        /// 最小化事件
        /// </summary>
        private void Btn_min_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 移动窗口
        /// </summary>
        private void Grid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left button is down. It runs only when the press starts
            // on the title Border, so drags on other title controls do nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.Source is Border)
                {
                    Border border = (Border)e.Source;
                    if (border.Name.Equals(bor_title.Name))
                    {
                        this.DragMove();
                    }
                }
            }
        }

        /// <summary>
        /// The HwndSource exists only once the native window is created, so the hook is added here
        /// rather than in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            
            // 获取窗体句柄
            var source = PresentationSource.FromVisual(this) as HwndSource;
            source?.AddHook(WndProc);
            
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            if (msg == (int)WM.DEVICECHANGE)
            {
                ConnectDevice();
            }
            // Returning zero without setting handled lets every message continue to normal
            // processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Rebuilds the device list on each call. With no devices, it marks the device disconnected
        /// and raises DeviceLoginOff. If already connected, it does nothing more. Otherwise it
        /// raises DeviceLogining, and unless a writable handle already exists, opens the listed
        /// devices in order until one succeeds, then requests its info. The IsConnected check stops
        /// repeated WM_DEVICECHANGE messages from reopening a connected device.
        /// </summary>
        private void ConnectDevice()
        {
            if (DevManager.devString != null)
                DevManager.devString.Clear();

            DevManager.devString = USBLib.USBHID.Instance.GetDeviceList();
            if (DevManager.devString.Count <= 0)
            {
                DevManager.IsConnected = false;
                DevManager.isHaveUsbDev = false;
                DevManager.DeviceLoginOff?.Invoke(null, null);
                return;
            }

            if (DevManager.IsConnected)
                return;

            DevManager.DeviceLogining?.Invoke(null,null);
            if (USBLib.USBHID.Instance.hidDevice == null ||
                !USBLib.USBHID.Instance.hidDevice.CanWrite)
            {
                for (int i = 0; i < DevManager.devString.Count; i++)
                {
                    if (USBLib.USBHID.Instance.OpenUSBHid(DevManager.devString[i]))
                    {
                        DevManager.GetDeviceInfo();
                        DevManager.isHaveUsbDev = true;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Selection -1 re-raises SelectionChanged, which its negative-index guard ignores.
        /// </summary>
        private void InitViewIndexAndMenuIndex()
        {
            Views.MainViewMode.MainViewMode.ViewIndex = 0;
            combox_list.SelectedIndex = -1;
        }

        private void ShowChildView()
        {
            // Nothing here collapses grid_child again. Going home animates its height to 0
            // instead.
            if (Views.MainViewMode.MainViewMode.ViewIndex != 0)
            {
                if (grid_child.Visibility == Visibility.Collapsed)
                    grid_child.Visibility = Visibility.Visible;
            }

            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.35));
            // From is set explicitly, so a slide interrupted midway jumps to full height or to 0
            // before animating.
            // The panel ends at the height of the area under the title bar that holds it.
            double height = ((FrameworkElement)grid_child.Parent).ActualHeight;
            // With a parent height of 300, opening a view animates 0 to 300 over 0.35 s, and
            // ViewIndex 0 animates 300 to 0.
            doubleAnimation.From = Views.MainViewMode.MainViewMode.ViewIndex == 0 ? height : 0;
            doubleAnimation.To = Views.MainViewMode.MainViewMode.ViewIndex == 0 ? 0 : height;
            grid_child.BeginAnimation(HeightProperty, doubleAnimation);
        }

        /// <summary>
        /// A wheel turn over a Knob moves it by a fixed 1.5 per event, whatever the delta size.
        /// Setting Handled stops the ScrollViewer from scrolling. Over other elements the view
        /// scrolls as usual.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Source is Knob)
            {
                Knob knob = (Knob)e.Source;

                if (e.Delta > 0)
                {
                    knob.Value += 1.5;
                }
                else
                {
                    knob.Value -= 1.5;
                }

                e.Handled = true;
            }
        }
    }
}
