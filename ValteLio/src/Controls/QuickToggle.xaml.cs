/*
 * Backs a quick-settings panel with toggles for airplane mode, auto-rotation, touchpad and touch
 * panel, and sliders for volume and brightness. The constructor scales the labels, wires window
 * and slider events, opens the default playback endpoint and a WMI brightness watcher, and reads
 * the first brightness. OnApplyTemplate then reads the remaining states and starts a one-second
 * timer while the root window is visible. Each tick re-reads the toggle states on the dispatcher
 * and repaints their icons. Slider values flow both to and from the devices, so flags are set
 * around programmatic slider writes and during drags; these flags keep a value that came from a
 * device from being written back to it.
 */
using BRIVERIAPowerScheme;
using Atmel_Sample;
using NAudio.CoreAudioApi;
using Methods;
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using ValteLio;
using ValteLio.Controls;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace ValteLio.Controls
{
    public partial class QuickToggle : UserControl
    {
        /// <summary>
        /// Fills the passed flags with the system's auto-rotation state, and the bool result
        /// reports whether the call succeeded; GetAutoRotateStates is the only reader here.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetAutoRotationState(ref tagAR_STATE input);


        /// <summary>
        /// Shared WMI scope and query for the brightness methods class; SetBrightness builds its
        /// own searcher from them on every call.
        /// </summary>
        private static ManagementScope scope_ = new ManagementScope("root\\WMI");
        private static SelectQuery query_ = new SelectQuery("WmiMonitorBrightnessMethods");
        private static string wifiResult_ = "RESULT";
        /// <summary>
        /// Captures, in a group named after wifiResult_, the first non-blank token after a "WiFi
        /// Status :" label; for example, "WiFi Status : On" yields "On".
        /// </summary>
        private static string wifiPattern_ = "WiFi Status\\s*:\\s*(?<" + wifiResult_ + ">[^\\s]+)";
        /// <summary>
        /// Instance searcher over the same scope and query, disposed by the finalizer.
        /// </summary>
        private ManagementObjectSearcher searcher_ = new ManagementObjectSearcher(scope_, query_);

        public QuickToggle()
        {
            this.InitializeComponent();

            // StaticTools.RootWindow must already be set when this control is built, or these
            // subscriptions throw a null reference.
            StaticTools.RootWindow.IsVisibleChanged += new DependencyPropertyChangedEventHandler(RootWindow_IsVisibleChanged);
            StaticTools.RootWindow.BrightnessChangeEvent += RootWindow_BrightnessChangeEvent;
            sliderAudio.ValueChanged += sliderAudio_ValueChanged;
            sliderBrightness.ValueChanged += sliderBrightness_ValueChanged;
            // Sizes and margins scale with the screen factors; with PercentWidth 1.5, the left
            // margin here becomes 42.85 × 1.5 = 64.275.
            ItemTitle.Margin = new Thickness(42.85 * StaticTools.PercentWidth, 0, 0, 42.85 * StaticTools.PercentHeight); 
            StaticTools.RootWindow.DockingStatusChangeEvent += new MainWindow.DockingStatusChangeHandler(RootWindow_DockingStatusChangeEvent);

            //自适应分辨率下显示的大小改变
            //淡化单独设置字体大小宽高代码，都改成跟随StaticTools.PercentWidth or StaticTools.PercentHeight
            //注意字pixel大小会改变-----------------------------------------------
            tbWireless.FontSize = (18 * StaticTools.PercentWidth);
            tbWireless.Margin = new Thickness(0 * StaticTools.PercentWidth, 20 * StaticTools.PercentHeight, 0, 0);
            tbWireless.Width = (100 * StaticTools.PercentWidth);


            tbRotationLock.FontSize = (18 * StaticTools.PercentWidth);
            tbRotationLock.Margin = new Thickness(0 * StaticTools.PercentWidth, 20 * StaticTools.PercentHeight, 0, 0);
            tbRotationLock.Width = (100 * StaticTools.PercentWidth);


            tbTouchPad.FontSize = (18 * StaticTools.PercentWidth);
            tbTouchPad.Margin = new Thickness(0 * StaticTools.PercentWidth, 20 * StaticTools.PercentHeight, 0, 0);
            tbTouchPad.Width = (100 * StaticTools.PercentWidth);


            tbTouchPanel.FontSize = (18 * StaticTools.PercentWidth);
            tbTouchPanel.Margin = new Thickness(0 * StaticTools.PercentWidth, 20 * StaticTools.PercentHeight, 0, 0);
            tbTouchPanel.Width = (100 * StaticTools.PercentWidth);
            
            // The timer is created enabled and then stopped at once, so it runs only after
            // OnApplyTemplate or a visibility change starts it. Elapsed is raised on a pool
            // thread, which is why its handler hops to the dispatcher.
            _checkComponentStatusTimer = new System.Timers.Timer();
            _checkComponentStatusTimer.Interval = 1000;
            _checkComponentStatusTimer.Enabled = true;
            _checkComponentStatusTimer.Elapsed += _checkComponentStatusTimer_Elapsed;
            _checkComponentStatusTimer.Stop();

            _tpController = new AtmelClass();

            // init_audio_device catches its own failures, so the failures that end the process
            // here with exit code -1 are mostly those from SetMonitorEvent.
            try
            {
                init_audio_device();
                SetMonitorEvent();
            }
            catch (Exception ex)
            {
                Environment.Exit(-1);
            }

            try
            {
                // Passing true sets the slider directly, because the constructor already runs on
                // the UI thread.
                get_curBrightness(true);
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Each docking change forces the touch panel on; when SetStatus returns false, the panel
        /// is recorded and shown as disabled.
        /// </summary>
        void RootWindow_DockingStatusChangeEvent()
        {
            if (_tpController.SetStatus(true))
                _touchscreenStatus = ATKMethods.TOUCH_STATUS.TS_ENABLED;
            else
                _touchscreenStatus = ATKMethods.TOUCH_STATUS.TS_DISABLED;

            UpdateTouchPanelStatusImage();
        }


        /// <summary>
        /// Polling runs only while the root window is visible, and it resumes as soon as the window
        /// reappears.
        /// </summary>
        void RootWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (StaticTools.RootWindow.IsVisible)
                _checkComponentStatusTimer.Start();
            else
                _checkComponentStatusTimer.Stop();
        }

        /// <summary>
        /// Runs on the finalizer thread when the control is collected, releasing the instance
        /// searcher.
        /// </summary>
        ~QuickToggle() 
        {
            if (searcher_ != null)
            {
                searcher_.Dispose();
                searcher_ = null;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The touchpad state comes from running TouchPadConsole.exe synchronously, so the UI
            // thread waits here until the tool exits.
            _touchpadStatus = TouchPadControl(ATKMethods.TOUCH_CMD.TC_READ);
            UpdateTouchPadStatusImage();

            // A failed registry read here ends the process with code -2, whereas the same failure
            // during polling is swallowed.
            try
            {
                AirModeOpen = get_current_airplane_mode_state();
            }
            catch (Exception ex)
            {
                //检查无线状态失败
                Environment.Exit(-2);
            }

            // device is null when the audio endpoint could not be obtained; mute and volume then
            // keep their defaults.
            if (device != null)
            {
                IsMute = device.AudioEndpointVolume.Mute;
                // The endpoint scalar is 0 to 1 and the slider is 0 to 100, so 0.457 becomes 45
                // after truncation. The set comes from the device, so it is guarded like the
                // volume notification's and does not clear mute.
                _volumeNotification = true;
                sliderAudio.Value = (int)(device.AudioEndpointVolume.MasterVolumeLevelScalar * 100);
                _volumeNotification = false;
            }

            if (StaticTools.RootWindow.IsVisible)
                _checkComponentStatusTimer.Start();
        }

        #region Components Status Check

        System.Timers.Timer _checkComponentStatusTimer;

        /// <summary>
        /// Raised on a pool thread. Invoke holds that thread until UpdateComponentStatus has run on
        /// the UI thread, because the update touches WPF elements.
        /// </summary>
        void _checkComponentStatusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Action action = UpdateComponentStatus;
            this.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Stop followed by Start restarts the one-second interval, so the next poll comes a full
        /// second after the user's action. It also starts the timer if it was stopped.
        /// </summary>
        private void ResetRefreshTimer()
        {
            _checkComponentStatusTimer.Stop();
            _checkComponentStatusTimer.Start();
        }

        /// <summary>
        /// Polls each toggle's live state. The touchpad image repaints only when its state changes,
        /// while the touch panel and rotation images repaint on every tick. Any exception abandons
        /// the rest of the tick silently, so a failed airplane read also skips the touchpad, touch
        /// panel and rotation checks.
        /// </summary>
        private void UpdateComponentStatus()
        {
            try
            {
                AirModeOpen = get_current_airplane_mode_state();

                ATKMethods.TOUCH_STATUS currentTouchpadStatus = TouchPadControl(ATKMethods.TOUCH_CMD.TC_READ);
                if (_touchpadStatus != currentTouchpadStatus)
                {
                    _touchpadStatus = currentTouchpadStatus;
                    UpdateTouchPadStatusImage();
                }
                
                // Touch panel state is read from the controller's IsEnable, not from the last
                // value this control set.
                if (_tpController.IsEnable())
                    _touchscreenStatus = ATKMethods.TOUCH_STATUS.TS_ENABLED;
                else
                    _touchscreenStatus = ATKMethods.TOUCH_STATUS.TS_DISABLED;
                UpdateTouchPanelStatusImage();

                // Writes _autoRotate directly instead of through AutoRotate, so polling never
                // triggers the keyboard helper. The field is true only when a sensor exists and
                // auto-rotate is enabled.
                bool enableAutoRotate = false;
                bool hasSensor = GetAutoRotateStates(out enableAutoRotate);
                if (hasSensor && enableAutoRotate != false)
                    _autoRotate = true;
                else
                     _autoRotate = false;                
                UpdateRotationImage();

                // Rebinds the DataContext once per tick, even when nothing changed.
                notify_ui_changed();

            }
            catch
            {

            }
        }
        #endregion

        #region Wireless Mode

        bool _airpModeOpen = false;

        /// <summary>
        /// A value of true means airplane mode is on, so the wireless icon switches to its off
        /// image with grey text; false shows the on image with blue (53, 148, 207) text. Only a
        /// real change repaints and rebinds.
        /// </summary>
        public bool AirModeOpen
        {
            get 
            {
                return _airpModeOpen;
            }
            set
            {
                if (_airpModeOpen != value)
                {
                    _airpModeOpen = value;
                    if (value)
                    {
                        imgBrushWireless.ImageSource = this.Resources["imgWirelessOff"] as BitmapImage;
                        tbWireless.Foreground = new SolidColorBrush(Color.FromArgb(255, 155, 155, 155));
                    }
                    else
                    {
                        imgBrushWireless.ImageSource = this.Resources["imgWirelessOn"] as BitmapImage;
                        tbWireless.Foreground = new SolidColorBrush(Color.FromArgb(255, 53, 148, 207));
                    }
                    notify_ui_changed();
                }
            }
        }

        /**
         * 获得飞行模式状态.
         * 飞行模式开关:
         *    开:true;
         *    关:false;
         */
        private bool get_current_airplane_mode_state()
        {
            // Opens the SystemRadioState key under HKLM read-only; a missing key throws, and both
            // callers treat that throw as a failed read.
            Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
            using Microsoft.Win32.RegistryKey registryKey = localMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\RadioManagement\\SystemRadioState", false);
            if (registryKey == null)
            {
                throw new Exception("Can't get airplanet mode status");
            }
            // 54088 serves only as the fallback that GetValue returns when the default value is
            // absent, so getting it back counts as a failed read. Any other nonzero number means
            // airplane mode is on, and zero means off. A value stored as a non-integer type makes
            // the cast throw.
            int n = 54088;
            int num = (int)registryKey.GetValue("", n);
            
            if (num == n)
            {
                throw new Exception("Can't get airplanet mode status");
            }
            return num != 0;
        }


        /**
         *
         * 打开关闭飞行模式
         * 
         */
        private void toggle_airplane_mode()
        {
            // The new state is not read back here; the next poll picks it up through AirModeOpen.
            Methods.ATKMethods.ATKHelper.ToggleAirplaneMode();
            
        }

        #region UI Events

        private void buttonWirelessMode_Click(object sender, RoutedEventArgs e)
        {
            lock (this)
            {
                toggle_airplane_mode();
                // The icon changes on the next tick, one second after the click, not immediately.
                ResetRefreshTimer();
            }
        }

        #endregion  //UI Events



        #endregion //Wireless Mode

        #region Rotation Lock

        bool _autoRotate = false;

        /// <summary>
        /// Setting a different value calls GSensorKeyboardEventHelper.do_window_plus_o to flip the
        /// system setting, then repaints. Setting the same value does nothing.
        /// </summary>
        public bool AutoRotate
        {
            get 
            {
                return _autoRotate;
            }
            set 
            {
                if (_autoRotate != value)
                {
                    _autoRotate = value;
                    GSensorKeyboardEventHelper.do_window_plus_o();
                    UpdateRotationImage();
                }
            }
        }


        #region UI Events

        private void buttonRotationLockMode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool enableAutoRotate = false;
                bool hasSensor = GetAutoRotateStates(out enableAutoRotate);
                // GetAutoRotateStates returns whether a sensor exists and puts whether auto-rotate
                // is enabled in the out parameter.
                if (!AutoRotate && hasSensor != false && !enableAutoRotate)
                    AutoRotate = !AutoRotate;
                else if (AutoRotate)
                {
                    if ((hasSensor && enableAutoRotate != false) || (!hasSensor))
                        AutoRotate = !AutoRotate;
                }
                ResetRefreshTimer();
            }
            catch (Exception ex)
            {
               
            }
        }

        /// <summary>
        /// If the native call fails, both results stay false, the same as having no sensor. The
        /// state is seeded with AR_NOSENSOR before the call. With a sensor present, any set
        /// AR_DISABLED bit yields false, whatever other bits are set.
        /// </summary>
        private bool GetAutoRotateStates(out bool enableAutoRotate)
        {
            bool isSensor = false;
            enableAutoRotate = false;

            tagAR_STATE state = tagAR_STATE.AR_NOSENSOR;
            bool result = GetAutoRotationState(ref state);
            if (result)
            {
                if ((state & tagAR_STATE.AR_NOSENSOR) == tagAR_STATE.AR_NOSENSOR)
                    isSensor = false;
                else
                    isSensor = true;

                if (isSensor)
                {
                    if ((state & tagAR_STATE.AR_DISABLED) == tagAR_STATE.AR_DISABLED)
                        enableAutoRotate = false;
                    else
                        enableAutoRotate = true;
                }
            }
            return isSensor;
        }

        #endregion

        #region UI Update

        /// <summary>
        /// Auto-rotate on means the rotation lock is off, so it gets the lock-off image with grey
        /// text; auto-rotate off shows the lock-on image in blue.
        /// </summary>
        private void UpdateRotationImage()
        {
            if (AutoRotate)
            {
                imgBrushRotationLock.ImageSource = this.Resources["imgRotationLockOff"] as BitmapImage;
                tbRotationLock.Foreground = new SolidColorBrush(Color.FromArgb(255, 155, 155, 155));
            }
            else
            {
                imgBrushRotationLock.ImageSource = this.Resources["imgRotationLockOn"] as BitmapImage;
                tbRotationLock.Foreground = new SolidColorBrush(Color.FromArgb(255, 53, 148, 207));
            }
        }

        #endregion

        #endregion

        #region Touch Pad Status

        /// <summary>
        /// Starts as TS_UNKNOWN, which the image code displays the same as disabled.
        /// </summary>
        ATKMethods.TOUCH_STATUS _touchpadStatus = ATKMethods.TOUCH_STATUS.TS_UNKNOWN;

        /// <summary>
        /// Anything other than TS_ENABLED, including TS_UNKNOWN, shows the off image with grey
        /// text.
        /// </summary>
        private void UpdateTouchPadStatusImage()
        {
            if (_touchpadStatus == ATKMethods.TOUCH_STATUS.TS_ENABLED)
            {
                imgBrushTouchPadStatus.ImageSource = this.Resources["imgTouchPadOn"] as BitmapImage;
                tbTouchPad.Foreground = new SolidColorBrush(Color.FromArgb(255, 53, 148, 207));
            }
            else
            {
                imgBrushTouchPadStatus.ImageSource = this.Resources["imgTouchPadOff"] as BitmapImage;
                tbTouchPad.Foreground = new SolidColorBrush(Color.FromArgb(255, 155, 155, 155));
            }
        }

        #region UI Events

        private void buttonTouchPadStatus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // TC_SWITCH makes the tool flip the touchpad, and the returned status is parsed
                // from the tool's output. If the output names neither state, the icon shows off
                // until a later poll reads a known state.
                _touchpadStatus = TouchPadControl(ATKMethods.TOUCH_CMD.TC_SWITCH);
                UpdateTouchPadStatusImage();
                ResetRefreshTimer();
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Runs TouchPadConsole.exe with a single flag, collects stdout and stderr asynchronously,
        /// waits for the tool to exit, then searches stdout for the on or off marker. A command
        /// outside the four cases passes an empty argument. stderr is collected but never
        /// inspected.
        /// </summary>
        private ATKMethods.TOUCH_STATUS TouchPadControl(ATKMethods.TOUCH_CMD cmd)
        {
            ATKMethods.TOUCH_STATUS status = ATKMethods.TOUCH_STATUS.TS_UNKNOWN;

            string cmdText = string.Empty;

            switch (cmd)
            {
                case ATKMethods.TOUCH_CMD.TC_READ:
                    cmdText = "-Read";
                    break;
                case ATKMethods.TOUCH_CMD.TC_ENABLE:
                    cmdText = "-Enable";
                    break;
                case ATKMethods.TOUCH_CMD.TC_DISABLE:
                    cmdText = "-Disable";
                    break;
                case ATKMethods.TOUCH_CMD.TC_SWITCH:
                    cmdText = "-Switch";
                    break;
            }

            Process _process = new Process();
            // The tool is looked for in the program's folder, whatever the working directory.
            _process.StartInfo.FileName = Path.Combine(StaticTools.CurrentDirectory, "TouchPadConsole.exe");
            _process.StartInfo.Arguments = cmdText;
            _process.StartInfo.UseShellExecute = false;
            // Input is redirected so "exit" can be written to the tool once asynchronous reading
            // has begun.
            _process.StartInfo.RedirectStandardInput = true;
            _process.StartInfo.RedirectStandardOutput = true;
            _process.StartInfo.RedirectStandardError = true;
            _process.StartInfo.CreateNoWindow = true;
            
            StringBuilder output = new StringBuilder();
            StringBuilder error = new StringBuilder();

            AutoResetEvent outputWaitHandle = new AutoResetEvent(false);
            AutoResetEvent errorWaitHandle = new AutoResetEvent(false);

            // Each handler appends lines until it receives null, which marks the end of its
            // stream, and then signals that stream's handle.
            _process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null)
                {
                    try
                    {
                        if (outputWaitHandle != null)
                        {
                            try { outputWaitHandle.Set(); }
                            catch { }
                        }
                    }
                    catch { }
                }
                else
                {
                    output.AppendLine(e.Data);
                }
            };
            _process.ErrorDataReceived += (sender, e) =>
            {
                if (e.Data == null)
                {
                    try
                    {
                        if (errorWaitHandle != null)
                            errorWaitHandle.Set();
                    }
                    catch { }
                }
                else
                {
                    error.AppendLine(e.Data);
                }
            };

            try
            {
                bool processStarted = _process.Start();

                if (processStarted)
                {
                    _process.StandardInput.AutoFlush = true;

                    _process.BeginOutputReadLine();
                    _process.BeginErrorReadLine();

                    _process.StandardInput.WriteLine("exit");

                    // WaitForExit has no timeout, so the caller waits until the tool exits; on the
                    // polling path, that caller is the UI thread.
                    _process.WaitForExit();
                    _process.Close();
                }
            }
            //Catch win32 exceptions, such as "The handle is invalid"
            catch (System.ComponentModel.Win32Exception ex)
            {
              
            }
            catch
            {

            }
            finally
            {
                // Cleanup runs whether or not the start succeeded; calling Close on a process that
                // is already closed is harmless.
                outputWaitHandle.Close();
                errorWaitHandle.Close();
                if (_process != null)
                {
                    _process.Close();
                    _process = null;
                }
                errorWaitHandle = null;
                outputWaitHandle = null;
            }

            string result = output.ToString();
            // Plain substring search; if the output contains both markers, TOUCH_PAD_ON is checked
            // first and wins.
            if (result.IndexOf("TOUCH_PAD_ON") >= 0)
                status = ATKMethods.TOUCH_STATUS.TS_ENABLED;
            else if (result.IndexOf("TOUCH_PAD_OFF") >= 0)
                status = ATKMethods.TOUCH_STATUS.TS_DISABLED;
            else
                status = ATKMethods.TOUCH_STATUS.TS_UNKNOWN;

            return status;
        }


        #endregion

        #region Touch Panel Status
        ATKMethods.TOUCH_STATUS _touchscreenStatus = ATKMethods.TOUCH_STATUS.TS_UNKNOWN;
        AtmelClass _tpController;

        /// <summary>
        /// Anything other than TS_ENABLED shows the off image, the same rule the touchpad uses.
        /// </summary>
        private void UpdateTouchPanelStatusImage()
        {
            if (_touchscreenStatus == ATKMethods.TOUCH_STATUS.TS_ENABLED)
            {
                imgBrushTouchPanel.ImageSource = this.Resources["imgTouchPanelOn"] as BitmapImage;
                tbTouchPanel.Foreground = new SolidColorBrush(Color.FromArgb(255, 53, 148, 207));
            }
            else
            {
                imgBrushTouchPanel.ImageSource = this.Resources["imgTouchPanelOff"] as BitmapImage;
                tbTouchPanel.Foreground = new SolidColorBrush(Color.FromArgb(255, 155, 155, 155));
            }
        }

        #region UI Events

        /// <summary>
        /// SetStatus returning true counts as success. On failure, the status stays as it was.
        /// Unlike the other buttons, this one does not restart the timer, so the next tick may come
        /// almost at once and re-read IsEnable.
        /// </summary>
        private void buttonTouchPanelStatus_Click(object sender, RoutedEventArgs e)
        {
            if (_touchscreenStatus == ATKMethods.TOUCH_STATUS.TS_ENABLED)
            {
                if (_tpController.SetStatus(false))
                    _touchscreenStatus = ATKMethods.TOUCH_STATUS.TS_DISABLED;
                else
                    _touchscreenStatus = ATKMethods.TOUCH_STATUS.TS_ENABLED;
            }
            else
            {
                if (_tpController.SetStatus(true))
                    _touchscreenStatus = ATKMethods.TOUCH_STATUS.TS_ENABLED;
                else
                    _touchscreenStatus = ATKMethods.TOUCH_STATUS.TS_DISABLED;
            }
            UpdateTouchPanelStatusImage();
        }

        #endregion

        /// <summary>
        /// Maps a command onto the controller. TC_READ, TC_SWITCH and any other value only read
        /// IsEnable, so a switch command does not flip anything here. An exception returns
        /// TS_UNKNOWN.
        /// </summary>
        private ATKMethods.TOUCH_STATUS TouchPanelControl(ATKMethods.TOUCH_CMD cmd)
        {
            ATKMethods.TOUCH_STATUS status = ATKMethods.TOUCH_STATUS.TS_UNKNOWN;
            try
            {
                switch (cmd)
                {
                    case ATKMethods.TOUCH_CMD.TC_ENABLE:
                        if (_tpController.SetStatus(true))
                            status = ATKMethods.TOUCH_STATUS.TS_ENABLED;
                        else
                            status = ATKMethods.TOUCH_STATUS.TS_DISABLED;
                        break;
                    case ATKMethods.TOUCH_CMD.TC_DISABLE:
                        if (_tpController.SetStatus(false))
                            status = ATKMethods.TOUCH_STATUS.TS_DISABLED;
                        else
                            status = ATKMethods.TOUCH_STATUS.TS_ENABLED;
                        break;
                    case ATKMethods.TOUCH_CMD.TC_READ:
                    case ATKMethods.TOUCH_CMD.TC_SWITCH:
                    default:
                        if (_tpController.IsEnable())
                            status = ATKMethods.TOUCH_STATUS.TS_ENABLED;
                        else
                            status = ATKMethods.TOUCH_STATUS.TS_DISABLED;
                        break;
                }
            }
            catch (Exception ex)
            {
            }
            return status;
        }


        #endregion

        #region Microphone Mode

        private bool _isMute = false;
        private MMDevice device;

        /// <summary>
        /// Set while the slider is moved from device data, so that sliderAudio_ValueChanged does
        /// not write the same value back to the endpoint.
        /// </summary>
        bool _volumeNotification = false;
        
        /// <summary>
        /// Setting this only repaints the icon and rebinds; it never changes the device's mute.
        /// Callers that want the device muted write AudioEndpointVolume.Mute themselves.
        /// </summary>
        public bool IsMute
        {
            get
            {
                return _isMute;
            }
            set
            {
                if (_isMute != value)
                {
                    _isMute = value;
                    if (value == false)
                    {
                        imageBrushVoice.ImageSource = this.Resources["BitmapImageVoiceOn"] as BitmapImage;
                    }
                    else
                    {
                        imageBrushVoice.ImageSource = this.Resources["BitmapImageVoiceOff"] as BitmapImage;
                    }                    
                    notify_ui_changed();
                }
            }
        }

        #region Init Audio Device

        /// <summary>
        /// Takes the default render endpoint for the multimedia role and subscribes to its volume
        /// notifications. If the endpoint cannot be obtained, a message box is shown and device
        /// stays null, which every audio handler checks for.
        /// </summary>
        private void init_audio_device()
        {
            device = null;
            try
            {
                MMDeviceEnumerator devEnum = new MMDeviceEnumerator();
                device = devEnum.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                device.AudioEndpointVolume.OnVolumeNotification += AudioEndpointVolume_OnVolumeNotification;
            }
            catch
            {
                MessageBox.Show("Initialize audio device failed");
            }
        }

        #endregion

        #region Audio Device Events

        /// <summary>
        /// Raised off the UI thread whenever the endpoint volume or mute changes, including changes
        /// this control makes. It is ignored during a drag so the thumb is not pulled back, and
        /// ignored while a guarded programmatic set is running.
        /// </summary>
        private void AudioEndpointVolume_OnVolumeNotification(AudioVolumeNotificationData data)
        {
            if (isAudioDrag_ || _volumeNotification)
                return; 

            // MasterVolume runs from 0 to 1, so 0.3 becomes 30 on the slider.
            double changedValue = data.MasterVolume * 100;
            Action action = () =>
            {
                //while dragging the AudioEndpointVolume might goes one pace slower
                if (sliderAudio.Value != changedValue)
                {
                    _volumeNotification = true;
                    sliderAudio.Value = changedValue;
                    _volumeNotification = false;
                }
                // Only repaints; the device already holds this mute state.
                IsMute = data.Muted;
            };
            this.Dispatcher.Invoke(action, DispatcherPriority.Normal);
        }

        #endregion

        #region UI events

        bool isAudioDrag_ = false;

        private void AudioThumb_dragStart(object sender, DragStartedEventArgs e)
        {
            // StopScroll stays raised for the duration of the drag and is cleared in
            // AudioThumb_dragCompleted.
            isAudioDrag_ = true;
            StaticTools.StopScroll = true;
            IsMute = false;
            // Starting a drag unmutes immediately so the new level is audible; with no device only
            // the icon changes.
            if (device != null)
                device.AudioEndpointVolume.Mute = IsMute;
            e.Handled = true;
        }

        private void AudioThumb_dragCompleted(object sender, DragCompletedEventArgs e)
        {
            isAudioDrag_ = false;
            StaticTools.StopScroll = false;
        }

        /// <summary>
        /// Writes the volume continuously while dragging, because sliderAudio_ValueChanged returns
        /// early during a drag. For example, 62 becomes 0.62.
        /// </summary>
        private void thumb_dragDelta(object sender, DragDeltaEventArgs e)
        {
            Slider r = e.Source as Slider;
            if (r == null || device == null)
                return;

            device.AudioEndpointVolume.MasterVolumeLevelScalar = (float)r.Value / 100.0f;
        }

        /// <summary>
        /// Writes only the device's mute. IsMute and the icon follow when the resulting volume
        /// notification arrives.
        /// </summary>
        private void buttonVoice__Click(object sender, RoutedEventArgs e)
        {
            if (device == null)
                return;
            device.AudioEndpointVolume.Mute = !IsMute;
        }

        /// <summary>
        /// Handles slider changes that are not part of a drag or a device notification, such as
        /// clicks on the track or keys. Every such change also unmutes, so moving to 45 sets mute
        /// off and the scalar to 0.45.
        /// </summary>
        private void sliderAudio_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            lock (this)
            {
                if (isAudioDrag_ == true || _volumeNotification == true)
                    return;

                Slider r = sender as Slider;
                if (r == null || device == null)
                    return;
                IsMute = false;
                device.AudioEndpointVolume.Mute = IsMute;
                device.AudioEndpointVolume.MasterVolumeLevelScalar = (float)r.Value / 100.0f;

            }

        }

        #endregion
        #endregion                

        #region Brightness

        /// <summary>
        /// Raised while SetSliderValue moves the slider from a WMI reading.
        /// </summary>
        bool getCurBrightnessSetSliderValue = false;
        /// <summary>
        /// Raised while the root window's brightness event moves the slider.
        /// </summary>
        bool isBrightnessHostCallBack_ = false;

        /// <summary>
        /// Watches WmiMonitorBrightnessEvent with a one-second timeout and a block size of one.
        /// Each arriving event re-reads brightness on the watcher's thread, which is why
        /// get_curBrightness is called with false there.
        /// </summary>
        public void SetMonitorEvent()
        {
            String strScope = "root\\wmi";
            String strQuery = "SELECT * FROM WmiMonitorBrightnessEvent";
            EventWatcherOptions optionsWatcher = new EventWatcherOptions(null, new TimeSpan(0, 0, 1), 1);
            ManagementEventWatcher Watcher = new ManagementEventWatcher(strScope, strQuery, optionsWatcher);
            Watcher.EventArrived += new EventArrivedEventHandler(watcher_EventArrived);
            Watcher.Start();
        }

        private void watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                get_curBrightness(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads CurrentBrightness from every WmiMonitorBrightness instance; with several monitors,
        /// the last instance's value wins. The value text is parsed, so "70" gives 70.
        /// </summary>
        private void get_curBrightness(bool noDispatcher)
        {
            int currentBrightness = int.MinValue;

            try
            {
                using ManagementClass wmi = new ManagementClass("root\\WMI", "WmiMonitorBrightness", null);
                if (wmi != null)
                {
                    using ManagementObjectCollection instances = wmi.GetInstances();

                    foreach (ManagementObject instance in instances)
                    {
                        PropertyDataCollection proDataCollection = instance.Properties;
                        foreach (PropertyData proData in proDataCollection)
                        {
                            switch (proData.Name)
                            {
                                case "CurrentBrightness":
                                    currentBrightness = int.Parse(proData.Value.ToString());
                                    break;
                            }
                        }
                        instance.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // currentBrightness starts at int.MinValue, so a failed WMI read or one with no
            // instances leaves the slider as it is.
            if (currentBrightness == int.MinValue)
                return;

            // A reading that arrives during a drag or a host callback is dropped rather than
            // queued.
            if (isBrightnessDrag_ || isBrightnessHostCallBack_)
                return;

            if (!noDispatcher)
            {
                Action action = () =>
                {
                    SetSliderValue(currentBrightness);
                };
                this.Dispatcher.Invoke(action);
            }
            else
            {
                SetSliderValue(currentBrightness);
            }
        }

        /// <summary>
        /// The flag makes sliderBrightness_ValueChanged skip this set, so a value read from WMI is
        /// not sent straight back to WMI and the second panel.
        /// </summary>
        private void SetSliderValue(int value)
        {
            if (sliderBrightness.Value != value)
            {
                getCurBrightnessSetSliderValue = true;
                sliderBrightness.Value = value;
                getCurBrightnessSetSliderValue = false;
            }
        }

        /// <summary>
        /// Skips the write-back for host-driven values, and also makes get_curBrightness drop
        /// readings while the slider is being set.
        /// </summary>
        void RootWindow_BrightnessChangeEvent(int newValue)
        {
            if (sliderBrightness.Value != newValue)
            {
                isBrightnessHostCallBack_ = true;
                sliderBrightness.Value = newValue;
                isBrightnessHostCallBack_ = false;
            }
        }

        /// <summary>
        /// Calls WmiSetBrightness on the first instance only, passing uint.MaxValue as the first
        /// argument along with the level, then forwards the level to the second panel. The byte
        /// cast truncates, so 73.6 becomes 73.
        /// </summary>
        private void SetBrightness(byte targetBrightness)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope_, query_))
            {
                using (ManagementObjectCollection instances = searcher.Get())
                {
                    foreach (ManagementObject instance in instances)
                    {
                        instance.InvokeMethod("WmiSetBrightness", new object[] { uint.MaxValue, targetBrightness });
                        break;
                    }
                }
            }

            Set_A_Panel_Brightness(targetBrightness);
        }

        /// <summary>
        /// Acts only in the SECOND_SCREEN_ONLY display state. It finds a top-level window titled
        /// BrightnessHost and sends it the level in lParam. RegisterWindowMessage returns the same
        /// id for the same string in every process, so the receiver must register
        /// "ValteLioSetBrightness" too.
        /// </summary>
        private void Set_A_Panel_Brightness(int value)
        {
            EDisplayState status = WinApi.User_32.GetStates();
            if (status == EDisplayState.SECOND_SCREEN_ONLY)
            {
                IntPtr hBrightnessHost = FindWindow(null, "BrightnessHost");
                if (hBrightnessHost != IntPtr.Zero)
                {
                    /* send message to DisplayMaster direct set other Panel(touchpad) brightness*/
                    uint registerUMD = RegisterWindowMessage("ValteLioSetBrightness");
                    IntPtr lParam = new IntPtr((uint)value);
                    // SendMessage waits until the host window has processed the message.
                    SendMessage(hBrightnessHost, registerUMD, UIntPtr.Zero, lParam);
                }
            }
        }

        #region UI events

        bool isBrightnessDrag_ = false;

        /// <summary>
        /// While this flag is set, only thumb_dragDelta2 writes brightness; ValueChanged and WMI
        /// readings are ignored.
        /// </summary>
        private void thumb_dragStart(object sender, DragStartedEventArgs e)
        {
            isBrightnessDrag_ = true;
            e.Handled = true;
        }

        private void thumb_dragCompleted(object sender, DragCompletedEventArgs e)
        {
            isBrightnessDrag_ = false;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32")]
        private extern static IntPtr SendMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        [DllImport("user32")]
        private extern static IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
                
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder builder, int capacity);

        /// <summary>
        /// Applies brightness live on every drag step; errors from WMI or the panel message are
        /// dropped.
        /// </summary>
        private void thumb_dragDelta2(object sender, DragDeltaEventArgs e)
        {
            Slider r = e.Source as Slider;
            if (r == null)
                return;
            try
            {
                SetBrightness((byte)r.Value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes only changes made by the user outside a drag. The three flags mark values that
        /// came from a drag, a WMI reading or the host.
        /// </summary>
        private void sliderBrightness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isBrightnessDrag_ || getCurBrightnessSetSliderValue || isBrightnessHostCallBack_)
                return;

            Slider r = sender as Slider;
            if (r == null)
                return;

            try
            {
                SetBrightness((byte)r.Value);
            }
            catch
            {
            }
        }

        #endregion
        #endregion

        #region Notify UI Changed

        /// <summary>
        /// Clearing and then restoring DataContext forces every binding on this control to re-read
        /// its properties. Invoke is synchronous, and when called on the UI thread it runs the
        /// action inline.
        /// </summary>
        private void notify_ui_changed()
        {
            Action action = () =>
            {
                this.DataContext = null;
                this.DataContext = this;
            };

            try
            {
                this.Dispatcher.Invoke(action);
            }
            catch
            {
                
            }
        }

        #endregion

        #region Enter & Leave Events
        
        /// <summary>
        /// sender is cast to Button, so this handler and ToggleMouseDown must be attached only to
        /// buttons.
        /// </summary>
        void ToggleTouchDown(object sender, TouchEventArgs e)
        {
            UpdateToggleBackground(((Button)sender).Name);
        }

        void ToggleMouseDown(object sender, MouseEventArgs e)
        {
            UpdateToggleBackground(((Button)sender).Name);
        }

        /// <summary>
        /// Matches the button's name to its background image. An unknown name changes nothing.
        /// </summary>
        void UpdateToggleBackground(string target)
        {
            switch (target)
            {
                case "buttonWirelessMode":
                    imgWrielessBackground.Source = this.Resources["imgBackgroundPressed"] as BitmapImage;
                    break;
                case "buttonRotationLockMode":
                    imgRotationLockBackground.Source = this.Resources["imgBackgroundPressed"] as BitmapImage;
                    break;
                case "buttonTouchPadStatus":
                    imgTouchPadBackground.Source = this.Resources["imgBackgroundPressed"] as BitmapImage;
                    break;
                case "buttonTouchPanelStatus":
                    imgTouchPanelBackground.Source = this.Resources["imgBackgroundPressed"] as BitmapImage;
                    break;
            }
        }

        #endregion        

        
    }
}
