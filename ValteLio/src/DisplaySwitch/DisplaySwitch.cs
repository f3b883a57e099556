using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using Methods;

namespace DisplaySwitch
{
    #region Enums

    /// <summary>
    /// Pixel Format for a mode
    /// </summary>
    /// Native: DisplayConfigPixelformat
    /// Valid values: 8BPP = D3DDDIFMT_P8, 16BPP = D3DDDIFMT_R5G6B5, 24BPP = D3DDDIFMT_R8G8B8, 32BPP = D3DDDIFMT_X8R8G8B8
    internal enum DISPLAYCONFIG_PIXELFORMAT
    {
        /// <summary>
        /// Values start at 1, so a zeroed field holds no named format; the order matches the native
        /// numbering and must not be shifted.
        /// </summary>
        DISPLAYCONFIG_PIXELFORMAT_8BPP = 1,
        DISPLAYCONFIG_PIXELFORMAT_16BPP = 2,
        DISPLAYCONFIG_PIXELFORMAT_24BPP = 3,
        DISPLAYCONFIG_PIXELFORMAT_32BPP = 4,
        DISPLAYCONFIG_PIXELFORMAT_NONGDI = 5,
        /// <summary>
        /// Not a real format: it pins the native enum to 32 bits, and code must never treat it as a
        /// bits-per-pixel value.
        /// </summary>
        DISPLAYCONFIG_PIXELFORMAT_FORCE_UINT32 = 0x0FFFFFFF
    }

    /// <summary>
    /// Rational
    /// </summary>
    /// Native: DisplayConfigRational
    internal struct DISPLAYCONFIG_RATIONAL
    {
        /// <summary>
        /// Numerator
        /// </summary>
        /// Native: Numerator
        private uint Numerator;

        /// <summary>
        /// Denominator
        /// </summary>
        /// Native: Denominator
        private uint Denominator;
    }

    /// <summary>
    /// Rotation settings
    /// </summary>
    /// Native: DisplayConfigRotation
    internal enum DISPLAYCONFIG_ROTATION
    {
        /// <summary>
        /// Identity is 1, not 0, so an unset rotation field reads as no named value rather than as
        /// unrotated.
        /// </summary>
        DISPLAYCONFIG_ROTATION_IDENTITY = 1,
        DISPLAYCONFIG_ROTATION_ROTATE90 = 2,
        DISPLAYCONFIG_ROTATION_ROTATE180 = 3,
        DISPLAYCONFIG_ROTATION_ROTATE270 = 4,
        /// <summary>
        /// Size marker only; it keeps the managed field the same 4 bytes as the native field inside
        /// the target info struct.
        /// </summary>
        DISPLAYCONFIG_ROTATION_FORCE_UINT32 = 0x0FFFFFFF
    }

    /// <summary>
    /// Scanline Ordering
    /// </summary>
    /// Native: DisplayConfigScanlineOrdering
    internal enum DISPLAYCONFIG_SCANLINE_ORDERING
    {
        /// <summary>
        /// Zero is a real member here, unlike rotation and pixel format, so a zeroed struct reads
        /// as unspecified ordering.
        /// </summary>
        DISPLAYCONFIG_SCANLINE_ORDERING_UNSPECIFIED = 0,
        DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE = 1,
        DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED = 2,
        /// <summary>
        /// Alias of interlaced (both 2); a switch with case labels for both names will not compile,
        /// because they are one value.
        /// </summary>
        DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_UPPERFIELDFIRST = DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED,
        /// <summary>
        /// Lower-field-first takes 3 because upper-field-first reuses 2; inserting a member before
        /// it would break the native numbering.
        /// </summary>
        DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_LOWERFIELDFIRST = 3,
        /// <summary>
        /// Size marker only; never compare a decoded scanline value against it as if it were an
        /// ordering.
        /// </summary>
        DISPLAYCONFIG_SCANLINE_ORDERING_FORCE_UINT32 = 0x0FFFFFFF
    }

    /// <summary>
    /// Mode information type
    /// </summary>
    /// Native: DisplayConfigModeInfoType
    internal enum DISPLAYCONFIG_MODE_INFO_TYPE : int
    {
        /// <summary>
        /// Mode information for source
        /// </summary>
        DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE = 1,

        /// <summary>
        /// Mode information for target
        /// </summary>
        DISPLAYCONFIG_MODE_INFO_TYPE_TARGET = 2,

        /// <summary>
        /// Forces the enum size to 32 bits
        /// </summary>
        DISPLAYCONFIG_MODE_INFO_TYPE_FORCE_UINT32 = 0x0FFFFFFF
    }

    /// <summary>
    /// Information about the topology's ID
    /// </summary>
    /// Native: DisplayTopologyId
    public enum DISPLAYCONFIG_TOPOLOGY_ID : uint
    {
        /// <summary>
        /// Internal
        /// </summary>
        DISPLAYCONFIG_TOPOLOGY_INTERNAL = 0x00000001,

        /// <summary>
        /// Clone each screen's position is the same
        /// </summary>
        DISPLAYCONFIG_TOPOLOGY_CLONE = 0x00000002,

        /// <summary>
        /// Extend all screens
        /// </summary>
        DISPLAYCONFIG_TOPOLOGY_EXTEND = 0x00000004,

        /// <summary>
        /// Second screen only
        /// </summary>
        DISPLAYCONFIG_TOPOLOGY_EXTERNAL = 0x00000008,

        /// <summary>
        /// Forces the enum size to 32 bits
        /// </summary>
        DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32 = 0xFFFFFFFF,
    }

    #endregion



    /// <summary>
    /// The members mirror EDisplayState one for one; keep the numbers equal so the two enums can be
    /// cast to each other without a lookup table.
    /// </summary>
    public enum DisplayState
    {
        /// <summary>
        /// Unknown state.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Show picture only on the computer display.
        /// </summary>
        PC_SCREEN_ONLY = 1,
        /// <summary>
        /// Show same picture on both displays.
        /// </summary>
        DUPLICATE = 2,
        /// <summary>
        /// Show a widescreen spanning across both displays.
        /// </summary>
        EXTEND = 3,
        /// <summary>
        /// Show picture only on the secondary display.
        /// </summary>
        SECOND_SCREEN_ONLY = 4,
    }

    #region Structs

    /// <summary>
    /// Keys that are passed around internally by the user32 library
    /// </summary>
    /// Native: LUID
    internal struct LUID
    {
        /// <summary>
        /// Low part of the key.
        /// </summary>
        /// Native: LowPart
        private uint LowPart;

        /// <summary>
        /// High part of the key.
        /// </summary>
        /// Native: HighPart
        private uint HighPart;
    }

    /// <summary>
    /// POINTL structure
    /// </summary>
    /// Native: POINTL
    internal struct POINTL
    {
        /// <summary>
        /// X-Coordinate
        /// </summary>
        /// Native: x
        private uint x;

        /// <summary>
        /// Y-Coordinate
        /// </summary>
        /// Native: y
        private uint y;
    }

    /// <summary>
    /// A 2-D region
    /// </summary>
    /// Native: DisplayConfig2DRegion
    internal struct DISPLAYCONFIG_2DREGION
    {
        /// <summary>
        /// X-Axis
        /// </summary>
        uint cx;

        /// <summary>
        /// Y-Axis
        /// </summary>
        uint cy;
    }

    /// <summary>
    /// Path information used to describe the relationship between a source and target
    /// </summary>
    /// Native: DisplayConfigPathInfo
    internal struct DISPLAYCONFIG_PATH_SOURCE_INFO
    {
        /// <summary>
        /// The adapter information for the source
        /// </summary>
        /// Native: adapterId
        private LUID adapterId;

        /// <summary>
        /// The ID of the source
        /// </summary>
        /// Native: id
        private uint id;

        /// <summary>
        /// Index of the mode in the mode information array
        /// </summary>
        /// Native: modeInfoIdx
        private uint modeInfoIdx;

        /// <summary>
        /// Flags corresponding to the source
        /// </summary>
        /// Native: statusFlags
        /// Valid values: MONITOR_IN_USE
        private uint statusFlags;
    }

    /// <summary>
    /// Information about the target of a path
    /// </summary>
    /// Native: DisplayConfigPathTargetInfo
    internal struct DISPLAYCONFIG_PATH_TARGET_INFO
    {
        /// <summary>
        /// The adapter information for the target
        /// </summary>
        /// Native: adapterId
        private LUID adapterId;

        /// <summary>
        /// The ID of the target
        /// </summary>
        /// Native: id
        private uint id;

        /// <summary>
        /// The index of the mode
        /// </summary>
        /// Native: modeInfoIdx
        private uint modeInfoIdx;

        /// <summary>
        /// The <see cref="DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY"/> of the output
        /// </summary>
        /// Native: DisplayConfigVideoOutputTechnology
        private DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY outputTechnology;

        /// <summary>
        /// ID of the rotation of the target
        /// </summary>
        /// Native: DisplayConfigRotation
        private DISPLAYCONFIG_ROTATION rotation;

        /// <summary>
        /// ID of the scaling performed on the display for the target output
        /// </summary>
        /// Native: DisplayConfigScaling
        private DISPLAYCONFIG_SCALING scaling;

        /// <summary>
        /// Refresh rate
        /// </summary>
        /// Native: refreshRate
        private DISPLAYCONFIG_RATIONAL refreshRate;

        /// <summary>
        /// Scanline ordering
        /// </summary>
        /// Native: scanLineOrdering
        private DISPLAYCONFIG_SCANLINE_ORDERING scanLineOrdering;

        /// <summary>
        /// Is the target available
        /// </summary>
        /// Native: targetAvailable
        private bool targetAvailable;

        /// <summary>
        /// Flags for the status of the source
        /// </summary>
        /// Native: statusFlags
        private uint statusFlags;
    }

    /// <summary>
    /// Video signal information
    /// </summary>
    /// Native: DisplayConfigVideoSignalInfo
    internal struct DISPLAYCONFIG_VIDEO_SIGNAL_INFO
    {
        /// <summary>
        /// Pixel rate
        /// </summary>
        /// Native: pixelRate
        ulong pixelRate;

        /// <summary>
        /// Horizontal Frequency
        /// </summary>
        /// Native: hSyncFreq
        DISPLAYCONFIG_RATIONAL hSyncFreq;

        /// <summary>
        /// Vertical Frequency
        /// </summary>
        /// Native: vSyncFreq
        DISPLAYCONFIG_RATIONAL vSyncFreq;

        /// <summary>
        /// Active size
        /// </summary>
        /// Native: activeSize
        DISPLAYCONFIG_2DREGION activeSize;

        /// <summary>
        /// Total size
        /// </summary>
        /// Native: totalSize
        DISPLAYCONFIG_2DREGION totalSize;

        /// <summary>
        /// Video Standard and vsync method being used
        /// </summary>
        /// Native: UINT32 videoStandard
        uint videoStandard;

        /// <summary>
        /// Scanline Ordering
        /// </summary>
        /// Native: scanLineOrdering
        DISPLAYCONFIG_SCANLINE_ORDERING scanLineOrdering;
    }

    /// <summary>
    /// Mode information for Target
    /// </summary>
    /// Note: The union only contains one struct called TargetMode
    /// Native: DisplayConfigTargetMode
    internal struct DISPLAYCONFIG_TARGET_MODE
    {
        /// <summary>
        /// Target video signal information
        /// </summary>
        /// Native: targetVideoSignalInfo
        DISPLAYCONFIG_VIDEO_SIGNAL_INFO targetVideoSignalInfo;
    }


    /// <summary>
    /// Information for the source mode
    /// </summary>
    /// Native: DisplayConfigSourceMode
    internal struct DISPLAYCONFIG_SOURCE_MODE
    {
        /// <summary>
        /// Width
        /// </summary>
        /// Native: width
        private uint width;

        /// <summary>
        /// Height
        /// </summary>
        /// Native: height
        private uint height;

        /// <summary>
        /// Pixel Format
        /// </summary>
        /// Native: pixelFormat
        private DISPLAYCONFIG_PIXELFORMAT pixelFormat;

        /// <summary>
        /// Position of the source on the desktop
        /// </summary>
        /// Native: position
        private POINTL position;
    }

    /// <summary>
    /// Combined union of both the target and source mode
    /// </summary>
    /// Note: Can only be one of them at any given time
    /// Native: targetMode, sourceMode
    [StructLayout(LayoutKind.Explicit, Size = 48)]
    internal struct DISPLAYCONFIG_TARGET_SOURCE_MODE_UNION
    {
        /// <summary>
        /// Target Mode
        /// </summary>
        /// Native: targetMode
        [FieldOffset(0)]
        private DISPLAYCONFIG_TARGET_MODE targetMode;

        /// <summary>
        /// Source Mode
        /// </summary>
        /// Native: sourceMode
        [FieldOffset(0)]
        private DISPLAYCONFIG_SOURCE_MODE sourceMode;
    }

    /// <summary>
    /// Information about the mode
    /// </summary>
    /// Native: DisplayConfigModeInfo
    internal struct DISPLAYCONFIG_MODE_INFO
    {
        /// <summary>
        /// Gets/Sets the display config mode information.
        /// </summary>
        /// <value>
        /// The type of the info.
        /// </value>
        /// Native: infoType
        DISPLAYCONFIG_MODE_INFO_TYPE infoType;
       
        /// <summary>
        /// Gets/Sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        /// Native: id
        uint id;

        /// <summary>
        /// Gets/Sets the adapter.
        /// </summary>
        /// <value>
        /// The adapter.
        /// </value>
        /// Native: adapterId
        LUID adapterId;

        /// <summary>
        /// Mode union
        /// </summary>
        /// Native: union
        DISPLAYCONFIG_TARGET_SOURCE_MODE_UNION union;
    }

    /// <summary>
    /// Information about the path
    /// </summary>
    /// Native: DisplayConfigPathInfo
    internal struct DISPLAYCONFIG_PATH_INFO
    {
        /// <summary>
        /// Gets/Sets the source information for the path.
        /// </summary>
        /// <value>
        /// The source information.
        /// </value>
        /// Native: sourceInfo
        private DISPLAYCONFIG_PATH_SOURCE_INFO sourceInfo;

        /// <summary>
        /// Gets/Sets the information about the target of the path
        /// </summary>
        /// <value>
        /// The target information.
        /// </value>
        /// Native: targetInfo
        private DISPLAYCONFIG_PATH_TARGET_INFO targetInfo;

        /// <summary>
        /// Gets/Sets the flags that the path had
        /// </summary>
        /// <value>
        /// The flags.
        /// </value>
        /// Native: flags
        private uint flags;
    }
    #endregion
}
