// Stand-in for I2.Loc (I2 Localization): a small language list and term table; the chosen language is kept in a config file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly string[] Codes = { "en", "fr", "de", "es", "pt-BR", "zh-TW" };
        static readonly string[] Names = { "English", "French", "German", "Spanish", "Portuguese (Brazil)", "Chinese (Traditional)" };

        // Translations in the order of Codes.
        static readonly Dictionary<string, string[]> Terms = new Dictionary<string, string[]>
        {
            { "Narrative Entries", new[] { "Narrative Entries", "Entrées narratives", "Erzähleinträge", "Entradas narrativas", "Entradas narrativas", "敘事條目" } },
            // The friends list row's title: the friend's name.
            { "668B934A84B075BA00944C8F5414EA3512F579AA18FC5B70B01FE7A8726CDC1F", new[] { "{0}", "{0}", "{0}", "{0}", "{0}", "{0}" } },
        };

        const string ConfigFile = "Localization.cfg";
        static string currentCode;
        static string configCode;

        static string ConfigPath => Path.Combine(Application.persistentDataPath, ConfigFile);

        // Starts in the language last written to the config, else English.
        public static string CurrentLanguageCode
        {
            get
            {
                if (currentCode == null)
                {
                    string saved = File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath).Trim() : null;
                    currentCode = Array.IndexOf(Codes, saved) >= 0 ? saved : "en";
                    configCode = currentCode;
                }
                return currentCode;
            }
            set
            {
                if (Array.IndexOf(Codes, value) >= 0)
                    currentCode = value;
            }
        }

        // Resolves a language code or name, ignoring case. Unless exactMatch, a prefix of a code or name also
        // counts ("pt", "chin"); a prefix that fits several languages is ambiguous and gives null.
        public static string GetLanguageCode(string language, bool exactMatch, out bool ambiguous)
        {
            ambiguous = false;
            if (string.IsNullOrEmpty(language))
                return null;
            for (int i = 0; i < Codes.Length; i++)
            {
                if (Codes[i].Equals(language, StringComparison.OrdinalIgnoreCase) || Names[i].Equals(language, StringComparison.OrdinalIgnoreCase))
                    return Codes[i];
            }
            if (exactMatch)
                return null;
            string found = null;
            for (int i = 0; i < Codes.Length; i++)
            {
                if (Codes[i].StartsWith(language, StringComparison.OrdinalIgnoreCase) || Names[i].StartsWith(language, StringComparison.OrdinalIgnoreCase))
                {
                    if (found != null)
                    {
                        ambiguous = true;
                        return null;
                    }
                    found = Codes[i];
                }
            }
            return found;
        }

        // Without regions, "pt-BR" is listed as "pt".
        public static List<string> GetAllLanguagesCode(bool allowRegions = true)
        {
            var codes = new List<string>();
            foreach (var code in Codes)
            {
                string c = allowRegions ? code : code.Split('-')[0];
                if (!codes.Contains(c))
                    codes.Add(c);
            }
            return codes;
        }

        public static void SetConfigLanguageCode(string code)
        {
            configCode = code;
        }

        public static void WriteConfigData()
        {
            if (configCode == null)
                return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(ConfigPath, configCode);
        }

        // The term in the current language; an unknown term is returned as is.
        public static string GetTermTranslation(string term)
        {
            int index = Array.IndexOf(Codes, CurrentLanguageCode);
            return term != null && Terms.TryGetValue(term, out var translations) ? translations[index] : term;
        }
    }
}
