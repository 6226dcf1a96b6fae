// Stand-in for the Lean Localization package: phrases looked up by name in a phrase table loaded from Resources/Localization/phrases.txt ("name=text" lines).
using System;
using System.Collections.Generic;
using System.IO;

namespace Lean.Localization
{
    public static class LeanLocalization
    {
        private static Dictionary<string, string> phrases;

        private static Dictionary<string, string> Phrases
        {
            get
            {
                if (phrases != null) return phrases;
                phrases = new Dictionary<string, string>();
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "phrases.txt");
                if (!File.Exists(file)) return phrases;
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) phrases[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
                }
                return phrases;
            }
        }

        /// <summary>The phrase name+suffix, else the phrase name, else the fallback.</summary>
        public static string GetTranslationText(string name, string suffix = null, string fallback = null, bool replaceTokens = true)
        {
            if (name == null) return fallback;
            if (!string.IsNullOrEmpty(suffix) && Phrases.TryGetValue(name + suffix, out string withSuffix)) return withSuffix;
            return Phrases.TryGetValue(name, out string text) ? text : fallback;
        }
    }
}
