/*
 * Shows a dialog for choosing between a multi-function key mode and a single mode, and writes the
 * choice both to the ATK ACPI device and to the program's stored setting. When the window's source
 * is initialized, it reads the stored mode into _multiFunctionKey and paints the panel. Each click
 * on a radio button or its grid sets that field, marks _saveChange when the value actually
 * changes, and repaints. Save pushes the mode to the device through Two_WMIMethod_INT and then
 * persists it, while Cancel or the root window closing just closes the dialog.
 */
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static Methods.ATKMethods;

namespace ValteLio.Controls
{
  /// <summary>
  /// FnKeyStatusWindow.xaml 的互動邏輯
  /// </summary>
  public partial class FnKeyStatusWindow : Window
  {
    /// <summary>
    /// The current selection, true for the multi-key mode and false for single mode; it is loaded
    /// from StaticTools and changed by the four click handlers.
    /// </summary>
    private bool _multiFunctionKey;
    /// <summary>
    /// Becomes true the first time a click changes _multiFunctionKey and is never cleared, so
    /// switching back to the starting mode still leaves Save enabled.
    /// </summary>
    private bool _saveChange = false;

    public FnKeyStatusWindow()
    {
      InitializeComponent();
      // The stored mode and the root window are read in SourceInitialized, which fires once the
      // window's native source exists.
      SourceInitialized += FnKeyStatusWindow_SourceInitialized;
    }

    private void FnKeyStatusWindow_SourceInitialized(object sender, System.EventArgs e)
    {
      // 判斷Key值
      _multiFunctionKey = StaticTools.GetMultiFunctionKey();
      AfterSelectPanel();

      // This dialog closes along with the root window, and lets go of it once closed.
      StaticTools.RootWindow.Closed += RootWindow_Closed;
      Closed += (closedSender, closedArgs) => StaticTools.RootWindow.Closed -= RootWindow_Closed;
      // 權宜之計
      _multiFunctionKey = StaticTools.GetMultiFunctionKey();
    }

    private void RootWindow_Closed(object sender, System.EventArgs e)
    {
      Close();
    }

    #region Method

    private void SaveChangeCheck()
    {
      if (_saveChange)
      {
        btnSave.IsEnabled = true;
        return;
      }
      btnSave.IsEnabled = false;
    }

    /// <summary>
    /// Paints the selected option with the blue background and white text and the other with a
    /// transparent background and black text, sets both radio buttons to match, then refreshes the
    /// Save button from _saveChange.
    /// </summary>
    private void AfterSelectPanel()
    {
      BrushConverter tBrushConverter = new BrushConverter();

      if (_multiFunctionKey)
      {
        // Multi Key 勾選
        MultiKeyRBN.IsChecked = true;
        MultiKeyGrid.Background = (Brush)tBrushConverter.ConvertFrom("#3d6cb3");
        MultiKeyText.Foreground = Brushes.White;


        // Single Mode 取消
        singleModeRBN.IsChecked = false;
        singleModeGrid.Background = Brushes.Transparent;
        singleModeText.Foreground = Brushes.Black;
      }
      else
      {
        // Single Mode 勾選
        singleModeRBN.IsChecked = true;
        singleModeGrid.Background = (Brush)tBrushConverter.ConvertFrom("#3d6cb3");
        singleModeText.Foreground = Brushes.White;
        // Multi Key 取消

        MultiKeyRBN.IsChecked = false;
        MultiKeyGrid.Background = Brushes.Transparent;
        MultiKeyText.Foreground = Brushes.Black;
      }
      SaveChangeCheck();
    }

    private void btnSave_Click_1(object sender, RoutedEventArgs e)
    {
      if (_saveChange)
      {
        // The device is written first, and the setting is stored whether or not that call returned
        // true.
        SetMultiFnATK(_multiFunctionKey);
        StaticTools.SaveMultiFunctionKey(_multiFunctionKey);
        Close();
      }
    }

    /// <summary>
    /// Returns false when the ATK device is not initialized or when the call throws, since every
    /// exception is swallowed; otherwise it returns the native call's result.
    /// </summary>
    public static bool SetMultiFnATK(bool enableMultiFNKey)
    {
      bool success = false;
      try
      {
        if (ATKHelper.ATKACPIDeviceInitialized)
        {
          int[] userBasedSchemeReturn = new int[1];
          // The mode maps to the native argument as true to 0 and false to 2.
          int userBasedSchemeValue = enableMultiFNKey ? 0 : 2;
          success = Two_WMIMethod_INT(ParserMethodStr("SVED"),
                                                0x00100022,
                                                userBasedSchemeValue,
                                                userBasedSchemeReturn);

        }
      }
      catch { }
      return success;
    }

    /// <summary>
    /// 將WMIOption傳來的method string 轉為Int32
    /// </summary>
    private static int ParserMethodStr(string szMethod)
    {
      // Each byte of the string becomes two hex digits, and the digits are read back as one
      // integer; for example, "AB" gives bytes 0x41 0x42, text "4142" and value 0x4142. More than
      // four bytes overflows Int32 and an empty string fails to parse, and both throw.
      byte[] temp = Encoding.Default.GetBytes(szMethod);
      string result = "";

      foreach (byte b in temp)
      {
        result += string.Format("{0:X2}", b);
      }

      return System.Int32.Parse(result, System.Globalization.NumberStyles.HexNumber);
    }

    [DllImport("WMIProcX64.dll")]
    private static extern bool InitializeATKACPIDevice();

    [DllImport("WMIProcX64.dll")]
    private static extern bool UninitializeATKACPIDevice();

    [DllImport("WMIProcX64.dll")]
    private static extern bool One_Method_INT(int szMethod, int iArg, int[] pulReturnValue);

    [DllImport("WMIProcX64.dll")]
    private static extern bool Two_WMIMethod_INT(int szMethod, int iArg0, int iArg1, int[] pulReturnValue);

    #endregion Method

    #region Event

    private void btnCancel_Click_1(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void singleModeRBN_Click_1(object sender, RoutedEventArgs e)
    {
      // Save is armed only when the click actually changes the mode; clicking the option that is
      // already selected changes nothing.
      if (_multiFunctionKey)
      {
        _saveChange = true;
      }
      _multiFunctionKey = false;
      AfterSelectPanel();
    }

    /// <summary>
    /// Takes the same steps as the radio button click, so the whole grid acts as a hit area.
    /// </summary>
    private void singleModeGrid_MouseDown_1(object sender, MouseButtonEventArgs e)
    {
      if (_multiFunctionKey)
      {
        _saveChange = true;
      }
      _multiFunctionKey = false;
      AfterSelectPanel();
    }

    private void MultiKeyRBN_Click_1(object sender, RoutedEventArgs e)
    {
      if (!_multiFunctionKey)
      {
        _saveChange = true;
      }
      _multiFunctionKey = true;
      AfterSelectPanel();
    }

    private void MultiKeyGrid_MouseDown_1(object sender, MouseButtonEventArgs e)
    {
      if (!_multiFunctionKey)
      {
        _saveChange = true;
      }
      _multiFunctionKey = true;
      AfterSelectPanel();
    }

    #endregion Event
  }
}
