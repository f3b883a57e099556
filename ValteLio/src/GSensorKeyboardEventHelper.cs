/*
 * Sends synthetic keystrokes through the Win32 keybd_event call: each method presses keys in order
 * and then releases them in reverse, building chords such as Windows+O or Ctrl+V. All methods lock
 * on one static object, so one caller's key-down and key-up events never interleave with
 * another's. The Windows-key methods also set StaticTools.SimulateKeyboard to true while their
 * events are sent and back to false before leaving the lock. The Enter, Ctrl and Alt methods leave
 * that flag untouched.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteLio
{
    public class GSensorKeyboardEventHelper
    {
        /// <summary>
        /// Queues one key-down event for the given virtual-key code, or a key-up event when dwFlags
        /// includes KEYEVENTF_KEYUP; every call here passes scan code 0 and zero extra info.
        /// </summary>
        [DllImport("user32.dll")]
        static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);


        // BYTE vk_code: Virtual-key code ( 1 - 254 ) 
        // BYTE scan_code: Hardware scan code (Unbed) 
        // DWORD flags:  Specifys various aspects of function operation
        // DWORD extra_info: User defined value, marking this event with a message value of it's own. 
 
          
        //模拟按键
        private const int KEYEVENTF_KEYUP       = 0x0002; //Key up flag 

        /// <summary>
        /// Taps the Windows key (virtual-key code 91) by itself, with no other key held.
        /// </summary>
        public static void Click_windowKey()
        {
            // Every method locks the same object, so a full press-and-release sequence completes
            // before another thread can start one.
            lock (syncRoot_)
            {
                StaticTools.SimulateKeyboard = true;
                keybd_event(91, 0, 0, UIntPtr.Zero); //Window 键位码是91 
                keybd_event(91, 0,  KEYEVENTF_KEYUP, UIntPtr.Zero);
                StaticTools.SimulateKeyboard = false;
            }
        }
        //输入字母O
        public static void  do_window_plus_o()
        {
            lock(syncRoot_)
            {
                StaticTools.SimulateKeyboard = true;
                keybd_event(91, 0, 0, UIntPtr.Zero); //Window 键位码是91,Window键按下，Window + o组合 
                // 79 is the virtual-key code of O, since letter keys use their uppercase ASCII
                // value; O goes down and up while Windows is still held, which makes the Win+O
                // chord.
                keybd_event(79, 0, 0, UIntPtr.Zero); 
                keybd_event(79, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
            
                // The Windows key is released only after O, so the chord stays intact; releasing
                // it first would send a plain O.
                keybd_event(91, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                StaticTools.SimulateKeyboard = false;
            }
            
        }

        //输入字母P
        public static void do_window_plus_p()
        {
            lock (syncRoot_)
            {
                StaticTools.SimulateKeyboard = true;
                keybd_event(91, 0, 0, UIntPtr.Zero); //Window 键位码是91,Window键按下，Window + p组合 
                // 80 is the P key, pressed and released while Windows is held.
                keybd_event(80, 0, 0, UIntPtr.Zero);
                keybd_event(80, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                keybd_event(91, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                StaticTools.SimulateKeyboard = false;
            }

        }


        //输入字母W
        public static void do_window_plus_w()
        {
            lock (syncRoot_)
            {
                StaticTools.SimulateKeyboard = true;
                keybd_event(91, 0, 0, UIntPtr.Zero); //Window 键位码是91,Window键按下，Window + w组合 
                // 87 is the W key, tapped inside the Windows-key hold.
                keybd_event(87, 0, 0, UIntPtr.Zero);
                keybd_event(87, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                keybd_event(91, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                StaticTools.SimulateKeyboard = false;
            }

        }

        //输入字母D
        public static void do_window_plus_d()
        {
            lock (syncRoot_)
            {
                StaticTools.SimulateKeyboard = true;
                keybd_event(91, 0, 0, UIntPtr.Zero); //Window 键位码是91,Window键按下，Window + d组合 
                // 68 is the D key, tapped inside the Windows-key hold.
                keybd_event(68, 0, 0, UIntPtr.Zero);
                keybd_event(68, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                keybd_event(91, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                StaticTools.SimulateKeyboard = false;
            }

        }

        //输入字母q
        public static void do_window_plus_q()
        {
            lock (syncRoot_)
            {
                StaticTools.SimulateKeyboard = true;
                keybd_event(91, 0, 0, UIntPtr.Zero); //Window 键位码是91,Window键按下，Window + q组合 
                // 81 is the Q key, tapped inside the Windows-key hold.
                keybd_event(81, 0, 0, UIntPtr.Zero);
                keybd_event(81, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                keybd_event(91, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);

                StaticTools.SimulateKeyboard = false;
            }

        }

        //单击Enter键
        public static void do_Enter()
        {
            // Enter is virtual-key code 13; unlike the Windows-key methods, this one does not
            // change StaticTools.SimulateKeyboard.
            lock (syncRoot_)
            {
                keybd_event(13, 0, 0, UIntPtr.Zero);
                keybd_event(13, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
            }

        }

        public static void do_Ctrl_plus_V()
        {
            lock (syncRoot_)
            {
                keybd_event(17, 0, 0, System.UIntPtr.Zero);
                keybd_event(86, 0, 0, System.UIntPtr.Zero);
                // Ctrl (17) and V (86) stay down for 100 ms before release, and the lock is held
                // the whole time, so other callers wait at least that long.
                System.Threading.Thread.Sleep(100);
                keybd_event(86, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
                keybd_event(17, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
            }
        }

        public static void do_Ctrl_plus_ESC()
        {
            lock (syncRoot_)
            {
                keybd_event(17, 0, 0, System.UIntPtr.Zero);
                // The Escape code comes from the WinForms Keys enum cast to a byte; Ctrl stays
                // down for the whole Escape tap.
                keybd_event((byte)System.Windows.Forms.Keys.Escape, 0, 0, System.UIntPtr.Zero);
                keybd_event((byte)System.Windows.Forms.Keys.Escape, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
                keybd_event(17, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
            }
        }

        public static void do_Ctrl_Alt_Up()
        {
            lock (syncRoot_)
            {
                keybd_event(17, 0, 0, System.UIntPtr.Zero);
                // Keys.Menu is the Alt key; the keys are released in reverse order of pressing:
                // Up, then Alt, then Ctrl.
                keybd_event((byte)System.Windows.Forms.Keys.Menu, 0, 0, System.UIntPtr.Zero);
                keybd_event((byte)System.Windows.Forms.Keys.Up, 0, 0, System.UIntPtr.Zero);
                keybd_event((byte)System.Windows.Forms.Keys.Up, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
                keybd_event((byte)System.Windows.Forms.Keys.Menu, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
                keybd_event(17, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
            }
        }

        /// <summary>
        /// Static, so one lock is shared by every method and every thread in the process.
        /// </summary>
        private static object syncRoot_ = new object();
    }
}
