/*
 * Wraps a key/value pair in a CMapSettings object; one wrapper serves background colors, the other
 * font sizes.
 */
namespace DispatcherUI
{
    public class CMapBackgroundColorSettingValues
    {
        public CMapSettings COLORS = new CMapSettings();

        /// <summary>
        /// Stores key and value as given, with no null or empty check.
        /// </summary>
        public CMapBackgroundColorSettingValues(string key, string value)
        {
            COLORS.KEY = key;
            COLORS.VALUE = value;
        }
    };

    public class CMapFontSizeSettingValues
    {
        public CMapSettings FONTSIZE = new CMapSettings();

        public CMapFontSizeSettingValues(string key, string value)
        {
            FONTSIZE.KEY = key;
            FONTSIZE.VALUE = value;
        }
    };
}
