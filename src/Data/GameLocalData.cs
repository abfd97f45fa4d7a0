/*
 * Holds the player's settings and statistics in a serializable record with default values, and a
 * lazily created helper keeps one copy of it. Read starts from defaults, replaces them with the
 * JSON stored in PlayerPrefs under "_data" when present and parsable, then fills in the language
 * from the system language if it is unset. Save writes the current copy back as JSON and flushes
 * PlayerPrefs. The data property stays null until Read has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ELROREL.Core;

namespace Assets.Game.Scripts.Data
{
    /// <summary>
    /// Serializable so JsonUtility writes its public fields; field names become the JSON keys, so
    /// renaming a field loses its saved value.
    /// </summary>
    [Serializable]
    public class GameLocalData
    {
        /// <summary>
        /// 0 means unset; Read replaces 0 with 2 for a Chinese system language and 1 otherwise, and
        /// LanguageHelper returns untranslated keys for values of 1 or less.
        /// </summary>
        public int language;
        public bool isEnableListener;//是否开启声音
        public bool isEnableShadow;//是否开启阴影效果
        public int guid;//当前创建的唯一ID
        public int gold;//当前金币数量
        public int bestScore;//最佳得分
        public int games;//游戏次数
        public int deaths;//死亡次数
        public int kills;//杀死玩家的数量
        public int selectCarID;//选择的车ID
        public List<int> ownedCarIDs;//拥有的车列表
        public int getGoldBoxNumber;//今天领取次数
        public long nextGetGoldBoxTime;//下次领取次数时间
        public string nickname;//昵称

        public GameLocalData()
        {
            language = 0;
            isEnableListener = true;
            isEnableShadow = true;

            guid = 0;

            gold = 0;
            bestScore = 0;

            games = 0;
            deaths = 0;
            kills = 0;

            // -1 means no car has been selected yet.
            selectCarID = -1;

            // A new profile starts out owning car 1.
            ownedCarIDs = new List<int> { 1 };

            getGoldBoxNumber = 0;
            nextGetGoldBoxTime = 0;

            nickname = ConstValue.GetRandomNickname();
        }
    }


    public class GameLocalDataHelper
    {
        private static GameLocalDataHelper _Instance;
        private GameLocalDataHelper() { }
        public static GameLocalDataHelper Instance
        {
            get
            {
                if (_Instance == null) { _Instance = new GameLocalDataHelper(); }
                return _Instance;
            }
        }

        private GameLocalData _data;
        /// <summary>
        /// Null until Read is called.
        /// </summary>
        public GameLocalData data
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// 从本地读取游戏数据
        /// </summary>
        public void Read()
        {
            Debuger.Log("[GameLocalData]:Read");

            // Defaults are built first, so a missing or unparsable save still leaves a complete
            // object.
            _data = new GameLocalData();

            //读取Json数据
            string json = PlayerPrefs.GetString("_data");
            Debuger.Log("[GameLocalData]:" + json);

            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    _data = JsonUtility.FromJson<GameLocalData>(json);
                }
                catch (Exception e)
                {
                    Debuger.LogWarning("[GameLocalData]:Read Error >>>" + e);
                }
            }

            // Example: a device set to ChineseSimplified gets 2, one set to English gets 1; a
            // non-zero saved value is kept as it is.
            if (_data.language == 0)
            {
                // 切换语言为当前语言
                _data.language = (Application.systemLanguage == SystemLanguage.Chinese ||
                    Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                    Application.systemLanguage == SystemLanguage.ChineseTraditional) ? 2 : 1;
            }

            Debuger.Log("[GameLocalData]:Read Complete");
        }

        /// <summary>
        /// 将游戏数据保存到本地
        /// </summary>
        public void Save()
        {
            Debuger.Log("[GameLocalData]:Save");

            // Calling Save before Read only logs.
            if (null != _data)
            {
                try
                {
                    string json = JsonUtility.ToJson(_data);
                    Debuger.Log("[GameLocalData]:" + json);
                    PlayerPrefs.SetString("_data", json);
                    // Forces PlayerPrefs to be written to disk now rather than at application
                    // exit.
                    PlayerPrefs.Save();
                }
                catch (Exception e)
                {
                    Debuger.LogWarning("[GameLocalData]:Save Error >>>" + e);
                }
            }
            
            Debuger.Log("[GameLocalData]:Save Complete");
        }
    }
}
