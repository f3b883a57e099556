/*
 * Reaches two machine controls. The ATK ACPI device is reached through a native export that is
 * tried once and remembered. The system-wide radio switch is reached through a COM object that is
 * created, used and released in a single call.
 */
using System;
using System.Runtime.InteropServices;

namespace Methods
{
    public class ATKMethods
    {
        public enum TOUCH_STATUS
        {
            TS_UNKNOWN,
            TS_ENABLED,
            TS_DISABLED
        }

        public enum TOUCH_CMD
        {
            TC_READ,
            TC_ENABLE,
            TC_DISABLE,
            TC_SWITCH
        }

        public class ATKHelper
        {
            /// <summary>
            /// Null means not yet tried; after the first read it holds the outcome, so later reads
            /// reuse it without calling again.
            /// </summary>
            private static bool? _atkACPIDeviceInitialized;

            /// <summary>
            /// Initializes the ATK ACPI device on first use; false where WMIProcX64.dll is missing
            /// or refuses.
            /// </summary>
            public static bool ATKACPIDeviceInitialized
            {
                get
                {
                    if (_atkACPIDeviceInitialized == null)
                    {
                        try
                        {
                            _atkACPIDeviceInitialized = InitializeATKACPIDevice();
                        }
                        catch (Exception)
                        {
                            // An exception counts as a failed initialization and is not retried.
                            _atkACPIDeviceInitialized = false;
                        }
                    }
                    return _atkACPIDeviceInitialized.Value;
                }
            }

            [DllImport("WMIProcX64.dll")]
            private static extern bool InitializeATKACPIDevice();

            /// <summary>
            /// Flips the system radio state (airplane mode) through Windows' radio management.
            /// </summary>
            public static void ToggleAirplaneMode()
            {
                // Activator creates the COM object from its class id; the cast queries it for
                // IRadioManager and throws InvalidCastException if the object lacks it.
                IRadioManager radioManager = (IRadioManager)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("581333F6-28DB-41BE-BC7A-FF201F12F3F6")));
                try
                {
                    int radiosEnabled, reserved, changeReason;
                    // ThrowExceptionForHR throws for a failing HRESULT and does nothing on
                    // success, so the state is only written after it has been read.
                    Marshal.ThrowExceptionForHR(radioManager.GetSystemRadioState(out radiosEnabled, out reserved, out changeReason));
                    // 0 becomes 1 and any nonzero value becomes 0.
                    Marshal.ThrowExceptionForHR(radioManager.SetSystemRadioState(radiosEnabled == 0 ? 1 : 0));
                }
                finally
                {
                    // Released in finally, so the COM reference is freed even when a call throws.
                    Marshal.ReleaseComObject(radioManager);
                }
            }

            /// <summary>
            /// Windows' radio management interface; the first two methods only hold their places.
            /// </summary>
            [ComImport, Guid("DB3AFBFB-08E6-46C6-AA70-BF9A34C30AB7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            private interface IRadioManager
            {
                /// <summary>
                /// PreserveSig hands back each HRESULT as an int instead of throwing. The methods
                /// must keep this order, because COM calls them by slot.
                /// </summary>
                [PreserveSig]
                int IsRMSupported(out uint state);
                [PreserveSig]
                int GetUIRadioInstances([MarshalAs(UnmanagedType.IUnknown)] out object instances);
                [PreserveSig]
                int GetSystemRadioState(out int radiosEnabled, out int reserved, out int changeReason);
                [PreserveSig]
                int SetSystemRadioState(int radiosEnabled);
            }
        }
    }
}
