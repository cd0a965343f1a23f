/*
 * Map settings are kept as key/value string pairs. CMapSettings holds one KEY and VALUE, and the
 * text, image and language wrappers each own one pair built from their two constructor strings.
 */
namespace DispatcherUI
{
    public class CMapTextSettings
    {
        public CMapSettings TEXTMAPSETTING;

        /// <summary>
        /// Leaves the wrapped pair's KEY and VALUE null, because the empty CMapSettings constructor
        /// sets nothing.
        /// </summary>
        public CMapTextSettings()
        {
            TEXTMAPSETTING = new CMapSettings();
        }

        public CMapTextSettings(string mapSettingKey, string mapSettingsvalue)
        {
            TEXTMAPSETTING = new CMapSettings(mapSettingKey, mapSettingsvalue);
        }
    }

    public class CImageMapSettings
    {
        public CMapSettings IMAGEMAPSETTING;

        public CImageMapSettings(string mapKey, string mapValue)
        {
            IMAGEMAPSETTING = new CMapSettings(mapKey, mapValue);
        }
    }

    public class CMapSettings
    {
        public string KEY;
        public string VALUE;

        public CMapSettings()
        {
        }

        public CMapSettings(string mapSettingKey, string mapSettingValue)
        {
            KEY = mapSettingKey;
            VALUE = mapSettingValue;
        }
    }

    public class CMapLanguageSettingValues
    {
        /// <summary>
        /// The field initializer creates this before the constructor body runs, so the body only
        /// fills in its key and value.
        /// </summary>
        public CMapSettings MAP_LANGUAGES = new CMapSettings();
        public CMapLanguageSettingValues(string key, string value)
        {
            MAP_LANGUAGES.KEY = key;
            MAP_LANGUAGES.VALUE = value;
        }
    }
}
