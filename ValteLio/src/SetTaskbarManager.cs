/*
 * Reads and sets the taskbar's auto-hide and always-on-top state through the shell's
 * SHAppBarMessage call. SetTaskbar finds the taskbar window by its class name, Shell_TrayWnd, and
 * sends the wanted state in lParam. GetTaskbarStatus sends GetState and casts the returned flags
 * to AppBarStates.
 */
using System;
using System.Runtime.InteropServices;
namespace ValteLio
{
    public class SetTaskbarManager
    {
        /// <summary>
        /// Managed copy of the shell's APPBARDATA structure; its field order must match for
        /// marshaling, and cbSize must hold its marshaled size.
        /// </summary>
        public struct APPBARDATA
        {
            public uint cbSize;
            public IntPtr hWnd;
            public uint uCallbackMessage;
            public uint uEdge;
            public RECT rc;
            public Int32 lParam;
        }

        public struct RECT
        {
            public uint left;
            public uint top;
            public uint right;
            public uint bottom;
        }

        /// <summary>
        /// These are bit flags. GetTaskbarStatus can return 0 (neither flag set) or 3 (both), which
        /// are valid casts even though they are not named members.
        /// </summary>
        public enum AppBarStates
        {
            AutoHide = 0x01,
            AlwaysOnTop = 0x02,
        }

        /// <summary>
        /// Message numbers passed as dwMessage; only SetState and GetState are sent here.
        /// </summary>
        public enum AppBarMessages
        {
            New = 0,
            Remove = 1,
            QueryPos = 2,
            SetPos = 3,
            GetState = 4,
            GetTaskBarPos = 5,
            Activate = 6,
            GetAutoHideBar = 7,
            SetAutoHideBar = 8,
            WindowPosChanged = 9,
            SetState = 10
        }

        [DllImport(@"User32")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("shell32.dll")]
        public static extern uint SHAppBarMessage(uint dwMessage, ref APPBARDATA pData);

        public static void SetTaskbar(AppBarStates mode)
        {
            APPBARDATA msgData = new APPBARDATA();
            msgData.cbSize = (uint)Marshal.SizeOf(msgData);
            msgData.hWnd = FindWindow("Shell_TrayWnd", null);
            // lParam carries the whole new state: AutoHide turns auto-hide on, and AlwaysOnTop
            // alone turns it off.
            msgData.lParam = (int)mode;
            SHAppBarMessage((uint)AppBarMessages.SetState, ref msgData);
        }

        public static AppBarStates GetTaskbarStatus()
        {
            APPBARDATA msgData = new APPBARDATA();
            msgData.cbSize = (uint)Marshal.SizeOf(msgData);
            // GetState needs only cbSize, so hWnd is left as zero.
            uint fullscreenTaskBarState = SHAppBarMessage((uint)AppBarMessages.GetState, ref msgData);
            return (AppBarStates)fullscreenTaskBarState;
        }

        public static void SetHidden(AppBarStates states)
        {
            SetTaskbar(states);
        }
    }
}
