/*
 * Offers shutdown, restart and sleep actions, each of which asks the root window to close before
 * acting. Shutdown calls Win32Shutdown through WMI on every Win32_OperatingSystem instance,
 * restart runs Shutdown.exe, and sleep runs PowerOption.exe from the current directory with the
 * argument suspend. The text blocks handle both TouchUp and mouse-up, and mouse-up skips touch
 * input so that a tap acts once.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Management;

namespace ValteLio.Controls
{
  /// <summary>
  /// PowerOption.xaml 的互動邏輯
  /// </summary>
  public partial class PowerOption : UserControl
  {
    public PowerOption()
    {
      InitializeComponent();
    }

    private void ShutDownBTNClick(object sender, RoutedEventArgs e)
    {
      StaticTools.RootWindow.SetClose();
      ManagementClass mcWin32 = new ManagementClass("Win32_OperatingSystem");
      mcWin32.Get();

      // You can't shutdown without security privileges
      mcWin32.Scope.Options.EnablePrivileges = true;
      ManagementBaseObject mboShutdown = mcWin32.GetMethodParameters("Win32Shutdown");
      mboShutdown["Flags"] = "1";
      mboShutdown["Reserved"] = "0";
      // The same parameter object is passed to each instance that is returned.
      foreach (ManagementObject manObj in mcWin32.GetInstances())
      {
        manObj.InvokeMethod("Win32Shutdown", mboShutdown, null);
      }
    }

    private void SuspendBTNClick(object sender, RoutedEventArgs e)
    {
      try
      {
        StaticTools.RootWindow.SetClose();
        StaticTools.RunProcess(StaticTools.CurrentDirectory + "\\PowerOption.exe", "suspend");
      }
      catch { }
    }

    private void HibernateBTNClick(object sender, RoutedEventArgs e)
    {
      // The Hibernate handlers restart the machine through DoRestart.
      DoRestart();
    }

    private void HibernateTBK_TouchUp_1(object sender, TouchEventArgs e)
    {
      DoRestart();
    }

    private void HibernateTBK_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
    {
      // A finger also raises this event, promoted from TouchUp, which has run already.
      if (e.StylusDevice == null || e.StylusDevice.TabletDevice.Type != TabletDeviceType.Touch)
        DoRestart();
    }

    /// <summary>
    /// Only a Win32Exception is swallowed here; other exceptions propagate to the event handler.
    /// </summary>
    private void DoRestart()
    {
      try
      {
        StaticTools.RootWindow.SetClose();
        // -r restarts and -t 00 sets no delay.
        StaticTools.RunProcess("Shutdown.exe", "-r -t 00");
      }
      catch (Win32Exception)
      { }
    }

    private void SuspendTBK_TouchUp_1(object sender, TouchEventArgs e)
    {
      DoSleep();
    }

    private void SuspendTBK_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
    {
      // A finger also raises this event, promoted from TouchUp, which has run already.
      if (e.StylusDevice == null || e.StylusDevice.TabletDevice.Type != TabletDeviceType.Touch)
        DoSleep();
    }

    private void shutDownTBK_TouchUp_1(object sender, TouchEventArgs e)
    {
      DoShutdown();
    }

    private void shutDownTBK_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
    {
      // A finger also raises this event, promoted from TouchUp, which has run already.
      if (e.StylusDevice == null || e.StylusDevice.TabletDevice.Type != TabletDeviceType.Touch)
        DoShutdown();
    }

    /// <summary>
    /// Takes the same steps as SuspendBTNClick, and any exception is swallowed, so a failure leaves
    /// only the closed root window.
    /// </summary>
    private void DoSleep()
    {
      try
      {
        StaticTools.RootWindow.SetClose();
        StaticTools.RunProcess(StaticTools.CurrentDirectory + "\\PowerOption.exe", "suspend");
      }
      catch { }
    }

    /// <summary>
    /// Takes the same steps as ShutDownBTNClick with no exception handling, so a WMI failure
    /// propagates out of the event handler after the root window has been asked to close.
    /// </summary>
    private void DoShutdown()
    {
      StaticTools.RootWindow.SetClose();
      ManagementClass mcWin32 = new ManagementClass("Win32_OperatingSystem");
      mcWin32.Get();

      // You can't shutdown without security privileges
      mcWin32.Scope.Options.EnablePrivileges = true;
      ManagementBaseObject mboShutdown = mcWin32.GetMethodParameters("Win32Shutdown");
      mboShutdown["Flags"] = "1";
      mboShutdown["Reserved"] = "0";
      foreach (ManagementObject manObj in mcWin32.GetInstances())
      {
        manObj.InvokeMethod("Win32Shutdown", mboShutdown, null);
      }
    }
  }
}
