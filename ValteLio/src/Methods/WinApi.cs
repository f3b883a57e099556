/*
 * Wraps native calls for screen orientation and display configuration. NTrigDriverDLL talks to a
 * sensor driver DLL to rotate the panel or read its orientation, and it brackets each driver call
 * between the DLL's init and deinit functions. User_32 declares user32 functions for display
 * settings, devices and topology, and it turns the current display topology into an EDisplayState
 * through Get_Display_State. The constants, enums and structs mirror the native layouts and flag
 * values these imports read and write. NewDevMode prepares a DEVMODE whose dmSize matches its
 * marshaled size.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Methods
{
    public class WinApi
    {
        // the contant value of DEVMODEs orientation
        public const uint DMDO_DEFAULT = 0; // Normal
        public const uint DMDO_90 = 1; // Rotation by 90 
        public const uint DMDO_180 = 2; // Rotation by 180
        public const uint DMDO_270 = 3; // Rotation by 270
        //the size of devicename and formname
        public const int CCHDEVICENAME = 32;
        /// <summary>
        /// Both inline name buffers in DEVMODE hold 32 ANSI characters; CCHDEVICENAME sizes
        /// dmDeviceName.
        /// </summary>
        public const int CCHFORMNAME = 32;


        /// <summary>
        /// Values run from 0 to 4 in declaration order. GetRotate casts the driver's raw int
        /// straight into this type, so any other integer passes through as an unnamed value.
        /// </summary>
        public enum NTrigDriverOrientation : int
        {
            LANDSCAPE = 0,
            PORTRAIT,
            LANDSCAPE_FLIP,
            PORTRAIT_FLIP,
            UNKNOWN,
        }

        public class NTrigDriverDLL
        {
            /// <summary>
            /// Init, deinit and get-orientation use the default platform calling convention; only
            /// the rotate import is declared Cdecl.
            /// </summary>
            [DllImport("NTrigSensorRotation.dll")]
            private static extern bool fnNTrigSensorRotationInit();
            [DllImport("NTrigSensorRotation.dll")]
            private static extern bool fnNTrigSensorRotationDeinit();
            [DllImport("NTrigSensorRotation.dll", CallingConvention = CallingConvention.Cdecl)]
            private static extern bool fnNTrigSensorRotationRotate(NTrigDriverOrientation rotate);
            [DllImport("NTrigSensorRotation.dll")]
            private static extern int fnNTrigSensorGetOrientation();

            /// <summary>
            /// Calls init, rotate and deinit in that order and returns true only if all three
            /// return true. Because &amp;= on bool does not short-circuit, rotate and deinit still
            /// run after init fails.
            /// </summary>
            public static bool SetRotate(NTrigDriverOrientation rotate)
            {
                bool bRet = fnNTrigSensorRotationInit();
                bRet &= fnNTrigSensorRotationRotate(rotate);
                bRet &= fnNTrigSensorRotationDeinit();
                return bRet;
            }

            /// <summary>
            /// Reads the orientation between init and deinit. If the read throws, two message boxes
            /// show the raw result (still 0) and the exception text, nTrigRotate keeps its incoming
            /// value, and deinit still runs. The return value reflects only init and deinit, not
            /// whether the read succeeded.
            /// </summary>
            public static bool GetRotate(ref NTrigDriverOrientation nTrigRotate)
            {
                bool bRet = fnNTrigSensorRotationInit();
                int result = 0;
                try
                {
                    result = fnNTrigSensorGetOrientation();
                    nTrigRotate = (NTrigDriverOrientation)result;
                }
                catch (Exception e)
                {
                    MessageBox.Show("result : " + result.ToString());
                    MessageBox.Show(e.Message);
                }
                bRet &= fnNTrigSensorRotationDeinit();
                return bRet;
            }
        }

        public class User_32
        {
            // Display Driver Initiate
            private static DISPLAYCONFIG_PATH_INFO displayConfig_PATH_INFO;
            private static DISPLAYCONFIG_MODE_INFO displayConfig_MODE_INFO;

            // Display Driver Function
            [DllImport("user32.dll")]
            public static extern int ChangeDisplaySettings(ref DEVMODE devMode, int flags);
            /// <summary>
            /// ChangeDisplaySettingsEx targets one named device; a null name applies the change to
            /// the default display.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern int ChangeDisplaySettingsEx(string lpszDeviceName, [In] ref DEVMODE lpDevMode, IntPtr hwnd, int dwFlags, IntPtr lParam);
            /// <summary>
            /// iDevNum is a zero-based index, and EnumDisplayDevices returns false once it passes
            /// the last device, which is what ends an enumeration loop.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern bool EnumDisplayDevices(string lpDevice, int iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, int dwFlags);
            [DllImport("user32.dll")]
            public static extern int EnumDisplaySettings(string deviceName, int modeNum, ref WinApi.DEVMODE devMode);
            [DllImport("user32.dll")]
            public static extern bool GetAutoRotationState(ref tagAR_STATE input);
            /// <summary>
            /// GetDisplayConfigBufferSizes and QueryDisplayConfig return 0 on success, which is the
            /// value Get_Display_State tests for.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Ansi)]
            private static extern int GetDisplayConfigBufferSizes([In] uint flags, out uint numPathArrayElements, out uint numModeArrayElements);
            [DllImport("user32.dll", CharSet = CharSet.Ansi)]
            private static extern int QueryDisplayConfig([In] uint flags,
                                                            ref uint numPathArrayElements,
                                                            IntPtr pathArray,
                                                            ref uint numModeArrayElements,
                                                            IntPtr modeArray,
                                                            ref int currentTopologyId);
            /// <summary>
            /// Get_Display_State reports every failure as the FORCE_UINT32 sentinel, which this
            /// maps to NONE. The four real topologies map one to one, and any other value falls
            /// back to PC_SCREEN_ONLY.
            /// </summary>
            public static EDisplayState GetStates()
            {
                DISPLAYCONFIG_TOPOLOGY_ID iTopologyId = Get_Display_State();

                switch (iTopologyId)
                {
                    case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_CLONE:
                        {
                            return EDisplayState.DUPLICATE;
                        }
                    case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_EXTEND:
                        {
                            return EDisplayState.EXTEND;
                        }
                    case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_EXTERNAL:
                        {
                            return EDisplayState.SECOND_SCREEN_ONLY;
                        }
                    case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_INTERNAL:
                        {
                            return EDisplayState.PC_SCREEN_ONLY;
                        }
                    case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32:
                        {
                            return EDisplayState.NONE;
                        }
                    default:
                        {
                            return EDisplayState.PC_SCREEN_ONLY;
                        }
                }
            }

            public static DISPLAYCONFIG_TOPOLOGY_ID Get_Display_State()
            {
                // FORCE_UINT32 serves as the result for every failure path and for any topology id
                // outside the four handled cases.
                DISPLAYCONFIG_TOPOLOGY_ID CurrentTopologyId = DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32;
                uint pathElements = 0;
                uint modeElements = 0;
                int ret = -1;

                // Get Buffer Size
                ret = GetDisplayConfigBufferSizes(1u /* QDC_ALL_PATHS */, out pathElements, out modeElements);
                if (ret != 0)
                {
                    return CurrentTopologyId;
                }

                // Allocate the path and mode arrays
                uint PathInfoSize = (uint)Marshal.SizeOf(displayConfig_PATH_INFO);
                uint ModeInfoSize = (uint)Marshal.SizeOf(displayConfig_MODE_INFO);
                // Each buffer holds its element count times the element size. For example, 3 paths
                // give 3 × PathInfoSize bytes.
                IntPtr pathInfoArray = Marshal.AllocHGlobal((int)(pathElements * PathInfoSize));
                IntPtr modeInfoArray = Marshal.AllocHGlobal((int)(modeElements * ModeInfoSize));
                int cTopId = 0;

                // Only cTopId is read after this call, so both buffers are freed right after it,
                // even before ret is checked.
                ret = QueryDisplayConfig(4u,  //Use QDC_DATABASE_CURRENT not QDC_ALL_PATH
                                         ref pathElements,
                                         pathInfoArray,
                                         ref modeElements,
                                         modeInfoArray,
                                         ref cTopId);
                Marshal.FreeHGlobal(pathInfoArray);
                Marshal.FreeHGlobal(modeInfoArray);

                // A nonzero status returns the sentinel without looking at cTopId.
                if (ret != 0) return CurrentTopologyId;

                // Each handled case copies the id through unchanged; an id that matches none of
                // them leaves the sentinel in place.
                switch ((DISPLAYCONFIG_TOPOLOGY_ID)cTopId)
                {
                    case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_INTERNAL:
                        {
                            CurrentTopologyId = (DISPLAYCONFIG_TOPOLOGY_ID)cTopId;
                            break;
                        }
                    case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_CLONE:
                        {
                            CurrentTopologyId = (DISPLAYCONFIG_TOPOLOGY_ID)cTopId;
                            break;
                        }
                    case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_EXTEND:
                        {
                            CurrentTopologyId = (DISPLAYCONFIG_TOPOLOGY_ID)cTopId;
                            break;
                        }
                    case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_EXTERNAL:
                        {
                            CurrentTopologyId = (DISPLAYCONFIG_TOPOLOGY_ID)cTopId;
                            break;
                        }
                }

                return CurrentTopologyId;
            }

        }

        /// <summary>
        /// Display Device Flags
        /// </summary>
        public enum DEVMODE_Flags : int
        {
            /// <summary>
            /// These are bits for DEVMODE.dmFields, marking which fields carry meaningful values.
            /// They combine by bitwise OR; for example, DM_PELSWIDTH | DM_PELSHEIGHT is 0x00180000.
            /// </summary>
            DM_BITSPERPEL = 0x00040000,
            DM_DISPLAYFLAGS = 0x00200000,
            DM_DISPLAYFREQUENCY = 0x00400000,
            DM_PELSHEIGHT = 0x00100000,
            DM_PELSWIDTH = 0x00080000,
            DM_POSITION = 0x00000020,
        };

        /// <summary>
        /// Special mode numbers for the modeNum argument of EnumDisplaySettings: -1 reads the mode
        /// in use now and -2 reads the one stored in the registry. Non-negative numbers enumerate
        /// the supported modes instead.
        /// </summary>
        public enum DEVMODE_SETTINGS : int
        {
            ENUM_CURRENT_SETTINGS = -1,
            ENUM_REGISTRY_SETTINGS = -2,
        };

        /// <summary>
        /// Bits of DISPLAY_DEVICE.StateFlags. A device can carry several at once, so test each one
        /// with a bitwise AND.
        /// </summary>
        public enum Display_Device_Stateflags : int
        {
            DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x00000001,
            DISPLAY_DEVICE_MIRRORING_DRIVER = 0x00000008,
            DISPLAY_DEVICE_MODESPRUNED = 0x08000000,
            DISPLAY_DEVICE_MULTI_DRIVER = 0x00000002,
            DISPLAY_DEVICE_PRIMARY_DEVICE = 0x00000004,
            DISPLAY_DEVICE_VGA_COMPATIBLE = 0x00000010,
        };

        /// <summary>
        /// Two signed 32-bit coordinates, used as dmPosition inside DEVMODE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINTL
        {
            [MarshalAs(UnmanagedType.I4)]
            public int x;
            [MarshalAs(UnmanagedType.I4)]
            public int y;
        }

        /// <summary>
        /// Display Device Struct
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DEVMODE
        {
            /// <summary>
            /// Field order and sizes must match the native ANSI DEVMODE exactly, using the display
            /// form of its union. The device name is marshaled as a 32-character inline buffer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
            public string dmDeviceName;
            [MarshalAs(UnmanagedType.U2)]
            public ushort dmSpecVersion;
            [MarshalAs(UnmanagedType.U2)]
            public ushort dmDriverVersion;
            /// <summary>
            /// dmSize must hold the marshaled size of this struct before it is passed to the
            /// display functions; NewDevMode sets it.
            /// </summary>
            [MarshalAs(UnmanagedType.U2)]
            public ushort dmSize;
            [MarshalAs(UnmanagedType.U2)]
            public ushort dmDriverExtra;
            [MarshalAs(UnmanagedType.U4)]
            public DEVMODE_Flags dmFields;
            /// <summary>
            /// dmPosition, dmDisplayOrientation and dmDisplayFixedOutput share the union area;
            /// dmDisplayOrientation takes the DMDO_ values above.
            /// </summary>
            public POINTL dmPosition;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmDisplayOrientation;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmDisplayFixedOutput;
            [MarshalAs(UnmanagedType.I2)]
            public Int16 dmColor;
            [MarshalAs(UnmanagedType.I2)]
            public Int16 dmDuplex;
            [MarshalAs(UnmanagedType.I2)]
            public Int16 dmYResolution;
            [MarshalAs(UnmanagedType.I2)]
            public Int16 dmTTOption;
            [MarshalAs(UnmanagedType.I2)]
            public Int16 dmCollate;
            /// <summary>
            /// dmFormName uses the same 32-character inline size as CCHFORMNAME, although it is
            /// written as a literal here.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            [MarshalAs(UnmanagedType.U2)]
            public ushort dmLogPixels;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmBitsPerPel;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmPelsWidth;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmPelsHeight;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmDisplayFlags;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmDisplayFrequency;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmICMMethod;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmICMIntent;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmMediaType;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmDitherType;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmReserved1;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmReserved2;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmPanningWidth;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmPanningHeight;
        };

        /// <summary>
        /// cb must be set to the marshaled size of this struct before EnumDisplayDevices fills it.
        /// The name fields are inline ANSI buffers of 32 or 128 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DISPLAY_DEVICE
        {
            [MarshalAs(UnmanagedType.U4)]
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            [MarshalAs(UnmanagedType.U4)]
            public Display_Device_Stateflags StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        };

        /// <summary>
        /// Native result codes of the display-change functions. The enum stays private, and
        /// DisplaySetting_Results exposes the same numbers.
        /// </summary>
        private enum DISP_CHANGE : int
        {
            Successful = 0,
            Restart = 1,
            Failed = -1,
            BadMode = -2,
            NotUpdated = -3,
            BadFlags = -4,
            BadParam = -5,
            BadDualView = -6,
        }

        /// <summary>
        /// Flags for the dwFlags argument of ChangeDisplaySettings and ChangeDisplaySettingsEx.
        /// They combine by OR; for example, CDS_UPDATEREGISTRY | CDS_GLOBAL is 9.
        /// </summary>
        public enum DeviceFlags : int
        {
            CDS_FULLSCREEN = 4,
            CDS_GLOBAL = 8,
            CDS_NORESET = 0x10000000,
            CDS_RESET = 0x40000000,
            CDS_SET_PRIMARY = 0x00000010,
            CDS_TEST = 0x00000002,
            CDS_UPDATEREGISTRY = 0x00000001,
            CDS_VIDEOPARAMETERS = 0x00000020,
        };

        /// <summary>
        /// Callers can compare the int returned by ChangeDisplaySettings or ChangeDisplaySettingsEx
        /// against these names. For example, 0 is DISP_CHANGE_SUCCESSFUL and 1 is
        /// DISP_CHANGE_RESTART.
        /// </summary>
        public enum DisplaySetting_Results : int
        {
            DISP_CHANGE_BADFLAGS = DISP_CHANGE.BadFlags,
            DISP_CHANGE_BADMODE = DISP_CHANGE.BadMode,
            DISP_CHANGE_BADPARAM = DISP_CHANGE.BadParam,
            DISP_CHANGE_FAILED = DISP_CHANGE.Failed,
            DISP_CHANGE_NOTUPDATED = DISP_CHANGE.NotUpdated,
            DISP_CHANGE_RESTART = DISP_CHANGE.Restart,
            DISP_CHANGE_SUCCESSFUL = DISP_CHANGE.Successful,
        };

        /// <summary>
        /// Fills both string fields with 31 null characters, then sets dmSize from Marshal.SizeOf.
        /// That size counts the fixed 32-character inline buffers, so it does not depend on what
        /// the strings contain.
        /// </summary>
        public static DEVMODE NewDevMode()
        {
            DEVMODE dm = new DEVMODE();
            dm.dmDeviceName = new String(new char[31]);
            dm.dmFormName = new String(new char[31]);
            dm.dmSize = (ushort)Marshal.SizeOf(dm);
            return dm;
        }
    }
}
