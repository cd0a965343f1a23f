/*
 * Holds string lookup dictionaries keyed by message id, builds them all once in the constructor,
 * and lets SetDictionary choose which one DefaultDictionary returns. Until SetDictionary runs,
 * DefaultDictionary is a separate empty dictionary, not the English one, so lookups made before a
 * language is chosen find nothing.
 */
using System.Collections.Generic;

namespace AppLauncher
{
    /// <summary>
    /// Builds the language dictionaries and exposes the one selected by language code
    /// </summary>
    internal class LanguageStringBuilder
    {
        private Dictionary<string, string> _englishDictionary;
        private Dictionary<string, string> _canadianFrenchDictionary;
        private Dictionary<string, string> _defaultDictionary;

        /// <summary>
        /// Returns the field itself, so the caller shares the selected language's dictionary rather
        /// than getting a copy.
        /// </summary>
        public Dictionary<string, string> DefaultDictionary
        {
            get { return this._defaultDictionary; }
        }

        public LanguageStringBuilder()
        {
            _defaultDictionary = new Dictionary<string, string>();
            PrepareDictionary();
        }

        /// <summary>
        /// Prepare dictionary for General Native Messages English or French
        /// </summary>
        private void PrepareDictionary()
        {
            PrepareEnglishDictionary_1033();
            PrepareCanadianDictionary_3084();
        }
        /// <summary>
        /// set dictionary as per langauge code
        /// </summary>
        public void SetDictionary(LanguageCode languageCode)
        {
            try
            {
                // Only English and CanadianFrench are matched; any other code falls back to
                // English, so the initial empty dictionary is replaced after any call.
                switch (languageCode)
                {
                    case LanguageCode.English:
                        this._defaultDictionary = this._englishDictionary;
                        break;
                    case LanguageCode.CanadianFrench:
                        this._defaultDictionary = this._canadianFrenchDictionary;
                        break;
                    default:
                        this._defaultDictionary = this._englishDictionary;
                        break;
                }
                
            }
            catch
            {
                throw;
            }
        }

        private void PrepareCanadianDictionary_3084()
        {
            _canadianFrenchDictionary = new Dictionary<string, string>();
        }

        private void PrepareEnglishDictionary_1033()
        {
            _englishDictionary = new Dictionary<string, string>();
            // Keys are message ids; adding the same key twice would throw ArgumentException.
            _englishDictionary.Add("txtInitializingAppLauncher", "Initializing");

        }
    }
}
