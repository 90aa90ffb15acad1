// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_dic;
        static string s_strFile;

        static Dictionary<string, object> Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (s_dic == null || s_strFile != file)
                {
                    s_strFile = file;
                    s_dic = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
                }
                return s_dic;
            }
        }
        internal static void Reload() { s_dic = null; }

        public static void Save() { File.WriteAllText(s_strFile ?? Path.Combine(Application.persistentDataPath, "playerprefs.json"), JsonConvert.SerializeObject(Prefs)); }
        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is long l ? (int)l : v is int i ? i : defaultValue; }
        /// <summary>
        /// Newtonsoft reads whole JSON numbers back as long. So once the file has been read again,
        /// a key set by SetInt makes GetFloat return that number. Unity gives defaultValue for an
        /// int key. Before a reload the key still holds an int, so this stub gives defaultValue
        /// too.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out object v) && (v is double || v is float || v is long) ? System.Convert.ToSingle(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }
}
