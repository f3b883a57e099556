/*
 * Builds the root window. It fixes the shared scale and power figures in StaticTools before its
 * XAML and tiles are created, wires the launch tiles, and turns system notifications into its own
 * events. Display, power and network changes arrive on other threads and are re-posted to the
 * dispatcher. Setting changes and the registered brightness message come through a hook on the
 * window's message loop, which is added once the handle exists. The MaxxAudio reading is refreshed
 * after the first render and after the dialog closes, and its callback relabels the button.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using ValteLio.Controls;

namespace ValteLio
{
    /// <summary>
    /// The root window: it hosts the tiles and raises the events they follow, always on the UI
    /// thread.
    /// </summary>
    public partial class MainWindow : Window, IMaxxAudioOperation
    {
        public delegate void ResolutionChangeHandler();
        public event ResolutionChangeHandler ResolutionChangeEvent;

        public delegate void CallUserControlSourceIsInitialized();
        public event CallUserControlSourceIsInitialized RootWindowInitializedShow;

        public delegate void RootWindowsCloseHandler();
        public event RootWindowsCloseHandler RootWindowsCloseEvent;

        public delegate void BatteryChangeHandler();
        public event BatteryChangeHandler BatteryChangeEvent;

        public delegate void P4GInternetChangeHandler();
        public event P4GInternetChangeHandler P4GInternetChangeEvent;

        public delegate void DockingStatusChangeHandler();
        public event DockingStatusChangeHandler DockingStatusChangeEvent;

        public delegate void BrightnessChangeHandler(int newValue);
        public event BrightnessChangeHandler BrightnessChangeEvent;

        /// <summary>
        /// The setting-change broadcast; its lParam points to a string naming the area that
        /// changed, or is null.
        /// </summary>
        private const int WM_SETTINGCHANGE = 0x001A;
        /// <summary>
        /// Stays 0 until SourceInitialized registers the message. WndProc tests for 0 because
        /// RegisterWindowMessage returns 0 on failure, and an id of 0 must not match any message.
        /// </summary>
        private int _setBrightnessMessage = 0;
        private MaxxAudioGetValueManager _maxxAudioGetValueManager = new MaxxAudioGetValueManager();

        public MainWindow()
        {
            // Every tile subscribes to the root window and scales by the percentages in its
            // constructor, so both are set before the tiles are built.
            StaticTools.RootWindow = this;
            StaticTools.UpdatePercent();
            // AC and battery figures are read now too, so StaticTools holds real values rather
            // than its defaults from the start.
            UpdatePowerStatus();

            InitializeComponent();

            // Setting ImagePath builds the tile.
            powerLaunchControl.ImagePath = "Power.jpg";
            powerLaunchControl.AppPath = "powercfg.cpl";

            calculatorAppControl.AppName = "Calculator";
            // Environment.SystemDirectory has no trailing separator, hence the added backslash.
            calculatorAppControl.LaunchPath = Environment.SystemDirectory + "\\calc.exe";
            calculatorAppControl.SetImage("pack://application:,,,/Images/Calculator.png", "pack://application:,,,/Images/CalculatorRotate.png");
            // When the calculator tile reports its launch finished, the window closes through
            // SetClose.
            calculatorAppControl.LaunchAppFinishEvent += SetClose;

            _maxxAudioGetValueManager.MaxxAudioGetValueManagerCallBackEvent += MaxxAudioGetValueManager_CallBackEvent;

            // SourceInitialized is the first point where a window handle exists, which the hook
            // and the message registration need.
            SourceInitialized += MainWindow_SourceInitialized;
            ContentRendered += MainWindow_ContentRendered;
            // These system events are raised off the UI thread, which is why each handler re-posts
            // to the dispatcher.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
        }

        /// <summary>
        /// Tells the tiles first, so they can close their dialogs, then closes the window.
        /// </summary>
        public void SetClose()
        {
            if (RootWindowsCloseEvent != null)
                RootWindowsCloseEvent();
            Close();
        }

        /// <summary>
        /// Sizes the MaxxAudio dialog from its 651x454 design size and centres it.
        /// </summary>
        public void SetUIScale(Window window)
        {
            // On a 1920x1080 screen both percentages are 1.0, giving 651x454, Left (1920-651)/2 =
            // 634.5 and Top (1080-454)/2 = 313.
            window.Width = 651 * StaticTools.PercentWidth;
            window.Height = 454 * StaticTools.PercentHeight;
            // Manual placement is what makes the Left and Top below take effect.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = (SystemParameters.PrimaryScreenWidth - window.Width) / 2;
            window.Top = (SystemParameters.PrimaryScreenHeight - window.Height) / 2;
        }

        private static void UpdatePowerStatus()
        {
            System.Windows.Forms.PowerStatus powerStatus = System.Windows.Forms.SystemInformation.PowerStatus;
            StaticTools.ACPowerMode = powerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Online;
            // BatteryLifePercent runs from 0 to 1, so 0.875 becomes 87.5, and Math.Round, which
            // rounds halves to even, gives 88.
            StaticTools.BatteryRemaining = (int)Math.Round(powerStatus.BatteryLifePercent * 100);
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            // Unsubscribing makes the startup notice and the first reading happen only once.
            ContentRendered -= MainWindow_ContentRendered;
            if (RootWindowInitializedShow != null)
                RootWindowInitializedShow();
            // The first MaxxAudio reading waits until the window is shown; its result arrives
            // later through the callback.
            _maxxAudioGetValueManager.Update();
        }

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Any process that registers the same string gets the same id, which is how a sender
            // can reach this window.
            _setBrightnessMessage = Win32Api.RegisterWindowMessage("ValteLioSetBrightness");
            // The hook sees every message sent to this window's handle before WPF handles it.
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SETTINGCHANGE && lParam != IntPtr.Zero)
            {
                // Reads the UTF-16 string at lParam up to its terminator.
                string setting = Marshal.PtrToStringUni(lParam);
                // Only tablet-mode or docking changes raise the docking event; other setting names
                // are ignored.
                if ((setting == "ConvertibleSlateMode" || setting == "SystemDockMode") && DockingStatusChangeEvent != null)
                    DockingStatusChangeEvent();
            }
            else if (_setBrightnessMessage != 0 && msg == _setBrightnessMessage && BrightnessChangeEvent != null)
            {
                // The new brightness travels in lParam; wParam is not read.
                BrightnessChangeEvent(lParam.ToInt32());
            }
            // Returning zero with handled left false lets WPF process every message as usual.
            return IntPtr.Zero;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Percentages are recomputed before the event, so handlers resize to the new
                // screen size.
                StaticTools.UpdatePercent();
                if (ResolutionChangeEvent != null)
                    ResolutionChangeEvent();
            }));
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Power figures are refreshed before the event for the same reason.
                UpdatePowerStatus();
                if (BatteryChangeEvent != null)
                    BatteryChangeEvent();
            }));
        }

        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (P4GInternetChangeEvent != null)
                    P4GInternetChangeEvent();
            }));
        }

        private void MainWindow_KeyUp(object sender, KeyEventArgs e)
        {
            // Keys the tiles send to the shell must not close the window.
            if (e.Key == Key.Escape && !StaticTools.SimulateKeyboard)
                SetClose();
        }

        /// <summary>
        /// While a slider is dragged the tiles stay where they are.
        /// </summary>
        private void rootScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (StaticTools.StopScroll && e.HorizontalChange != 0)
                rootScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset - e.HorizontalChange);
        }

        private void maxxAudioBTN_Click(object sender, RoutedEventArgs e)
        {
            // The window is passed as the dialog's IMaxxAudioOperation, and as its Owner so the
            // dialog stays above it.
            MaxxAudioWindows2 maxxAudioWindow = new MaxxAudioWindows2(this);
            maxxAudioWindow.Owner = this;
            maxxAudioWindow.ShowDialog();
            // ShowDialog blocks until the dialog closes, so this rereads the setting the dialog
            // left.
            _maxxAudioGetValueManager.Update();
        }

        /// <summary>
        /// Shows the setting the console tool reported.
        /// </summary>
        private void MaxxAudioGetValueManager_CallBackEvent()
        {
            // The callback can come from a worker thread, so the label is set through the
            // dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // CurrType prints as its enum member name, e.g. "MaxxAudio: gaming"; when the
                // enhancement is off only "Off" shows.
                maxxAudioBTN.Content = "MaxxAudio: " + (_maxxAudioGetValueManager.On ? _maxxAudioGetValueManager.CurrType.ToString() : "Off");
            }));
        }

        private void fnKeyBTN_Click(object sender, RoutedEventArgs e)
        {
            // Shown modally, so this handler waits here until the dialog closes.
            FnKeyStatusWindow fnKeyStatusWindow = new FnKeyStatusWindow();
            fnKeyStatusWindow.Owner = this;
            fnKeyStatusWindow.ShowDialog();
        }
    }
}
