using System.Globalization;
using System.Windows;

namespace ValteLio
{
    /// <summary>
    /// The application: shared opacities, the UI language and its words, the model, and the one
    /// resource dictionary it merges.
    /// </summary>
    public partial class App : Application
    {
        public static double EnabledOpacity = 1.0;
        public static double DisabledOpacity = 0.5;

        /// <summary>
        /// Culture name of the UI language, e.g. "en-US"; layouts check it with Contains.
        /// </summary>
        public static string strCurLanguage = CultureInfo.CurrentUICulture.Name;

        public static string g_strUsed = "Used";
        public static string g_strPowerSaving = "Power Saving";
        public static string g_strScenarioPowerSaving = "Scenario Power Saving";

        public enum ModelName
        {
            MODEL_DRANELIO
        }

        public static ModelName modelName = ModelName.MODEL_DRANELIO;

        /// <summary>
        /// The URI of the merged resource dictionary, which tells the resolution its sizes are for.
        /// </summary>
        public string CurrentResourceUri
        {
            get { return Resources.MergedDictionaries[0].Source.OriginalString; }
        }
    }
}
