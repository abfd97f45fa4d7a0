/*
 * Loads "key|text" lines from the Resources text asset Config/language into a dictionary and looks
 * up display text by key. GetString reads the language from GameLocalDataHelper, so Read must run
 * before it; for language values of 1 or less the key itself is returned, otherwise the stored
 * text, or "None" when the key is absent or Init has not run.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using ELROREL.Core;

namespace Assets.Game.Scripts.Data
{
    public class LanguageHelper
    {
        #region 单例
        private static LanguageHelper _Instance;
        private LanguageHelper() { }
        public static LanguageHelper Instance
        {
            get
            {
                if (_Instance == null) { _Instance = new LanguageHelper(); }
                return _Instance;
            }
        }
        #endregion

        private Dictionary<string, string> _multLanguagePack;

        public void Init()
        {
            Debuger.Log("[LanguageHelper]: >>>>>>>>>>>>>>>>>>>>>>>Init");

            _multLanguagePack = new Dictionary<string, string>();

            TextAsset textAsset = Resources.Load<TextAsset>("Config/language");
            using (MemoryStream stream = new MemoryStream(textAsset.bytes))
            {
                StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    // Example: "Start|text" yields key "Start" and its text; a line without '|' is
                    // skipped, and anything after a second '|' is dropped.
                    string[] sp = line.Split('|');
                    if (sp.Length < 2)
                    {
                        continue;
                    }

                    // The first line for a key wins; later duplicates are only logged.
                    if (!_multLanguagePack.ContainsKey(sp[0]))
                    {
                        _multLanguagePack.Add(sp[0], sp[1]);
                        Debuger.Log(sp[0] + " | " + sp[1]);
                    }
                    else
                    {
                        Debuger.Log(sp[0] + "(key repeat)");
                    }
                }

                sr.Close();
                stream.Close();
            }

            Debuger.Log("[LanguageHelper]: >>>>>>>>>>>>>>>>>>>>>>>Complete");
        }

        public string GetString(string key)
        {
            // Values 0 and 1 return the key unchanged, so the key doubles as the text in that
            // language.
            if(GameLocalDataHelper.Instance.data.language <= 1)
            {
                return key;
            }

            if(null != _multLanguagePack && _multLanguagePack.ContainsKey(key))
            {
                return _multLanguagePack[key];
            }

            return "None";
        }
    }
}
