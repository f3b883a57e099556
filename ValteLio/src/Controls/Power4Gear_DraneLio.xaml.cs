/*
 * Shows a power panel with a battery image and percentage, a standby-time readout taken from an
 * InstantOn result INI file, and an on/off toggle that activates one of two power scheme GUIDs.
 * The constructor hooks the control to root-window events. Show and visibility events restart a
 * one-shot 500 ms timer whose tick refreshes the battery view, recreates two FileSystemWatchers
 * and rechecks whether the P4G component is installed. The watchers reread the standby time and
 * the P4G mode when InsOnWMIResult.ini or P4GUI.INI is written, and hiding the window disposes
 * both watchers. Flipping the toggle activates a scheme, and the toggle state also follows the
 * mode read from P4GUI.INI.
 */
using Microsoft.Win32;
using System;
using System.Security.Permissions;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using ValteLio.Controls;


namespace ValteLio.Controls {
    
    
    public partial class Power4Gear_DraneLio : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Scheme GUID passed to SetActiveWithGUID when the status control reports Power4GearON as
        /// true.
        /// </summary>
        private string _power4GearBatterySavingGuid = "df011ed9-9131-49b9-8090-46963cfb65ce";

        

        // HighPerformance
        private string _power4GearHighPerformanceGuid = "512a6ac6-efc1-4441-85c9-cccf29b69cd2";

		// Get folder %LOCALAPPDATA% of C:\Users\UserName\AppData\Local
		string _applicationDataFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Filled in by the install checks with the registry "Path" value, or "NotFound" when the
        /// value is absent.
        /// </summary>
        string _strP4GPath = "";

        /// <summary>
        /// Filled in by IsInstantOnInstalled from the InstantOn registry key, in the same way as
        /// _strP4GPath.
        /// </summary>
        string _strInstantOnPath = "";

        /// <summary>
        /// Scratch value that SetThickNess fills before each Margin assignment. Thickness is a
        /// struct, so each assignment stores a copy, and later SetThickNess calls leave margins
        /// that are already set unchanged.
        /// </summary>
        static System.Windows.Thickness _thickness = new Thickness(0, 0, 0, 0);

        /// <summary>
        /// Subscriptions are made here, but no refresh happens until the root window raises its
        /// show event or becomes visible, because the timer is created stopped.
        /// </summary>
        public Power4Gear_DraneLio()
        {
            this.InitializeComponent();
            SetUIScale();
            this.Power4GearStatusCTRL.Power4GearChangeEvent += new Power4GearStatusControl.Power4GearChangeHandler(Power4GearStatusCTRL_Power4GearChangeEvent);
            StaticTools.RootWindow.RootWindowInitializedShow += new MainWindow.CallUserControlSourceIsInitialized(RootWindow_InitializedShow);
            StaticTools.RootWindow.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(RootWindow_IsVisibleChanged);
            StaticTools.RootWindow.BatteryChangeEvent += new MainWindow.BatteryChangeHandler(RootWindow_BatteryChangeEvent);
            StaticTools.RootWindow.P4GInternetChangeEvent += new MainWindow.P4GInternetChangeHandler(RootWindow_P4GInternetChangeEvent);
            this.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(Power4Gear_MouseLeftButtonUp);

            StaticTools.RootWindow.ResolutionChangeEvent += new MainWindow.ResolutionChangeHandler(RootWindow_ResolutionChangeEvent);

            // One-shot debounce timer. Each show or visibility event restarts it, so several
            // events within 500 ms lead to a single refresh.
            _UpdateValueTimer = new DispatcherTimer();
            _UpdateValueTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            _UpdateValueTimer.Tick += new EventHandler(_UpdateValueTimer_Tick);
            _UpdateValueTimer.Stop();
        }

        void _UpdateValueTimer_Tick(object sender, EventArgs e)
        {
            // The tick stops its own timer first, so the refresh runs once per Start rather than
            // every 500 ms.
            DispatcherTimer realSender = sender as DispatcherTimer;

            realSender.Stop();

            // Refresh order: battery image, then both watchers (each watcher is created only if
            // its file exists now), then the install check, which also reads the mode and standby
            // time.
            RootWindow_BatteryChangeEvent();
            RegisterFileSystemWatcher();
            RegisterFileSystemWatcher_P4G();
            CheckFunctionInstallAndUpdateWindow();
        }

        /// <summary>
        /// Writes into the shared static _thickness. The caller must assign the result to a Margin
        /// before the next call overwrites it.
        /// </summary>
        void SetThickNess(double left, double top, double right, double bottom)
        {
            _thickness.Left = left;
            _thickness.Top = top;
            _thickness.Right = right;
            _thickness.Bottom = bottom;
        }

        /// <summary>
        /// Sizes are multiplied by the screen ratios in StaticTools. For example, with PercentWidth
        /// 1.5 the 20-unit labels become 30 and the 26-unit labels become 39. The constructor calls
        /// this, and so does every resolution change.
        /// </summary>
        void SetUIScale()
        {
            StandTBK.FontSize = 20 * StaticTools.PercentWidth;
            StandResultTBK.FontSize = 20 * StaticTools.PercentWidth;
            offTBK.FontSize = 26 * StaticTools.PercentWidth;
            onTBK.FontSize = 26 * StaticTools.PercentWidth;
            power4GearTBK.FontSize = 26 * StaticTools.PercentWidth;

            SetThickNess(0, 0, 8 * StaticTools.PercentWidth, 0);
            batteryStatusImage.Margin = _thickness;

            SetThickNess(0, 0, 35.7 * StaticTools.PercentWidth, 42.85 * StaticTools.PercentHeight);
            stackPanelBattery.Margin = _thickness;

            SetThickNess(0, 0, 11.43 * StaticTools.PercentWidth, 0);
            batteryStatusImage.Margin = _thickness;

            SetThickNess(42.85 * StaticTools.PercentWidth, 0, 0, 42.85 * StaticTools.PercentHeight);
            ItemTitle.Margin = _thickness;

            //匯入語系時如果出現 Power 與 4Gear 間距不足時做縮小字型的調整
            if (App.strCurLanguage.Contains("es-ES") || App.strCurLanguage.Contains("pt-PT") || App.strCurLanguage.Contains("it-IT"))
            {
                // This runs after the base size of 26 is set, so for these three locales it
                // overrides it. With PercentWidth 1.5, the text becomes 33 instead of 39.
                power4GearTBK.FontSize = 22 * StaticTools.PercentWidth;
            }
        }

        /// <summary>
        /// Raised by the root window when the screen resolution changes. All sizes and margins are
        /// recomputed from the current ratios.
        /// </summary>
        void RootWindow_ResolutionChangeEvent()
        {
            SetUIScale();
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public void RegisterFileSystemWatcher()
        {
            // The path is built from the local application data folder. Only this one result file
            // is watched, not the folder as a whole.
            string fileName = _applicationDataFolderPath + "\\BRIVERIA\\InstantOn\\InsOnWMIResult.ini";
            // An earlier watcher is disposed first. A watcher is created only if the file already
            // exists at registration time. If the file appears later, nothing is watched until the
            // next show event re-registers.
            UnRegisterFileSystemWatcher();
            if (!System.IO.File.Exists(fileName))
                return; // Create a new FileSystemWatcher and set its properties.
            watcher = new System.IO.FileSystemWatcher();
            watcher.Path = _applicationDataFolderPath + "\\BRIVERIA\\InstantOn";
            // Watch for changes in LastWrite times.
            watcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
            // Only watch the result file.
            watcher.Filter = "InsOnWMIResult.ini";
            // Add event handlers.
            watcher.Changed += new System.IO.FileSystemEventHandler(OnChanged);
            // Begin watching.
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Disposing stops further Changed events. Setting the field to null lets
        /// RegisterFileSystemWatcher and repeated hide events call this safely more than once.
        /// </summary>
        public void UnRegisterFileSystemWatcher()
        {
            if (watcher != null)
            {
                watcher.Dispose();

                watcher = null;
            }
        }

        // Define the event handlers.
        private void OnChanged(object source, System.IO.FileSystemEventArgs e)
        {
            // update status.
            if (bUpdateStandTime)
            {
                // FileSystemWatcher raises Changed on a worker thread, often several times for one
                // write. While the flag is false, events that arrive are dropped instead of
                // starting a second read. Because the flag is static, it is shared by every
                // instance of this control.
                bUpdateStandTime = false;

                try
                {
                    // Any read error, for example while the writer still holds the file, is
                    // swallowed, so the flag below is always restored and later changes are still
                    // handled.
                    UpdateStandTime();
                }
                catch (Exception ex)
                {
                    // 這邊可能會有 stream can be access 的問題
                }

                bUpdateStandTime = true;
            }
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public void RegisterFileSystemWatcher_P4G()
        {
            // Same pattern as RegisterFileSystemWatcher, but for the P4G settings file, whose
            // changes drive the toggle state.
            string fileName = _applicationDataFolderPath + "\\BRIVERIA\\P4G\\P4GUI.INI";
            // An earlier watcher is disposed first.
            UnRegisterFileSystemWatcher_P4G();
            // If P4GUI.INI does not exist yet, no watcher is created, and mode changes go
            // unnoticed until the next timer tick registers again.
            if (!System.IO.File.Exists(fileName))
                return; // Create a new FileSystemWatcher and set its properties.
            watcher_p4g = new System.IO.FileSystemWatcher();
            watcher_p4g.Path = _applicationDataFolderPath + "\\BRIVERIA\\P4G";
            // Watch for changes in LastWrite times.
            watcher_p4g.NotifyFilter = System.IO.NotifyFilters.LastWrite;
            // Only watch the settings file.
            watcher_p4g.Filter = "P4GUI.INI";
            // Add event handlers.
            watcher_p4g.Changed += new System.IO.FileSystemEventHandler(OnChanged_P4G);
            // Begin watching.
            watcher_p4g.EnableRaisingEvents = true;
        }

        public void UnRegisterFileSystemWatcher_P4G()
        {
            if (watcher_p4g != null)
            {
                watcher_p4g.Dispose();

                watcher_p4g = null;
            }
        }

        // Define the event handlers.
        private void OnChanged_P4G(object source, System.IO.FileSystemEventArgs e)
        {
            // update status.
            if (bUpdateP4G)
            {
                // A separate static flag guards this handler, so a standby-time update and a mode
                // update can run at the same time, but two mode updates cannot.
                bUpdateP4G = false;

                try
                {
                    // The mode is reread from the INI and pushed to the toggle on its dispatcher,
                    // because this handler runs off the UI thread.
                    GetActivePowerScheme();
                }
                catch (Exception ex)
                {
                    // 這邊可能會有 stream can be access 的問題
                }

                bUpdateP4G = true;
            }
        }

        /// <summary>
        /// Decides whether the toggle can be used. P4G counts as installed only when the HKLM key
        /// exists, its "Path" value is present, and that file exists on disk. Any registry or file
        /// error leaves the result false.
        /// </summary>
        private void CheckFunctionInstallAndUpdateWindow()
        {
            bool bIsP4GInstalled = false;
            try
            {
                RegistryKey hklm = Registry.LocalMachine;

                RegistryKey registryKey = hklm.OpenSubKey("SOFTWARE\\BRIVERIA\\P4GHybrid", false);
                if (registryKey != null)
				{
					_strP4GPath = registryKey.GetValue("Path", "NotFound").ToString();
					if (_strP4GPath != "NotFound")
					{
						if (System.IO.File.Exists(_strP4GPath))
							bIsP4GInstalled = true;
					}
						
					registryKey.Close();
				}
            }
            catch (System.Exception ex)
            {
            }

            if (bIsP4GInstalled)
            {
                mainGridRow1.Opacity = App.EnabledOpacity;
                this.Power4GearStatusCTRL.IsEnabled = true;
                this.switchTransparentBTN.IsEnabled = true;

                // The toggle is synced to the INI mode only when P4G is installed. When it is not
                // installed, the toggle keeps its last value but is disabled.
                GetActivePowerScheme();

                // The label text depends on the ScenarioControl entry in P4GUI.INI, not on the
                // current mode.
                if (IsSupportScenarioPowerSaving())
                {
                    power4GearTBK.Text = App.g_strScenarioPowerSaving;
                }
                else
                {
                    power4GearTBK.Text = App.g_strPowerSaving;
                }
            }
            else
            {
                mainGridRow1.Opacity = App.DisabledOpacity;
                this.Power4GearStatusCTRL.IsEnabled = false;
                this.switchTransparentBTN.IsEnabled = false;

                power4GearTBK.Text = App.g_strPowerSaving;
            }

            // Runs in both branches, so the standby readout refreshes whether or not P4G is
            // installed.
            UpdateStandTime();
        }

        /// <summary>
        /// Same test as in CheckFunctionInstallAndUpdateWindow, but it only returns the result and
        /// changes no UI. It also updates _strP4GPath.
        /// </summary>
        private bool IsP4GInstalled()
        {
            bool bIsP4GInstalled = false;
            try
            {
                RegistryKey hklm = Registry.LocalMachine;

                RegistryKey registryKey = hklm.OpenSubKey("SOFTWARE\\BRIVERIA\\P4GHybrid", false);
                if (registryKey != null)
                {
                    _strP4GPath = registryKey.GetValue("Path", "NotFound").ToString();
                    if (_strP4GPath != "NotFound")
                    {
                        if (System.IO.File.Exists(_strP4GPath))
                            bIsP4GInstalled = true;
                    }

                    registryKey.Close();
                }
            }
            catch (System.Exception ex)
            {
            }

            return bIsP4GInstalled;
        }

        /// <summary>
        /// Reads the InstantOn key from the 32-bit registry view under Wow6432Node. The result is
        /// true only when its "Path" value names a file that exists.
        /// </summary>
        private bool IsInstantOnInstalled()
        {
            bool bIsInstantOnInstalled = false;
            try
            {
                RegistryKey hklm = Registry.LocalMachine;

                RegistryKey registryKey = hklm.OpenSubKey("SOFTWARE\\Wow6432Node\\BRIVERIA\\InstantOn", false);
                if (registryKey != null)
                {
                    _strInstantOnPath = registryKey.GetValue("Path", "NotFound").ToString();
                    if (_strInstantOnPath != "NotFound")
                    {
                        if (System.IO.File.Exists(_strInstantOnPath))
                            bIsInstantOnInstalled = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
            }

            return bIsInstantOnInstalled;
        }

        /// <summary>
        /// Called from the root window's show event. Stop and then Start resets the 500 ms
        /// countdown, so a show that comes during a pending refresh delays that refresh rather than
        /// adding another.
        /// </summary>
        void RootWindow_InitializedShow()
        {
            _UpdateValueTimer.Stop();
            _UpdateValueTimer.Start();
        }

        /// <summary>
        /// Mouse-up, mouse-move and mouse-leave on the whole panel are forwarded to the status
        /// control. It can then react to a drag that leaves its own bounds.
        /// </summary>
        void Power4Gear_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Power4GearStatusCTRL.ParentLostMouse();
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.Power4GearStatusCTRL.ParentOnMouseMove(e);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.Power4GearStatusCTRL.ParentLostMouse();
        }

        void RootWindow_P4GInternetChangeEvent()
        {
            UpdateStandTime();
        }

        void RootWindow_InstantOnChangeEvent()
        {
            UpdateInternetTime();
        }

        /// <summary>
        /// Parses the file the same way as UpdateStandTime, but returns the text instead of setting
        /// it. It returns an empty string when the folder or file is missing.
        /// </summary>
        private string GetStandByTime()
        {
            // 對 文字內容做 01:23 -> 1h 23m 格式轉換
            string delayPowerRemainDisplayStr = string.Empty;
            string insOnPath = _applicationDataFolderPath + "\\BRIVERIA\\InstantOn";
            if (System.IO.Directory.Exists(insOnPath))
            {
                string insOnWMIResultFilePath = insOnPath + "\\InsOnWMIResult.ini";
                if (System.IO.File.Exists(insOnWMIResultFilePath))
                {
                    // FileShare.ReadWrite lets the file be opened while another process still has
                    // it open for writing.
                    System.IO.FileStream fileStreamInsOnWMIResult = new System.IO.FileStream(insOnWMIResultFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                    System.IO.StreamReader insOnWMIResultReader = new System.IO.StreamReader(fileStreamInsOnWMIResult);
                    string line = insOnWMIResultReader.ReadLine(); // 讀第一行

                    bool bIsSearchingSwitchMode = false;
                    bool bIsSearchingStandBy = false;
                    string strStatus = null;
                    // Reading stops at end of file and also at the first blank line, so entries
                    // after an empty line are never seen.
                    while (!string.IsNullOrEmpty(line))
                    {
                        // Phase one: once a line containing SWITCHMODE is seen (case-insensitive),
                        // the first line containing STATUS gives the mode. The value is the text
                        // between the first and second '=', and it is not trimmed.
                        if (string.IsNullOrEmpty(strStatus) == true)
                        {
                            if (line.ToUpperInvariant().Contains("SWITCHMODE"))
                            {
                                bIsSearchingSwitchMode = true;
                            }
                            if (bIsSearchingSwitchMode == true)
                            {
                                if (line.ToUpperInvariant().Contains("STATUS"))
                                {
                                    string[] splitItem = line.Split('=');
                                    if (splitItem.Length >= 2)
                                    {
                                        strStatus = splitItem[1];
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Phase two starts on the line after the status is found. After a
                            // STANDBY line, status "1" takes the DS3TIME value and status "2"
                            // takes the MODE2TIME value. For example, "[SwitchMode]", "Status=1",
                            // "[StandBy]", "DS3Time=01:23" yields "01:23".
                            if (line.ToUpperInvariant().Contains("STANDBY"))
                            {
                                bIsSearchingStandBy = true;
                            }
                            if (bIsSearchingStandBy == true)
                            {
                                if ((strStatus == "1" && line.ToUpperInvariant().Contains("DS3TIME")) || (strStatus == "2" && line.ToUpperInvariant().Contains("MODE2TIME")))
                                {
                                    string[] splitItem = line.Split('=');
                                    if (splitItem.Length >= 2)
                                    {
                                        delayPowerRemainDisplayStr = splitItem[1];
                                        break;
                                    }
                                }
                            }
                        }

                        line = insOnWMIResultReader.ReadLine();
                    }

                    // If no matching time line exists, an empty string goes to the parser.
                    fileStreamInsOnWMIResult.Close();
                    insOnWMIResultReader.Close();

                    DateTimeStrParser parser = new DateTimeStrParser(delayPowerRemainDisplayStr);
                    return parser.OutputStr;
                }
            }

            return delayPowerRemainDisplayStr;
        }

        /// <summary>
        /// Same parse as GetStandByTime. Here strTime stays null when the status is neither "1" nor
        /// "2" (for example "Status = 1" gives " 1"), and that null is passed to DateTimeStrParser.
        /// </summary>
        private void UpdateStandTime()
        {
            // 對 文字內容做 01:23 -> 1h 23m 格式轉換

            string insOnPath = _applicationDataFolderPath + "\\BRIVERIA\\InstantOn";
            if (System.IO.Directory.Exists(insOnPath))
            {
                string insOnWMIResultFilePath = insOnPath + "\\InsOnWMIResult.ini";
                if (System.IO.File.Exists(insOnWMIResultFilePath))
                {
                    System.IO.FileStream fileStreamInsOnWMIResult = new System.IO.FileStream(insOnWMIResultFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                    System.IO.StreamReader insOnWMIResultReader = new System.IO.StreamReader(fileStreamInsOnWMIResult);

                    string line = insOnWMIResultReader.ReadLine();

                    bool bIsSearchingSwitchMode = false;
                    bool bIsSearchingStandBy = false;
                    string strStatus = null;
                    string strTime = null;
                    while (!string.IsNullOrEmpty(line))
                    {
                        // The mode must come before the standby section. A STANDBY line seen
                        // before any status is read is ignored.
                        if (string.IsNullOrEmpty(strStatus) == true)
                        {
                            if (line.ToUpperInvariant().Contains("SWITCHMODE"))
                            {
                                bIsSearchingSwitchMode = true;
                            }
                            if (bIsSearchingSwitchMode == true)
                            {
                                if (line.ToUpperInvariant().Contains("STATUS"))
                                {
                                    string[] splitItem = line.Split('=');
                                    if (splitItem.Length >= 2)
                                    {
                                        strStatus = splitItem[1];
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (line.ToUpperInvariant().Contains("STANDBY"))
                            {
                                bIsSearchingStandBy = true;
                            }
                            if (bIsSearchingStandBy == true)
                            {
                                if ((strStatus == "1" && line.ToUpperInvariant().Contains("DS3TIME")) || (strStatus == "2" && line.ToUpperInvariant().Contains("MODE2TIME")))
                                {
                                    string[] splitItem = line.Split('=');
                                    if (splitItem.Length >= 2)
                                    {
                                        strTime = splitItem[1];
                                        break;
                                    }
                                }
                            }
                        }

                        line = insOnWMIResultReader.ReadLine();
                    }

                    fileStreamInsOnWMIResult.Close();
                    insOnWMIResultReader.Close();

                    DateTimeStrParser delayPowerRemainDisplay = new DateTimeStrParser(strTime);
                    // The result is marshalled to the UI thread, because the watcher calls this
                    // method from a worker thread.
                    this.StandResultTBK.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        this.StandResultTBK.Text = delayPowerRemainDisplay.OutputStr;
                    }));
                }
                else
                {
                    // When the file or folder is missing, the readout is cleared directly, without
                    // going through the dispatcher.
                    this.StandResultTBK.Text = string.Empty;
                }
            }
            else
            {
                this.StandResultTBK.Text = string.Empty;
            }
        }

        private void UpdateInternetTime()
        {
        }

        /// <summary>
        /// Raised by the status control when the user flips it. The new state is applied to the
        /// system power scheme.
        /// </summary>
        private void Power4GearStatusCTRL_Power4GearChangeEvent()
        {
            SetPowerScheme();
        }

        /// <summary>
        /// Visible: restarting the timer re-registers the watchers and refreshes the view. Hidden:
        /// both watchers are disposed, so no file events arrive while the panel cannot be seen.
        /// </summary>
        private void RootWindow_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            //*** 為確保在視窗不可顯示時移除 FileSystemWatcher 因此加上這段
            if (StaticTools.RootWindow.IsVisible)
            {
                _UpdateValueTimer.Stop();
                _UpdateValueTimer.Start();
            }
            else
            {
                UnRegisterFileSystemWatcher();
                UnRegisterFileSystemWatcher_P4G();
            }
        }

        /// <summary>
        /// Returns true only when the P4G "mode" key reads exactly BATTERYSAVING. A missing file, a
        /// missing key (the "fail" default) or any other text gives false. Values longer than the
        /// 64-character buffer are cut short.
        /// </summary>
        private bool GetPowerScheme()
        {
            bool bIS_P4G_On = false;

            string P4G_INI_FilePath = _applicationDataFolderPath + "\\BRIVERIA\\P4G\\P4GUI.INI";
            if (System.IO.File.Exists(P4G_INI_FilePath))
            {
                StringBuilder stringBuilder = new StringBuilder(64);
                Win32Api.GetPrivateProfileString("P4G", "mode", "fail", stringBuilder, 64, P4G_INI_FilePath);

                if (stringBuilder.ToString() == "BATTERYSAVING")
                {
                    bIS_P4G_On = true;
                }
                else if (stringBuilder.ToString() == "HIGHPERFORMANCE")
                {
                    bIS_P4G_On = false;
                }
            }

            return bIS_P4G_On;
        }

        /// <summary>
        /// Same reading as GetPowerScheme, but the result is pushed to the toggle. The last call
        /// always runs, so a missing file or an unknown mode turns the toggle off.
        /// </summary>
        private void GetActivePowerScheme()
        {
            bool bIS_P4G_On = false;

            string P4G_INI_FilePath = _applicationDataFolderPath + "\\BRIVERIA\\P4G\\P4GUI.INI";
            if (System.IO.File.Exists(P4G_INI_FilePath))
            {
                StringBuilder stringBuilder = new StringBuilder(64);
                Win32Api.GetPrivateProfileString("P4G", "mode", "fail", stringBuilder, 64, P4G_INI_FilePath);

                if (stringBuilder.ToString() == "BATTERYSAVING")
                {
                    bIS_P4G_On = true;
                    UpdatePowerScheme(bIS_P4G_On);
                }
                else if (stringBuilder.ToString() == "HIGHPERFORMANCE")
                {
                    bIS_P4G_On = false;
                    UpdatePowerScheme(bIS_P4G_On);
                }
            }

            UpdatePowerScheme(bIS_P4G_On);
        }

        /// <summary>
        /// If activating the scheme fails, the method returns early and the toggle keeps the state
        /// the user chose. On success, the same state is written back through the dispatcher.
        /// </summary>
        private void SetPowerScheme()
        {
            BRIVERIAPowerScheme.Domain.PowerSchemeRepository powerSchemeRepository = new BRIVERIAPowerScheme.Domain.PowerSchemeRepository();
            if (this.Power4GearStatusCTRL.Power4GearON == true)
            {
                if (powerSchemeRepository.SetActiveWithGUID(_power4GearBatterySavingGuid) == false)
                {
                    return;
                }
            }
            else
            {
                if (powerSchemeRepository.SetActiveWithGUID(_power4GearHighPerformanceGuid) == false)
                {
                    return;
                }
            }

            UpdatePowerScheme(this.Power4GearStatusCTRL.Power4GearON);
        }

        /// <summary>
        /// Goes through the status control's dispatcher, so watcher threads and UI-thread callers
        /// can both use this.
        /// </summary>
        private void UpdatePowerScheme(bool bPowerSaving)
        {
            Power4GearStatusCTRL.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                Power4GearStatusCTRL.Power4GearON = bPowerSaving;
            }));
        }

        /// <summary>
        /// Reruns the full install check and refresh, including the scheme and standby-time reads.
        /// </summary>
        private void RootWindow_PowerSchemeChangeEvent()
        {
            CheckFunctionInstallAndUpdateWindow();
        }

        /// <summary>
        /// AC power takes precedence and shows the charging image at any level. Otherwise the level
        /// picks a band; for example, 70 gives the 51_70 image and 15 or below, including
        /// negatives, gives 0_15. The percent text is set in every case, such as "70%".
        /// </summary>
        void RootWindow_BatteryChangeEvent()
        {
            // Charging
            if (StaticTools.ACPowerMode == true)
            {
                batteryStatusImage.Source = FindResource("batteryStatusImage_charging") as System.Windows.Media.Imaging.BitmapImage;
            }
            else
            {
                if (95 <= StaticTools.BatteryRemaining)
                {
                    batteryStatusImage.Source = FindResource("batteryStatusImage_95_100") as System.Windows.Media.Imaging.BitmapImage;
                }
                else if (71 <= StaticTools.BatteryRemaining & StaticTools.BatteryRemaining < 95)
                {
                    batteryStatusImage.Source = FindResource("batteryStatusImage_71_94") as System.Windows.Media.Imaging.BitmapImage;
                }
                else if (51 <= StaticTools.BatteryRemaining & StaticTools.BatteryRemaining < 71)
                {
                    batteryStatusImage.Source = FindResource("batteryStatusImage_51_70") as System.Windows.Media.Imaging.BitmapImage;
                }
                else if (31 <= StaticTools.BatteryRemaining & StaticTools.BatteryRemaining < 51)
                {
                    batteryStatusImage.Source = FindResource("batteryStatusImage_31_50") as System.Windows.Media.Imaging.BitmapImage;
                }
                else if (16 <= StaticTools.BatteryRemaining & StaticTools.BatteryRemaining < 31)
                {
                    batteryStatusImage.Source = FindResource("batteryStatusImage_16_30") as System.Windows.Media.Imaging.BitmapImage;
                }
                else
                {
                    batteryStatusImage.Source = FindResource("batteryStatusImage_0_15") as System.Windows.Media.Imaging.BitmapImage;
                }
            }

            BatteryRemainTBX.Text = StaticTools.BatteryRemaining.ToString() + "%";
        }

        /// <summary>
        /// True only when ScenarioPowerSavingState is exactly "on" (case-sensitive). A missing
        /// file, a missing key or any other value gives false.
        /// </summary>
        private bool IsSupportScenarioPowerSaving()
        {
            bool bIS_ScenarioPowerSaving_On = false;

            string P4G_INI_FilePath = _applicationDataFolderPath + "\\BRIVERIA\\P4G\\P4GUI.INI";
            if (System.IO.File.Exists(P4G_INI_FilePath))
            {
                StringBuilder stringBuilder = new StringBuilder(10);
                Win32Api.GetPrivateProfileString("ScenarioControl", "ScenarioPowerSavingState", "fail", stringBuilder, 10, P4G_INI_FilePath);

                if (stringBuilder.ToString() == "on")
                {
                    bIS_ScenarioPowerSaving_On = true;
                }
            }

            return bIS_ScenarioPowerSaving_On;
        }

        private DispatcherTimer _UpdateValueTimer;
        /// <summary>
        /// Static guards used by the two watcher handlers. True means no read is currently in
        /// progress.
        /// </summary>
        private static bool bUpdateStandTime = true;
        private static bool bUpdateP4G = true;

        /// <summary>
        /// Created by the Register methods only when the watched file exists. Null whenever no
        /// watcher is active.
        /// </summary>
        System.IO.FileSystemWatcher watcher;
        System.IO.FileSystemWatcher watcher_p4g;
    }
}
