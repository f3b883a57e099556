/*
 * Declares the kernel32 calls for disk space and memory figures; MEMORYSTATUSEX is the buffer
 * GlobalMemoryStatusEx fills.
 */
using System.Runtime.InteropServices;

namespace ValteLio
{
    public class WinUtility
    {
        /// <summary>
        /// Gives three byte counts for the volume holding the directory; the first is what the
        /// caller may use, which can be less than the total free under quotas.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

        /// <summary>
        /// A class, so it is passed by reference without ref; the length is set when it is made.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;

            public MEMORYSTATUSEX()
            {
                // Two uints and seven ulongs lay out as 8 + 56 = 64 bytes, the size the call
                // checks in dwLength.
                dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            }
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX lpBuffer);
    }
}
