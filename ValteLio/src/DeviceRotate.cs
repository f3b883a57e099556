/*
 * Calls user32 through P/Invoke to enumerate display adapters, read their current mode and apply a
 * new orientation. SetRotate chains the calls in order. EnumDisplayDevices turns an index into a
 * device name, and EnumDisplaySettings fills a DEVMODE built by NewDevMode.
 * ChangeDisplaySettingsEx then applies the edited mode and saves it to the registry. The nested
 * structs mirror the native layouts field for field, and the enums supply the flag and
 * mode-selector constants.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteLio
{
    public static class DeviceRotate
    {
        /// <summary>
        /// No CharSet is given, so the ANSI entry points and one-byte characters are used. The 32-
        /// and 128-character ByValTStr fields then match the native byte sizes.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EnumDisplayDevices(string lpDevice,
                    int iDevNum,
                    ref DISPLAY_DEVICE lpDisplayDevice,
                    int dwFlags);

        [DllImport("user32.dll")]
        public static extern int EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

        [DllImport("user32.dll")]
        public static extern int ChangeDisplaySettings(ref DEVMODE devMode, int flags);

        [DllImport("user32.dll")]
        public static extern int ChangeDisplaySettingsEx(string lpszDeviceName, [In] ref DEVMODE lpDevMode, IntPtr hwnd, int dwFlags, IntPtr lParam);

        /// <summary>
        /// rotate is the Windows orientation value: 0 is default, 1 is 90°, 2 is 180° and 3 is
        /// 270°. The device name found for deviceIndex is returned, and the result of the mode
        /// change is not reported to the caller.
        /// </summary>
        public static string SetRotate(uint rotate, int deviceIndex)
        {
            DEVMODE dm = NewDevMode();

            DISPLAY_DEVICE dd = default(DISPLAY_DEVICE);
            // The API reads cb to learn the struct size and fails to fill the struct if cb is not
            // set before the call.
            dd.cb = Marshal.SizeOf(dd);
            EnumDisplayDevices(null, deviceIndex, ref dd, 0);
            string deviceName = dd.DeviceName;

            if (EnumDisplaySettings(deviceName, (int)DEVMODE_SETTINGS.ENUM_CURRENT_SETTINGS, ref dm) != 0)
            {
                // Width and height are swapped only when moving between landscape (0, 2) and
                // portrait (1, 3). Example: 1920×1080 at 0 rotated to 1 becomes 1080×1920.
                // Rotating to 2 keeps 1920×1080.
                if (((rotate == 0 || rotate == 2) && (dm.dmDisplayOrientation == 1 || dm.dmDisplayOrientation == 3))
                    || ((rotate == 1 || rotate == 3) && (dm.dmDisplayOrientation == 0 || dm.dmDisplayOrientation == 2)))
                {
                    var temp = dm.dmPelsHeight;
                    dm.dmPelsHeight = dm.dmPelsWidth;
                    dm.dmPelsWidth = temp;
                }
                dm.dmDisplayOrientation = rotate;
                // CDS_UPDATEREGISTRY applies the mode now and also stores it as the device's
                // setting.
                ChangeDisplaySettingsEx(deviceName, ref dm, IntPtr.Zero, (int)DeviceFlags.CDS_UPDATEREGISTRY, IntPtr.Zero);
            }

            return deviceName;
        }

        /// <summary>
        /// dmSize tells the API which DEVMODE layout is passed. It must equal the marshaled size,
        /// so it is set after the string fields are assigned. The 31-character names leave room in
        /// the 32-slot fields for the terminator.
        /// </summary>
        public static DEVMODE NewDevMode()
        {
            DEVMODE dm = new DEVMODE();
            dm.dmDeviceName = new String(new char[31]);
            dm.dmFormName = new String(new char[31]);
            dm.dmSize = (ushort)Marshal.SizeOf(dm);
            return dm;
        }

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
        }

        /// <summary>
        /// Field order and widths must match the native DEVMODE. dmPosition, dmDisplayOrientation
        /// and dmDisplayFixedOutput are the display-device view of the native union that printers
        /// use for paper fields.
        /// </summary>
        public struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            [MarshalAs(UnmanagedType.U2)]
            public UInt16 dmSpecVersion;
            [MarshalAs(UnmanagedType.U2)]
            public UInt16 dmDriverVersion;
            [MarshalAs(UnmanagedType.U2)]
            public UInt16 dmSize;
            [MarshalAs(UnmanagedType.U2)]
            public UInt16 dmDriverExtra;
            [MarshalAs(UnmanagedType.U4)]
            public DEVMODE_Flags dmFields;
            public POINTL dmPosition;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmDisplayOrientation;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dmDisplayFixedOutput;
            [MarshalAs(UnmanagedType.I2)]
            public short dmColor;
            [MarshalAs(UnmanagedType.I2)]
            public short dmDuplex;
            [MarshalAs(UnmanagedType.I2)]
            public short dmYResolution;
            [MarshalAs(UnmanagedType.I2)]
            public short dmTTOption;
            [MarshalAs(UnmanagedType.I2)]
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            [MarshalAs(UnmanagedType.U2)]
            public UInt16 dmLogPixels;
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

        public struct POINTL
        {
            [MarshalAs(UnmanagedType.I4)]
            public int x;
            [MarshalAs(UnmanagedType.I4)]
            public int y;
        }

        /// <summary>
        /// Passed as modeNum to EnumDisplaySettings: −1 reads the mode in use and −2 the mode
        /// stored in the registry.
        /// </summary>
        public enum DEVMODE_SETTINGS
        {
            ENUM_CURRENT_SETTINGS = -1,
            ENUM_REGISTRY_SETTINGS = -2,
        }

        public enum Display_Device_Stateflags
        {
            DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x00000001,
            DISPLAY_DEVICE_MULTI_DRIVER = 0x00000002,
            DISPLAY_DEVICE_PRIMARY_DEVICE = 0x00000004,
            DISPLAY_DEVICE_MIRRORING_DRIVER = 0x00000008,
            DISPLAY_DEVICE_VGA_COMPATIBLE = 0x00000010,
            DISPLAY_DEVICE_MODESPRUNED = 0x08000000
        }

        /// <summary>
        /// CDS_* values for the flags argument of ChangeDisplaySettings and
        /// ChangeDisplaySettingsEx. Bits can be combined, e.g. CDS_UPDATEREGISTRY | CDS_NORESET
        /// stores a mode without applying it yet.
        /// </summary>
        public enum DeviceFlags
        {
            CDS_VIDEOPARAMETERS = 0x00000020,
            CDS_RESET = 0x40000000,
            CDS_NORESET = 0x10000000,
            CDS_TEST = 0x00000002,
            CDS_FULLSCREEN = 0x00000004,
            CDS_GLOBAL = 0x00000008,
            CDS_SET_PRIMARY = 0x00000010,
            CDS_UPDATEREGISTRY = 0x00000001
        }

        /// <summary>
        /// Bits for DEVMODE.dmFields, which marks the members the API should read when a mode is
        /// changed.
        /// </summary>
        public enum DEVMODE_Flags : int
        {
            DM_POSITION = 0x00000020,
            DM_BITSPERPEL = 0x00040000,
            DM_PELSWIDTH = 0x00080000,
            DM_PELSHEIGHT = 0x00100000,
            DM_DISPLAYFLAGS = 0x00200000,
            DM_DISPLAYFREQUENCY = 0x00400000,
        }
    }
}
