// Stand-in for the I2 Localization plug-in: the terms are read from the text asset `I2Languages`
// in Resources, a CSV file of Key,English lines.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, string> terms;

        /// <summary>
        /// The English text of the term, or null when there is no such term.
        /// </summary>
        public static string GetTermTranslation(string term)
        {
            if (terms == null)
            {
                terms = new Dictionary<string, string>();
                string[] lines = Resources.Load<TextAsset>("I2Languages").text.Replace("\r", "").Split('\n');
                for (int i = 1; i < lines.Length; i++)
                {
                    int comma = lines[i].IndexOf(',');
                    if (comma > 0)
                    {
                        terms[lines[i].Substring(0, comma)] = lines[i].Substring(comma + 1);
                    }
                }
            }
            string text;
            return terms.TryGetValue(term, out text) ? text : null;
        }
    }
}
