using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Windows;
using Microsoft.Win32;

namespace ValteLio
{
    /// <summary>
    /// State and helpers shared by the root window, its tiles and its dialogs.
    /// </summary>
    public static class StaticTools
    {
        /// <summary>
        /// Primary screen size over the 1920x1080 design size; every tile scales its design sizes
        /// by these. MainWindow sets them before any tile is built.
        /// </summary>
        public static double PercentWidth = 1.0;
        public static double PercentHeight = 1.0;

        public static MainWindow RootWindow;

        /// <summary>
        /// Raised while keys are being sent to the shell, so the root window ignores them.
        /// </summary>
        public static bool SimulateKeyboard = false;
        /// <summary>
        /// Raised while a slider is dragged, so the root window does not scroll under it.
        /// </summary>
        public static bool StopScroll = false;
        /// <summary>
        /// Reads sound mode 3 as recording rather than speech.
        /// </summary>
        public static bool SetRecording = false;

        public static bool ACPowerMode = false;
        /// <summary>
        /// Battery charge in percent.
        /// </summary>
        public static int BatteryRemaining = 0;

        private const string SettingsKey = @"HKEY_CURRENT_USER\SOFTWARE\BRIVERIA\ValteLio";

        /// <summary>
        /// The program's folder, without a trailing separator.
        /// </summary>
        public static string CurrentDirectory
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        public static void UpdatePercent()
        {
            PercentWidth = SystemParameters.PrimaryScreenWidth / 1920.0;
            PercentHeight = SystemParameters.PrimaryScreenHeight / 1080.0;
        }

        /// <summary>
        /// Opens a file, program or URL through the shell, in a shown or a hidden window.
        /// </summary>
        public static void RunProcessWithShow(string path, bool show)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(path);
            startInfo.UseShellExecute = true;
            startInfo.WindowStyle = show ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
            Process.Start(startInfo);
        }

        public static void RunProcess(string file, string args)
        {
            Process.Start(new ProcessStartInfo(file, args));
        }

        /// <summary>
        /// True when a Plug and Play device with NFC in its name is present.
        /// </summary>
        public static bool HaveNFC()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_PnPEntity WHERE Name LIKE '%NFC%'"))
                using (ManagementObjectCollection devices = searcher.Get())
                {
                    return devices.Count > 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The function-key mode: true is multi key, false is single mode.
        /// </summary>
        public static bool GetMultiFunctionKey()
        {
            object value = Registry.GetValue(SettingsKey, "MultiFunctionKey", 0);
            return value is int && (int)value == 1;
        }

        public static void SaveMultiFunctionKey(bool multiFunctionKey)
        {
            Registry.SetValue(SettingsKey, "MultiFunctionKey", multiFunctionKey ? 1 : 0);
        }
    }
}
