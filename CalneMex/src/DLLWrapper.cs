/*
 * Thin kernel32 bindings to load a native library, look up an export by name and free the library,
 * plus helpers that turn a raw function pointer into a managed delegate of a type the caller
 * supplies. Each helper returns null rather than throwing when the address is zero, so callers
 * test the result for null.
 */
using System;
using System.Runtime.InteropServices;

namespace CalneMex
{
    public class DLLWrapper
    {
        [DllImport("kernel32", SetLastError = true)]
        public static extern nint LoadLibrary(String lpLibName);

        [DllImport("kernel32", SetLastError = true)]
        public extern static IntPtr GetProcAddress(IntPtr hModule, String lpProcName);
        [DllImport("kernel32", SetLastError = true)]
        public extern static bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// The caller casts the returned Delegate to the type passed as t, which must be a delegate
        /// type whose signature matches the native export.
        /// </summary>
        public static Delegate GetFunctionAddress(IntPtr dllModule, string functionName, Type t)
        {
            IntPtr address = DLLWrapper.GetProcAddress(dllModule, functionName);
            if (address == IntPtr.Zero)
            {
                return null;
            }
            return Marshal.GetDelegateForFunctionPointer(address, t);
        }

        public static Delegate GetDelegateFromIntPtr(IntPtr address, Type t)
        {
            if (address == IntPtr.Zero)
            {
                return null;
            }
            return Marshal.GetDelegateForFunctionPointer(address, t);
        }
        /// <summary>
        /// Widens a 32-bit address into a pointer; zero counts as missing, as in the IntPtr
        /// overload.
        /// </summary>
        public static Delegate GetDelegateFromIntPtr(int address, Type t)
        {
            if (address == 0)
            {
                return null;
            }
            return Marshal.GetDelegateForFunctionPointer(new IntPtr(address), t);
        }

    }
}
