// Stand-in for the I2 Localization asset: the terms come from Resources/I2Languages.tsv (a header
// "Term<TAB>en…", then one term a line), looked up by the current language code.
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string[] s_Languages;
        static Dictionary<string, string[]> s_Terms;

        public static string CurrentLanguageCode { get; set; } = "en";

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            if (s_Terms == null) Load();
            if (Term == null || !s_Terms.TryGetValue(Term, out var row))
            {
                Debug.LogWarning("Localization term not found: " + Term);
                return Term;
            }
            int col = Math.Max(0, Array.IndexOf(s_Languages, overrideLanguage ?? CurrentLanguageCode));
            return col < row.Length ? row[col] : row[0];
        }

        static void Load()
        {
            var lines = (Resources.Load<TextAsset>("I2Languages")?.text ?? "").Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToArray();
            s_Languages = lines.Length > 0 ? lines[0].Split('\t').Skip(1).ToArray() : new string[0];
            s_Terms = new Dictionary<string, string[]>();
            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split('\t');
                s_Terms[cells[0]] = cells.Skip(1).ToArray();
            }
        }
    }

    // Writes its term's translation into the Text beside it when enabled; an empty term leaves
    // the text to the code.
    public class Localize : MonoBehaviour
    {
        public string Term { get; set; } = "";

        void OnEnable()
        {
            var text = GetComponent<Text>();
            if (!string.IsNullOrEmpty(Term) && text != null) text.text = LocalizationManager.GetTermTranslation(Term);
        }
    }
}
