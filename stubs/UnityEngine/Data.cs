// Stand-in for Unity's PlayerPrefs (a JSON file) and JsonUtility (System.Text.Json over public fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static string FilePath = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");

        private static Dictionary<string, string> _values;
        private static string _loadedPath;

        /// <summary>
        /// Unlike Unity's platform storage, prefs load lazily from FilePath's JSON, reload when
        /// FilePath changes, drop non-string entries, and start empty with a warning if the file
        /// can't be read.
        /// </summary>
        private static Dictionary<string, string> values
        {
            get
            {
                if (_values == null || _loadedPath != FilePath)
                {
                    _loadedPath = FilePath;
                    _values = new Dictionary<string, string>();
                    try
                    {
                        if (File.Exists(FilePath))
                        {
                            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                            {
                                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                                {
                                    if (p.Value.ValueKind == JsonValueKind.String)
                                    {
                                        _values[p.Name] = p.Value.GetString();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message);
                    }
                }
                return _values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, JsonUtility._options));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Unlike Unity, public read-write properties are written too, and private [SerializeField]
        /// fields are not.
        /// </summary>
        internal static readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            IncludeFields = true,
            IgnoreReadOnlyProperties = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), _options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, _options);
        }
    }
}
