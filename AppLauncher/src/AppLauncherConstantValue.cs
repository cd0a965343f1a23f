namespace AppLauncher
{
    /// <summary>
    /// Holds language names and resource file names so callers need not hard-code them.
    /// </summary>
    public sealed class AppLauncherConstantValue
    {
        /// <summary>
        /// Constants for Applauncher Resource Manager. Client can get rid of the hardcoded reference.
        /// </summary>
        public const string m_strDefaultLangauge = "English";
        public const string m_strFrench = "French";
        public const string m_strKannada = "Kannada";

        /// <summary>
        /// English reads the base resource file; the other languages use their own named files.
        /// </summary>
        public const string m_strEnglishResourceFileName = "Resources";
        public const string m_strKannadaResourceFileName = "MyResource.Kannada";
        public const string m_strFrenchResourceFileName = "MyResource.French";

    }
}
