/*
 * Reads and switches the Windows multi-monitor topology (internal, clone, extend, external)
 * through user32 display configuration calls. Each query first asks GetDisplayConfigBufferSizes
 * for path and mode counts, allocates unmanaged buffers of count times struct size, runs
 * QueryDisplayConfig, then frees the buffers itself. Get_Display_State maps the reported topology
 * ID onto the enum. SetDisplayState turns a DisplayState into SDC flags and lets SetDisplayConfig
 * choose the paths. The private QueryDisplayConfig overload copies the returned structs into
 * managed lists, while EnumDisplayDevices and DISPLAY_DEVICE back the primary-device check.
 */
namespace DisplaySwitch
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    //複数のディスプレイの表示状態を設定する
    public class DisplayConfigHelper
    {
        /// <summary>
        /// In every query below, buffer sizes are fetched with QDC_ALL_PATHS and the query itself
        /// uses QDC_DATABASE_CURRENT, which also yields the current topology ID.
        /// </summary>
        const uint QDC_ALL_PATHS = 0x00000001;
        const uint QDC_ONLY_ACTIVE_PATHS = 0x00000002;
        const uint QDC_DATABASE_CURRENT = 0x00000004;
        const uint DISPLAYCONFIG_MODE_INFO_TYPE_TARGET = 2;
        const uint DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE = 1;

        // 指定した表示トポロジを使用する
        const uint SDC_TOPOLOGY_INTERNAL = 0x00000001;
        const uint SDC_TOPOLOGY_CLONE = 0x00000002;
        const uint SDC_TOPOLOGY_EXTEND = 0x00000004;
        const uint SDC_TOPOLOGY_EXTERNAL = 0x00000008;
        const uint SDC_TOPOLOGY_SUPPLIED = 0x00000010;

        // 現在のデータベース情報に基づき最も親和性があるディスプレイ設定を適用する
        const uint SDC_USE_DATABASE_CURRENT = SDC_TOPOLOGY_INTERNAL | SDC_TOPOLOGY_CLONE | SDC_TOPOLOGY_EXTEND | SDC_TOPOLOGY_EXTERNAL;
        // 指定したディスプレイ設定を適用する
        const uint SDC_USE_SUPPLIED_DISPLAY_CONFIG = 0x00000020;
        // 指定したディスプレイ設定を適用し、有効であれば適用する。
        const uint SDC_VALIDATE = 0x00000040;
        // 指定したディスプレイ設定を適用する
        const uint SDC_APPLY = 0x00000080;
        // OS による最適化位置修正を行わない
        const uint SDC_NO_OPTIMIZATION = 0x00000100;
        // 指定したディスプレイ設定をデータベースに登録する
        const uint SDC_SAVE_TO_DATABASE = 0x00000200;
        // VidPn Present パスのターゲットが復数の場合に、ディスプレイ設定の変更が必要になった場合、自動でそれを適用する。
        const uint SDC_ALLOW_CHANGES = 0x00000400;
        // 指定したディスプレイ設定のパス情報が永続性を持つ必要があるか否か
        const uint SDC_PATH_PERSIST_IF_REQUIRED = 0x00000800;
        // ドライバーからモード一覧を取得しなおす
        const uint SDC_FORCE_MODE_ENUMERATION = 0x00001000;
        // 指定したパス配置が不適切な場合、OS に適切に調整させる
        const uint SDC_ALLOW_PATH_ORDER_CHANGES = 0x00002000;

        /// <summary>
        /// Default instances are measured once at type initialization with Marshal.SizeOf to get
        /// the marshaled size of each struct.
        /// </summary>
        static DISPLAYCONFIG_TARGET_MODE tm_;
        static int tmSize = Marshal.SizeOf(tm_);

        static DISPLAYCONFIG_SOURCE_MODE sm_;
        static int smSize = Marshal.SizeOf(sm_);

        /// <summary>
        /// These default values serve only as arguments to Marshal.SizeOf, giving the per-element
        /// stride of the unmanaged path and mode arrays.
        /// </summary>
        static DISPLAYCONFIG_PATH_INFO displayConfig_PATH_INFO;
        static DISPLAYCONFIG_MODE_INFO displayConfig_MODE_INFO;

        //モニタ情報取得
        [DllImport("user32.dll")]
        private static extern Int32 GetDisplayConfigBufferSizes(
            [In]   uint flags,
            out    uint numPathArrayElements,
            out    uint numModeInfoArrayElements
        );

        //モニタ情報取得
        [DllImport("user32.dll")]
        private static extern Int32 QueryDisplayConfig(
           [In]    uint flags,
           ref     uint numPathArrayElements,
                   IntPtr pathInfoArray,
           ref     uint numModeInfoArrayElements,
                   IntPtr modeInfoArray,
           ref     int currentTopologyId
        );

        /// <summary>
        /// Called here with zero counts, null arrays and a topology flag, so Windows picks the
        /// paths itself for that topology.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern Int32 SetDisplayConfig(uint numPathArrayElements, IntPtr pathArray,
            uint numModeArrayElements, IntPtr modeArray, uint flags);

        // device information retrieval

        [DllImport("User32.dll")]
        private static extern bool EnumDisplayDevices(
                            IntPtr lpDevice,
                            int iDevNum,
                            ref DISPLAY_DEVICE lpDisplayDevice,
                            int dwFlags);
        #region Get Display State
        /// <summary>
        /// 現在のディスプレイの表示状態を取得
        /// </summary>
        /// <returns></returns>
        public static DISPLAYCONFIG_TOPOLOGY_ID Get_Display_State()
        {
            // FORCE_UINT32 is the failure sentinel, returned when either call fails or the
            // reported ID is not one of the four known topologies.
            var result = DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32;

            uint pCnt = 0;
            uint mCnt = 0;
            int resultInt = -1;

            // バッファサイズを取得

            resultInt = GetDisplayConfigBufferSizes(QDC_ALL_PATHS, out pCnt, out mCnt);
            // A nonzero value is a Win32 error code; no buffers have been allocated yet, so
            // returning is enough.
            if (resultInt != 0)
            {
                return result;
            }

            var pSize = (uint)Marshal.SizeOf(displayConfig_PATH_INFO);
            var mSize = (uint)Marshal.SizeOf(displayConfig_MODE_INFO);

            // For example, 3 paths need 3 × pSize bytes, because QueryDisplayConfig writes up to
            // pCnt elements into this buffer.
            var pathArray = Marshal.AllocHGlobal((int)(pCnt * pSize));
            var modeArray = Marshal.AllocHGlobal((int)(mCnt * mSize));

            int outValue = 0;
            // モニター情報取得

            resultInt = QueryDisplayConfig(QDC_DATABASE_CURRENT, ref pCnt, pathArray, ref mCnt, modeArray, ref outValue);

            // The buffers are freed before the result check because only the topology ID in
            // outValue is used, not the path or mode contents.
            Marshal.FreeHGlobal(pathArray);
            Marshal.FreeHGlobal(modeArray);
            if (resultInt != 0)
            {
                return result;
            }

            var tmpResult = (DISPLAYCONFIG_TOPOLOGY_ID)outValue;

            // Only the four real topologies pass through; any other value leaves result at the
            // sentinel.
            switch (tmpResult)
            {
                case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_INTERNAL:
                case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_CLONE:
                case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_EXTEND:
                case DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_EXTERNAL:
                    result= (DISPLAYCONFIG_TOPOLOGY_ID)outValue;
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Tests the primary-device bit of adapter devNum's StateFlags, which start at 0 from the
        /// DISPLAY_DEVICE constructor.
        /// </summary>
        public static bool CheckDevisMainDevice(int  devNum)
        {
            var dev = EnumDevices(devNum);
            return (dev.StateFlags & (int)Methods.WinApi.Display_Device_Stateflags.DISPLAY_DEVICE_PRIMARY_DEVICE) != 0;
        }

        /// <summary>
        /// IntPtr.Zero makes EnumDisplayDevices enumerate adapters by index devNum; dd already
        /// carries the cb size the API expects.
        /// </summary>
        static DISPLAY_DEVICE EnumDevices(int devNum)
        {
            DISPLAY_DEVICE dd = new DISPLAY_DEVICE(0);
            EnumDisplayDevices(IntPtr.Zero, devNum, ref dd, 0);
            return dd;
        }


        #endregion

        #region Set Display State

        /// <summary>
        /// The out result holds the latest Win32 code: the buffer-size error if that call fails,
        /// the QueryDisplayConfig code for NONE or unknown states, otherwise SetDisplayConfig's
        /// return value.
        /// </summary>
        public static bool SetDisplayState(DisplayState displayState, out int result)
        {
            uint pCnt = 0;
            uint mCnt = 0;
            result = -1;



            // バッファサイズを取得
            result = GetDisplayConfigBufferSizes(QDC_ALL_PATHS, out pCnt, out mCnt);
            if (result != 0)
            {
                return false;
            }

            var pSize = (uint)Marshal.SizeOf(displayConfig_PATH_INFO);
            var mSize = (uint)Marshal.SizeOf(displayConfig_MODE_INFO);

            var pathArray = Marshal.AllocHGlobal((int)(pCnt * pSize));
            var modeArray = Marshal.AllocHGlobal((int)(mCnt * mSize));

            int retVal = 0;
            // The path and mode data from this query are not read; the buffers are released right
            // away.
            result = QueryDisplayConfig(QDC_DATABASE_CURRENT, ref pCnt, pathArray, ref mCnt, modeArray, ref retVal);
            Marshal.FreeHGlobal(pathArray);
            Marshal.FreeHGlobal(modeArray);

            uint activeScreenMode = 0;

            switch (displayState)
            {
                case DisplayState.NONE:
                    return false;
                case DisplayState.EXTEND:
                    // EXTEND gives 0x80 | 0x04 = 0x84; each accepted state pairs SDC_APPLY with
                    // exactly one topology flag.
                    activeScreenMode = SDC_APPLY | SDC_TOPOLOGY_EXTEND;
                    break;
                case DisplayState.DUPLICATE:
                    activeScreenMode = SDC_APPLY | SDC_TOPOLOGY_CLONE;
                    break;
                case DisplayState.PC_SCREEN_ONLY:
                    activeScreenMode = SDC_APPLY | SDC_TOPOLOGY_INTERNAL;
                    break;
                case DisplayState.SECOND_SCREEN_ONLY:
                    activeScreenMode = SDC_APPLY | SDC_TOPOLOGY_EXTERNAL;
                    break;
                default:
                    return false;
            }


            // With no arrays supplied, the topology flag alone tells Windows which stored
            // configuration to apply.
            result = SetDisplayConfig(0, IntPtr.Zero, 0, IntPtr.Zero, activeScreenMode);

            // True means a topology change was requested; the outcome of the request is reported
            // only through result.
            return true;
        }
        #endregion


        #region QueryDisplayConfig
        /// <summary>
        /// モニターのディスプレイ　パス情報及びモード情報を取得
        /// </summary>
        /// <param name="pathInfoList">QueryDisplayConfigから返されたパス情報</param>
        /// <param name="modeList">QueryDisplayConfigから返されたモード情報</param>
        /// <returns></returns>
        private static bool QueryDisplayConfig(ref List<DISPLAYCONFIG_PATH_INFO> pathInfoList, ref List<DISPLAYCONFIG_MODE_INFO> modeList)
        {
            // Appends to the caller's lists, so they must be non-null, and repeated calls add more
            // entries because nothing is cleared; on any API failure it returns false with nothing
            // added.
            bool result = false;
            uint pCnt = 0;
            uint mCnt = 0;

            // バッファサイズを取得
            int getResult = -1;

            getResult = GetDisplayConfigBufferSizes(QDC_ALL_PATHS, out pCnt, out mCnt);

            if (getResult != 0)
            {
                return result;
            }

            var pSize = Marshal.SizeOf(displayConfig_PATH_INFO);
            var mSize = Marshal.SizeOf(displayConfig_MODE_INFO);

            IntPtr pathArray = Marshal.AllocHGlobal((int)(pCnt * pSize));
            IntPtr modeArray = Marshal.AllocHGlobal((int)(mCnt * mSize));

            int retVal = 0;
            getResult = QueryDisplayConfig(QDC_DATABASE_CURRENT, ref pCnt, pathArray, ref mCnt, modeArray, ref retVal);
            // Both buffers are freed on this failure path as well, so nothing leaks.
            if (getResult != 0)
            {
                Marshal.FreeHGlobal(pathArray);
                Marshal.FreeHGlobal(modeArray);
                return result;
            }

            // pCnt and mCnt now hold the counts the query actually wrote, which may be fewer than
            // were allocated for.
            for (int i = 0; i < pCnt; i++)
            {
                // Element i starts at byte offset i × pSize, so element 2 begins at 2 × pSize;
                // PtrToStructure copies it into a managed struct, which lets the buffers be freed
                // afterwards.
                DISPLAYCONFIG_PATH_INFO path = (DISPLAYCONFIG_PATH_INFO)Marshal.PtrToStructure(pathArray + i * pSize, typeof(DISPLAYCONFIG_PATH_INFO));
                pathInfoList.Add(path);
            }

            for (int i = 0; i < mCnt; i++)
            {
                DISPLAYCONFIG_MODE_INFO mode = (DISPLAYCONFIG_MODE_INFO)Marshal.PtrToStructure(modeArray + i * mSize, typeof(DISPLAYCONFIG_MODE_INFO));
                modeList.Add(mode);
            }

            // The buffers are freed only after every element has been copied out.
            Marshal.FreeHGlobal(pathArray);
            Marshal.FreeHGlobal(modeArray);

            return true;
        }
        #endregion
    }

    /// <summary>
    /// Managed mirror of the Win32 DISPLAY_DEVICE struct; the SizeConst values fix each string's
    /// inline length and therefore the layout, and cb must equal the marshaled size before the
    /// struct is passed to EnumDisplayDevices.
    /// </summary>
    public struct DISPLAY_DEVICE
    {
        public int cb;
        
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceString;

        /// <summary>
        /// StateFlags is a bit mask; CheckDevisMainDevice tests the primary-device bit in it.
        /// </summary>
        public int StateFlags;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceKey;

        // Constructor with defaults
        public DISPLAY_DEVICE(int flags)
        {
            cb = 0;
            StateFlags = flags;
            // Each string is prefilled with spaces ((char)32) up to its fixed marshaled length.
            DeviceName = new string((char)32, 32);
            DeviceString = new string((char)32, 128);
            DeviceID = new string((char)32, 128);
            DeviceKey = new string((char)32, 128);

            // cb is set last because C# allows `this` only after every field is assigned;
            // Marshal.SizeOf(this) then measures the full marshaled layout.
            cb = Marshal.SizeOf(this);
        }
    }
}
