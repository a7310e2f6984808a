using System;
using System.Collections.Generic;
using UnityEngine;
using GalviVia;

namespace Blaze
{
    // The texts of the game from the localization CSV: a key column, then one column per locale named in the header (e.g. English, French).
    public class Localization : MonoBehaviour
    {
        public TextAsset LocalizationFile;
        [HideInInspector]
        public string slocalizationFile;

        private static Dictionary<string, string[]> texts = new Dictionary<string, string[]>();
        private static string[] locales = new string[0];
        private static int column;

        // Picks the column of the named locale; an unknown one gives the first column.
        public static string Locale
        {
            set
            {
                column = Math.Max(0, Array.IndexOf(locales, value));
            }
        }

        // The key itself when it has no row; args is null or a Tuple<int,int> for {0} and {1}.
        public static string Get(string key, object args = null)
        {
            string[] row;
            string text = texts.TryGetValue(key, out row) ? row[column] : key;
            Tuple<int, int> pair = args as Tuple<int, int>;
            return pair == null ? text : string.Format(text, pair.Item1, pair.Item2);
        }

        void Awake()
        {
            string file = (Cheats.UseLocalData || Cheats.DisableAccountFeatures) ? LocalizationFile.text : slocalizationFile;
            using (CsvDocument csv = new CsvDocument(file))
            {
                CsvRecord record = csv.ReadRecord();
                record.NextField();
                List<string> names = new List<string>();
                string name;
                while ((name = record.NextField()) != "")
                {
                    names.Add(name);
                }
                locales = names.ToArray();

                while ((record = csv.ReadRecord()) != null)
                {
                    string key = record.NextField();
                    string[] row = new string[locales.Length];
                    for (int i = 0; i < row.Length; i++)
                    {
                        row[i] = record.NextField();
                    }
                    texts[key] = row;
                }
            }
            Locale = Application.systemLanguage.ToString();
        }
    }
}
