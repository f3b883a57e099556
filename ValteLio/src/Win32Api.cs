/*
 * Declares the user32 and kernel32 entry points the window code calls directly.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ValteLio
{
    public class Win32Api
    {
        /// <summary>
        /// Index for reading or writing a window's extended style with GetWindowLong and
        /// SetWindowLong.
        /// </summary>
        public const int GWL_EXSTYLE = -20;

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Copies at most nSize characters, terminator included, into the buffer and returns how
        /// many were copied. lpDefault is used when the key is absent.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);
    }
}
