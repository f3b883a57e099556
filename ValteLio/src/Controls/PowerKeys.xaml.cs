/*
 * Offers shut down, suspend and hibernate buttons, sized by the screen scale factors. Each handler
 * closes the root window first and then acts. Shut down calls the WMI Win32Shutdown method
 * directly, while suspend and hibernate start PowerOption.exe from the app directory with a mode
 * argument.
 */
using System;
using System.Management;
using System.Windows;
using System.Windows.Controls;

namespace ValteLio.Controls
{
    public partial class PowerKeys : UserControl
    {
        public PowerKeys()
        {
            InitializeComponent();
            shutDownBTN.Width = 110 * StaticTools.PercentWidth;
            shutDownBTN.Height = 112 * StaticTools.PercentHeight;
            SuspendBTN.Width = 110 * StaticTools.PercentWidth;
            SuspendBTN.Height = 112 * StaticTools.PercentHeight;
            HibernateBTN.Width = 110 * StaticTools.PercentWidth;
            HibernateBTN.Height = 112 * StaticTools.PercentHeight;
            // Font sizes scale by width alone, unlike the buttons, which use both width and
            // height.
            shutDownTBK.FontSize = 20 * StaticTools.PercentWidth;
            SuspendTBK.FontSize = 20 * StaticTools.PercentWidth;
            HibernateTBK.FontSize = 20 * StaticTools.PercentWidth;
        }

        private void ShutDownBTNClick(object sender, RoutedEventArgs e)
        {
            StaticTools.RootWindow.SetClose();
            ManagementClass manager = new ManagementClass("Win32_OperatingSystem");
            manager.Get();
            // Privileges are enabled on the scope before the call, because shutting down needs the
            // shutdown privilege.
            manager.Scope.Options.EnablePrivileges = true;
            ManagementBaseObject managerBase = manager.GetMethodParameters("Win32Shutdown");
            managerBase["Flags"] = "1";
            managerBase["Reserved"] = "0";
            // The same parameter object is sent to every returned instance.
            foreach (ManagementObject mo in manager.GetInstances())
            {
                mo.InvokeMethod("Win32Shutdown", managerBase, null);
            }
        }

        private void SuspendBTNClick(object sender, RoutedEventArgs e)
        {
            try
            {
                StaticTools.RootWindow.SetClose();
                // Errors such as a missing PowerOption.exe are caught and ignored, after the
                // window has already closed.
                StaticTools.RunProcess(StaticTools.CurrentDirectory + @"\PowerOption.exe", "suspend");
            }
            catch
            {
            }
        }

        private void HibernateBTNClick(object sender, RoutedEventArgs e)
        {
            try
            {
                StaticTools.RootWindow.SetClose();
                StaticTools.RunProcess(StaticTools.CurrentDirectory + @"\PowerOption.exe", "hibernate");
            }
            catch
            {
            }
        }
    }
}
