using System.Collections.Generic;
using UnityEngine;

namespace GalviVia
{
    // Stand-in for the back end (BackEnd.PlayFab) that InitManager asks for the title data and the content: a local folder
    // or a loopback URL (the player's --online argument). Its TitleData.csv (Key,Value rows: remoteversion, remotedirectory)
    // is the title data; the files under it are the content.
    public static class TitleDataServer
    {
        // The folder or loopback URL; null when the game starts without it (local design data).
        public static string Source;

        // The title data, or null when the server can't be reached.
        public static Dictionary<string, string> GetTitleData()
        {
            using (WWW www = new WWW(GetContentDownloadUrl("TitleData.csv")))
            {
                if (www.error != null)
                {
                    Debug.Log("Title data server not reachable: " + www.error);
                    return null;
                }

                Dictionary<string, string> data = new Dictionary<string, string>();
                using (CsvDocument csv = new CsvDocument(www.text, new[] { "Key", "Value" }))
                {
                    CsvRecord record;
                    while ((record = csv.ReadRecord()) != null)
                    {
                        data[record.NextField()] = record.NextField();
                    }
                }
                return data;
            }
        }

        public static string GetContentDownloadUrl(string key)
        {
            return Source.TrimEnd('/') + "/" + key;
        }
    }
}
