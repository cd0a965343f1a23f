/*
 * Maps a numeric Windows locale identifier to the culture name passed to the updater as its forced
 * language.
 */
namespace ProcessMonitorLibrary
{
    public static class LanguageHelper
    {
        public const int EnglishLanguageCode = 1033;
        public const int CannedianFrenchLanguageCode = 3084;
        public const int GermanLanguageCode = 1031;

        public const string EnglishLanguageCulture = "en-US";
        public const string CannedianFrenchLanguageCulture = "fr-CA";
        public const string GermanLanguageCulture = "de-DE";


        /// <summary>
        /// Any code other than the three listed constants falls back to en-US; for example, 1031
        /// gives de-DE and 0 gives en-US.
        /// </summary>
        public static string GetLanguageCulture(int code)
        {
            switch (code)
            {
                case EnglishLanguageCode:
                    return EnglishLanguageCulture;
                case CannedianFrenchLanguageCode:
                    return CannedianFrenchLanguageCulture;
                case GermanLanguageCode:
                    return GermanLanguageCulture;
                default:
                    return EnglishLanguageCulture;
            }
        }
    }
}
