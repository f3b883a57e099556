using CalneMex;

namespace ValteLio
{
    /// <summary>
    /// What the MaxxAudio dialog calls: one session of the effects library at a time, opened by
    /// InitMaxxAudioManager and closed by DeInitMaxxAudioManager. Sound modes are the
    /// EMaxxAudioType numbers.
    /// </summary>
    public static class BriveriaMaxxAudioManager
    {
        private static MaxxAudioManager _maxxAudioManager = new MaxxAudioManager();

        public static bool InitMaxxAudioManager()
        {
            return _maxxAudioManager.LoadMaxxAudioLibrary() && _maxxAudioManager.InitWavesFX("");
        }

        public static void GetMaxxAudioValue(ref bool on, ref int soundMode)
        {
            on = _maxxAudioManager.GetMaxxAudioOnOff();
            soundMode = _maxxAudioManager.GetActiveSoundMode();
        }

        /// <summary>
        /// The sound mode is stored first, so it is kept while the enhancement is off.
        /// </summary>
        public static void SetMaxxAudioValue(bool on, int soundMode)
        {
            _maxxAudioManager.SetActiveSoundMode(soundMode);
            _maxxAudioManager.SetMaxxAudioOnOff(on);
        }

        public static void DeInitMaxxAudioManager()
        {
            _maxxAudioManager.UninitWavesFX();
            _maxxAudioManager.ReleaseMaxxAudioLibrary();
        }
    }
}
