/*
 * Maps numeric Windows locale codes to culture names for the three supported languages, with
 * English as the fallback.
 */
namespace LanguageSelector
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
        /// Returns the culture name paired with the code. For example, 3084 gives "fr-CA". Any
        /// other code, including 0 or a negative value, falls back to "en-US".
        /// </summary>
        public static string GetLanguageCulture(int code)
        {
            switch (code)
            {
                case EnglishLanguageCode:
                    {
                        return EnglishLanguageCulture;
                    }
                case CannedianFrenchLanguageCode:
                    {
                        return CannedianFrenchLanguageCulture;
                    }
                case GermanLanguageCode:
                    {
                        return GermanLanguageCulture;
                    }
                default:
                    {
                        return EnglishLanguageCulture;
                    }
            }
        }
    }
}
