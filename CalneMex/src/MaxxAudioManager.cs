/*
 * Loads the MaxxAudio APO shell library that sits beside the entry assembly, binds its WavesFX
 * exports to delegates, and drives one effects session through them. LoadMaxxAudioLibrary must
 * succeed before InitWavesFX, which opens the session handle _wfx that the preset queries and
 * setters need; those methods return false or -1 while the handle is zero. The methods share
 * hLibrary, _wfx and the bound delegates. ReleaseMaxxAudioLibrary frees the library and clears the
 * delegates but leaves _wfx alone, so UninitWavesFX has to run before it. Switching effects on or
 * off walks every output/sound-mode preset and rewrites its type bits.
 */
using System;
using System.IO;
using System.Reflection;

namespace CalneMex
{
    public class MaxxAudioManager
    {
        /// <summary>
        /// Module handle from LoadLibrary. A nonzero value means all eight delegates were bound,
        /// because any failed lookup frees the library and resets this to zero.
        /// </summary>
        nint hLibrary = IntPtr.Zero;
        /// <summary>
        /// Session handle from WavesFX_Initialize, passed as the first argument to every other
        /// WavesFX call; zero means no session.
        /// </summary>
        nint _wfx = IntPtr.Zero;
        /// <summary>
        /// These delegate types mirror the native export signatures. GetDelegateForFunctionPointer
        /// marshals calls through them, so parameter types and their order must match the exports.
        /// </summary>
        private delegate IntPtr WavesFX_Initialize(string strInit );
        private WavesFX_Initialize pWavesFX_Initialize;
        private delegate bool WavesFX_Preset_GetType(IntPtr wfx, int nOutputMode, int nSoundMode, ref uint pnType);
        private WavesFX_Preset_GetType pWavesFX_Preset_GetType;
        private delegate bool WavesFX_Preset_GetActive(IntPtr wfx, ref int pnOutputMode, ref int pnSoundMode);
        private WavesFX_Preset_GetActive pWavesFX_Preset_GetActive;
        private delegate bool WavesFX_Preset_GetCount(IntPtr wfx, ref int pnOutputModeCount, ref int pnSoundModeCount);
        private WavesFX_Preset_GetCount pWavesFX_Preset_GetCount;
        private delegate bool WavesFX_Preset_GetParameter(IntPtr wfx, uint nParameter, ref double pdValue, int nOutputMode, int nSoundMode);
        private WavesFX_Preset_GetParameter pWavesFX_Preset_GetParameter;
        private delegate bool WavesFX_Preset_SetType(IntPtr wfx, int nOutputMode, int nSoundMode, uint nType);
        private WavesFX_Preset_SetType pWavesFX_Preset_SetType;
        private delegate bool WavesFX_Preset_SetActive(IntPtr wfx, int nOutputMode, int nSoundMode);
        private WavesFX_Preset_SetActive pWavesFX_Preset_SetActive;
        private delegate bool WavesFX_Uninitialize(IntPtr wfx);
        private WavesFX_Uninitialize pWavesFX_Uninitialize;

        /// <summary>
        /// Parameter IDs passed as nParameter to WavesFX_Preset_GetParameter. SetMaxxAudioOnOff
        /// reads the volume and leveler switches through the first two and the leveler choice
        /// through the third.
        /// </summary>
        private uint MAAP_IVOLUME_ACTIVE = 20;
        private uint MAAP_LEVELER_ACTIVE = 153;
        private uint MAAP_IVOLUME_LEVELER_SELECT = 26;

        /// <summary>
        /// A nonzero handle returns true at once without rebinding. Otherwise the library is loaded
        /// and each export is bound in turn. The first missing export frees the library and resets
        /// the handle, so a false result leaves nothing loaded. Delegates bound before the failing
        /// one stay assigned.
        /// </summary>
        public bool LoadMaxxAudioLibrary()
        {
            if (hLibrary != IntPtr.Zero)
                return true;
            // The DLL is loaded by full path from the entry assembly's folder, not found by the
            // system search order.
            string briveriaPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // The file must match the process's bitness, not the OS's: a 32-bit process on 64-bit
            // Windows loads the 32-bit file.
            if (System.Environment.Is64BitProcess)
            {
                briveriaPath = briveriaPath + "\\MaxxAudioAPOShell64.dll";
            }
            else
            {
                briveriaPath = briveriaPath + "\\MaxxAudioAPOShell.dll";
            }
            // LoadLibrary returns zero on failure; with SetLastError, Marshal.GetLastWin32Error
            // can report the reason.
            hLibrary = DLLWrapper.LoadLibrary(briveriaPath);
            if (hLibrary != IntPtr.Zero)
            {
                pWavesFX_Initialize = (WavesFX_Initialize)DLLWrapper.GetFunctionAddress(hLibrary, "WavesFX_Initialize", typeof(WavesFX_Initialize));
                if (pWavesFX_Initialize == null)
                {
                    // Only this first lookup writes a console message; the later lookups fail
                    // silently.
                    Console.WriteLine("pWavesFX_Initialize fail.");
                    DLLWrapper.FreeLibrary(hLibrary);
                    hLibrary = IntPtr.Zero;
                    return false;
                }

                pWavesFX_Preset_GetType = (WavesFX_Preset_GetType)DLLWrapper.GetFunctionAddress(hLibrary, "WavesFX_Preset_GetType", typeof(WavesFX_Preset_GetType));
                if (pWavesFX_Preset_GetType == null)
                {
                    DLLWrapper.FreeLibrary(hLibrary);
                    hLibrary = IntPtr.Zero;
                    return false;
                }

                pWavesFX_Preset_GetActive = (WavesFX_Preset_GetActive)DLLWrapper.GetFunctionAddress(hLibrary, "WavesFX_Preset_GetActive", typeof(WavesFX_Preset_GetActive));
                if (pWavesFX_Preset_GetActive == null)
                {
                    DLLWrapper.FreeLibrary(hLibrary);
                    hLibrary = IntPtr.Zero;
                    return false;
                }

                pWavesFX_Preset_GetCount = (WavesFX_Preset_GetCount)DLLWrapper.GetFunctionAddress(hLibrary, "WavesFX_Preset_GetCount", typeof(WavesFX_Preset_GetCount));
                if (pWavesFX_Preset_GetCount == null)
                {
                    DLLWrapper.FreeLibrary(hLibrary);
                    hLibrary = IntPtr.Zero;
                    return false;
                }

                pWavesFX_Preset_GetParameter = (WavesFX_Preset_GetParameter)DLLWrapper.GetFunctionAddress(hLibrary, "WavesFX_Preset_GetParameter", typeof(WavesFX_Preset_GetParameter));
                if (pWavesFX_Preset_GetParameter == null)
                {
                    DLLWrapper.FreeLibrary(hLibrary);
                    hLibrary = IntPtr.Zero;
                    return false;
                }

                pWavesFX_Preset_SetType = (WavesFX_Preset_SetType)DLLWrapper.GetFunctionAddress(hLibrary, "WavesFX_Preset_SetType", typeof(WavesFX_Preset_SetType));
                if (pWavesFX_Preset_SetType == null)
                {
                    DLLWrapper.FreeLibrary(hLibrary);
                    hLibrary = IntPtr.Zero;
                    return false;
                }

                pWavesFX_Preset_SetActive = (WavesFX_Preset_SetActive)DLLWrapper.GetFunctionAddress(hLibrary, "WavesFX_Preset_SetActive", typeof(WavesFX_Preset_SetActive));
                if (pWavesFX_Preset_SetActive == null)
                {
                    DLLWrapper.FreeLibrary(hLibrary);
                    hLibrary = IntPtr.Zero;
                    return false;
                }

                pWavesFX_Uninitialize = (WavesFX_Uninitialize)DLLWrapper.GetFunctionAddress(hLibrary, "WavesFX_Uninitialize", typeof(WavesFX_Uninitialize));
                if (pWavesFX_Uninitialize == null)
                {
                    DLLWrapper.FreeLibrary(hLibrary);
                    hLibrary = IntPtr.Zero;
                    return false;
                }
            }
            else
            {
                // LoadLibrary failed and hLibrary is already zero, so there is nothing to free.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true in every case, even when nothing was loaded. Clearing the delegates makes
        /// the null checks in the session methods return early instead of calling into an unloaded
        /// module.
        /// </summary>
        public bool ReleaseMaxxAudioLibrary()
        {
            if (hLibrary != IntPtr.Zero)
            {
                DLLWrapper.FreeLibrary(hLibrary);
                hLibrary = IntPtr.Zero;
                pWavesFX_Initialize = null;
                pWavesFX_Preset_GetType = null;
                pWavesFX_Preset_GetActive = null;
                pWavesFX_Preset_GetCount = null;
                pWavesFX_Preset_GetParameter = null;
                pWavesFX_Preset_SetType = null;
                pWavesFX_Preset_SetActive = null;
                pWavesFX_Uninitialize = null;
            }
            return true;
        }


        /// <summary>
        /// Requires LoadMaxxAudioLibrary to have succeeded; pWavesFX_Initialize is called without a
        /// null check. A null endpoint ID throws on Length. An earlier session is uninitialized
        /// first.
        /// </summary>
        public bool InitWavesFX(string strEndpointID )
        {
            // With an endpoint ID the string becomes, for example, "APORenderGFX;abc"; an empty ID
            // leaves just the tag.
            string strTmp = "APORenderGFX";

            if ( strEndpointID.Length > 0 )
            {
                strTmp = strTmp + ";" + strEndpointID;
            }
            // Closing any earlier session first keeps only one handle live. This does nothing when
            // _wfx is already zero.
            UninitWavesFX();
            _wfx = pWavesFX_Initialize(strTmp);
            // A zero handle from the library means initialization failed. _wfx stays zero, so the
            // later calls return early.
            return (_wfx != IntPtr.Zero);
        }

        /// <summary>
        /// Returns false when there is no session or the library has been released. The native
        /// call's result is ignored, and _wfx is cleared either way.
        /// </summary>
        public bool UninitWavesFX()
        {
            if (_wfx == IntPtr.Zero || pWavesFX_Uninitialize == null)
                return false;
            pWavesFX_Uninitialize(_wfx);
            _wfx = IntPtr.Zero;
            return true;
        }

        /// <summary>
        /// Returns -1 with no session; otherwise returns the sound mode the library reports and
        /// discards the output mode. If the native call returns false, the initial 0 comes back.
        /// </summary>
        public int GetActiveSoundMode()
        {
            int nOutputMode = 0;
            int nSoundMode = 0;

            if (_wfx == IntPtr.Zero || pWavesFX_Preset_GetActive == null)
                return -1;
            pWavesFX_Preset_GetActive(_wfx, ref nOutputMode, ref nSoundMode);
            return nSoundMode;
        }
        /// <summary>
        /// Returns false with no session; otherwise passes through the native result.
        /// </summary>
        public bool SetActiveSoundMode( int nSoundMode )
        {
            if (_wfx == IntPtr.Zero || pWavesFX_Preset_SetActive == null)
                return false;
            // MODE_CURRENT changes the sound mode for the current output only.
            return pWavesFX_Preset_SetActive(_wfx, (int)MODE.MODE_CURRENT, nSoundMode);
        }

        /// <summary>
        /// Sentinel values used in place of a real output or sound-mode index; only MODE_CURRENT is
        /// used here.
        /// </summary>
        public enum MODE
        {
            MODE_CURRENT = -1,
            MODE_NULL = -2
        }

        /// <summary>
        /// Reads the type of the current output and sound mode (MODE_CURRENT); off only when the
        /// MAXXAUDIO_OFF bit is set. False is also returned with no session, so false cannot tell
        /// "off" from "not connected", nor from a failed read.
        /// </summary>
        public bool GetMaxxAudioOnOff()
        {
            uint uiType = 0;

            if (_wfx == IntPtr.Zero || pWavesFX_Preset_GetType == null)
                return false;
            if (!pWavesFX_Preset_GetType(_wfx, (int)MODE.MODE_CURRENT, (int)MODE.MODE_CURRENT, ref uiType))
                return false;
            if (0 != (uiType & (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_MAXXAUDIO_OFF))
                return false;
            return true;
        }


        /// <summary>
        /// Bit flags that are ORed into a preset type. SetMaxxAudioOnOff builds them, and
        /// GetMaxxAudioOnOff tests only MAXXAUDIO_OFF.
        /// </summary>
        public enum BRIVERIA_SUBTYPE
        {
            BRIVERIA_SUBTYPE_MAXXAUDIO_OFF = 0x00000001,
            BRIVERIA_SUBTYPE_MAXXVOLUME_OFF = 0x00000002,
            BRIVERIA_SUBTYPE_LEVELER_OFF = 0x00000004,
            BRIVERIA_SUBTYPE_LEVELER_NORMAL = 0x00000008,
            BRIVERIA_SUBTYPE_LEVELER_MIDNIGHT = 0x00000010,
        }

        /// <summary>
        /// Rewrites the type of every output/sound-mode preset. Off stores just MAXXAUDIO_OFF; on
        /// rebuilds the bits from each preset's own parameters, so on never sets MAXXAUDIO_OFF.
        /// With a zero count nothing is written, yet true is still returned. A failed native call
        /// returns false at once, leaving the presets before it rewritten.
        /// </summary>
        public bool SetMaxxAudioOnOff(bool bIsOn)
        {
            int nOutputCount = 0, nSoundModeCount = 0;
            // All three delegates are checked together, even though the off path never calls
            // GetParameter.
            if (_wfx == IntPtr.Zero || pWavesFX_Preset_GetCount == null || pWavesFX_Preset_GetParameter == null || pWavesFX_Preset_SetType == null)
                return false;
            if (!pWavesFX_Preset_GetCount(_wfx, ref nOutputCount, ref nSoundModeCount))
                return false;

            // Presets are addressed by the zero-based indices i and j, not by the MODE_CURRENT
            // sentinel the other methods use.
            for (int i = 0; i < nOutputCount; i++)
            {
                for (int j = 0; j < nSoundModeCount; j++)
                {
                    // The type starts at zero for each preset, so no bits carry over from the
                    // previous one.
                    UInt32 uType = 0;
                    // The off path reads no parameters, so it writes 0x01 even for presets whose
                    // parameter reads would fail.
                    if (bIsOn == false)
                    {
                        uType = (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_MAXXAUDIO_OFF;

                    }
                    else
                    {
                        double volumeActive = 0;
                        double levelerActive = 0;
                        if (!pWavesFX_Preset_GetParameter(_wfx, MAAP_IVOLUME_ACTIVE, ref volumeActive, i, j)
                            || !pWavesFX_Preset_GetParameter(_wfx, MAAP_LEVELER_ACTIVE, ref levelerActive, i, j))
                            return false;
                        // A parameter read of exactly 0 means that feature is off; any nonzero
                        // value counts as on.
                        if (0 == volumeActive)
                        {
                            uType |= (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_MAXXVOLUME_OFF;

                        }
                        // Example: volume 0 and leveler 0 gives MAXXVOLUME_OFF | LEVELER_OFF =
                        // 0x02 | 0x04 = 0x06.
                        if (0 == levelerActive )
                        {
                            uType |= (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_LEVELER_OFF;
                        }
                        else
                        {
                            // The leveler choice is read only when the leveler is on: 0 selects
                            // NORMAL and any other value MIDNIGHT. Example: volume 0, leveler 1,
                            // select 2 gives 0x02 | 0x10 = 0x12.
                            double levelerSelect = 0;
                            if (!pWavesFX_Preset_GetParameter(_wfx, MAAP_IVOLUME_LEVELER_SELECT, ref levelerSelect, i, j))
                                return false;
                            uType |= (0 == levelerSelect ? (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_LEVELER_NORMAL : (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_LEVELER_MIDNIGHT);
                        }
                    }
                    // Each preset is written as soon as its type is built, so the write comes
                    // before the next preset's parameters are read.
                    if (!pWavesFX_Preset_SetType(_wfx, i, j, uType))
                        return false;
                }
            }
            return true;
        }
    }
}
