/*
 * Maps Unity's SystemLanguage values to culture name strings and turns them into CultureInfo
 * objects. Callers get formatting data, such as the two-letter ISO language name, for the language
 * Unity reports, with a fixed fallback for languages the table lacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace TELVOVIO.engine
{
    public class CultureInfoWrapper
    {
        /// <summary>
        /// Each language has exactly one culture name. GetCurrentCulture depends on the Unknown
        /// entry being present, because every language missing from the table is sent to that
        /// entry.
        /// </summary>
        private static readonly Dictionary<SystemLanguage, string> SYSTEM_LANGUAGE_TO_CULTURE_INFO_TABLE = new Dictionary<SystemLanguage, string>()
        {
			{ SystemLanguage.Afrikaans, "af-ZA" },
			{ SystemLanguage.Arabic, "ar-MA" },
			{ SystemLanguage.Basque, "eu-ES" },
			{ SystemLanguage.Belarusian, "be-BY" },
			{ SystemLanguage.Catalan, "ca-ES" },
			{ SystemLanguage.Chinese, "zh-CN" },
			{ SystemLanguage.Czech, "cs-CZ" },
			{ SystemLanguage.Danish, "da-DK" },
			{ SystemLanguage.Dutch, "nl-NL" },
			{ SystemLanguage.English, "en-US" },
			{ SystemLanguage.Estonian, "et-EE" },
			{ SystemLanguage.Faroese, "fo-FO" },
			{ SystemLanguage.Finnish, "fi-FI" },
			{ SystemLanguage.French, "fr-FR" },
			{ SystemLanguage.German, "de-DE" },
			{ SystemLanguage.Greek, "el-GR" },
			{ SystemLanguage.Hebrew, "he-IL" },
			{ SystemLanguage.Hungarian, "hu-HU" },
			{ SystemLanguage.Icelandic, "is-IS" },
			{ SystemLanguage.Indonesian, "id-ID" },
			{ SystemLanguage.Italian, "it-IT" },
			{ SystemLanguage.Japanese, "ja-JP" },
			{ SystemLanguage.Korean, "ko-KR" },
			{ SystemLanguage.Latvian, "lv-LV" },
			{ SystemLanguage.Lithuanian, "lt-LT" },
			{ SystemLanguage.Norwegian, "nb-NO" },
			{ SystemLanguage.Polish, "pl-PL" },
			{ SystemLanguage.Portuguese, "pt-PT" },
			{ SystemLanguage.Romanian, "ro-RO" },
			{ SystemLanguage.Russian, "ru-RU" },
			{ SystemLanguage.SerboCroatian, "sr-SP-Latn" },
			{ SystemLanguage.Slovak, "sk-SK" },
			{ SystemLanguage.Slovenian, "sl-SI" },
			{ SystemLanguage.Spanish, "es-ES" },
			{ SystemLanguage.Swedish, "sv-SE" },
			{ SystemLanguage.Thai, "th-TH" },
			{ SystemLanguage.Turkish, "tr-TR" },
			{ SystemLanguage.Ukrainian, "uk-UA" },
			{ SystemLanguage.Vietnamese, "vi-VN" },
			{ SystemLanguage.Unknown, "en-US" }
        };

        public static CultureInfo GetCurrentCulture(SystemLanguage language)
        {
            // The key is checked before indexing. A SystemLanguage missing from the table
            // therefore builds the Unknown entry's culture, "en-US", instead of throwing from the
            // dictionary indexer.
            if (!SYSTEM_LANGUAGE_TO_CULTURE_INFO_TABLE.ContainsKey(language))
            {
                return new CultureInfo(SYSTEM_LANGUAGE_TO_CULTURE_INFO_TABLE[SystemLanguage.Unknown]);
            }
            return new CultureInfo(SYSTEM_LANGUAGE_TO_CULTURE_INFO_TABLE[language]);
        }
    }
}
