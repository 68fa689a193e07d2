/*
 * Wraps Unity PlayerPrefs as typed static properties that hold one player's saved game state. Most
 * keys get a prefix from NowStageString, built from the active scene's build index, so each scene
 * keeps its own copy. Language, close time, tutorial, audio and the string records near the end
 * use fixed global keys instead. Lists are stored as JSON through small serializable wrappers and
 * JsonUtility, and dates are stored as DateTime text. Every setter saves at once, properties that
 * check IsDelete return defaults and drop writes while it is true, and only the MaxLevel setter
 * raises onUserDataUpdated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
public class PlayerPrefsManager
{
    /// <summary>
    /// These in-memory flags are shared with other code. None of them is written to PlayerPrefs, so
    /// they start from their default values each run.
    /// </summary>
    public static bool IsSetValue;
    public static bool IsRunTitle;
    public static bool IsLoading;
    public static bool IsRunTutorial; //當前是否主動開啟教學
    /// <summary>
    /// Almost every property below checks this guard. While it is true, getters return the same
    /// defaults as a missing key and setters return before writing, so nothing is saved. The string
    /// and ornament properties from Ornament onward do not check it.
    /// </summary>
    public static bool IsDelete = false;
    /// <summary>
    /// Only the MaxLevel setter raises this event, after the new value is saved. Subscribers run
    /// synchronously inside that setter.
    /// </summary>
    public static event Action onUserDataUpdated;
    /// <summary>
    /// Erases every PlayerPrefs key, both stage-prefixed and global, and flushes the emptied store.
    /// IsDelete and the in-memory flags are left as they were, so later reads fall back to each
    /// property's default value.
    /// </summary>
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Debug.Log("Delete All");
    }
    /// <summary>
    /// Builds the key prefix from the active scene's build index. For example, index 3 gives
    /// Stage3, so Level reads the key Stage3Level. The prefix is recomputed on every access, so a
    /// value written in one scene is not visible from another scene, and CurrentStage plays no part
    /// in it.
    /// </summary>
    private static string NowStageString()
    {
        return "Stage" + SceneManager.GetActiveScene().buildIndex.ToString();
    }
    public static int Level
    {
        get
        {
            if (IsDelete)
                return 1;
            // A missing key and IsDelete both give 1, so a scene with no saved data starts at
            // level 1.
            return PlayerPrefs.GetInt(NowStageString() + "Level", 1);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "Level", value);
            // Every setter in this class calls Save right after writing, so a value survives an
            // abrupt exit straight after assignment, at the cost of one disk flush per write.
            PlayerPrefs.Save();
        }
    }
    public static int Exp
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "Exp", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "Exp", value);
            PlayerPrefs.Save();
        }
    }
    public static float Money
    {
        get
        {
            if (IsDelete)
                return 0;
            // The value is stored as a float, so very large amounts keep only about seven
            // significant digits. For example, 123456789 comes back as 123456792.
            return PlayerPrefs.GetFloat(NowStageString() + "Money", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetFloat(NowStageString() + "Money", value);
            PlayerPrefs.Save();
        }
    }
    public static float MoneyEarn
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetFloat(NowStageString() + "MoneyEarn", 0);
        }
        set
        {
            if (IsDelete)
                return;
            // Writes are dropped until the global IsFinishTutorial flag reads true, so values
            // assigned before that are never stored. Reads are not gated and return the last saved
            // value, or 0.
            if (!IsFinishTutorial)
                return;
            PlayerPrefs.SetFloat(NowStageString() + "MoneyEarn", value);
            PlayerPrefs.Save();
        }
    }
    public static int SpawnTime
    {
        get
        {
            if (IsDelete)
                return 10;
            // The default is 10 rather than 0, both for a missing key and under IsDelete.
            return PlayerPrefs.GetInt(NowStageString() + "SpawnTime", 10);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "SpawnTime", value);
            PlayerPrefs.Save();
        }
    }
    public static int MinLevel
    {
        get
        {
            if (IsDelete)
                return 1;
            return PlayerPrefs.GetInt(NowStageString() + "MinLevel", 1);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "MinLevel", value);
            PlayerPrefs.Save();
        }
    }
    public static int MaxLevel
    {
        get
        {
            // Like Level and MinLevel, MaxLevel defaults to 1 for a missing key and under
            // IsDelete.
            if (IsDelete)
                return 1;

            return PlayerPrefs.GetInt(NowStageString() + "MaxLevel", 1);
        }
        set
        {
            if (IsDelete)
                return;

            PlayerPrefs.SetInt(NowStageString() + "MaxLevel", value);
            PlayerPrefs.Save();
            // The event fires after Save, so a listener that reads MaxLevel sees the new value.
            // The null-conditional call does nothing when no one has subscribed, and IsDelete
            // returns before this point, so blocked writes raise no event.
            onUserDataUpdated?.Invoke();
        }
    }
    public static int VideoGiftTime
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "VideoGiftTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "VideoGiftTime", value);
            PlayerPrefs.Save();
        }
    }
    public static int FreeGiftTime
    {
        get
        {
            if (IsDelete)
                return 0;
            // The getter and setter share this exact key spelling, FreeGiftTIme. Saved data and
            // any other code touching the raw key must use the same spelling to reach this value.
            return PlayerPrefs.GetInt(NowStageString() + "FreeGiftTIme", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "FreeGiftTIme", value);
            PlayerPrefs.Save();
        }
    }
    public static DateTime LeaveTime
    {
        get
        {
            if (IsDelete)
                return DateTime.Now;
            // A missing key falls back to the current time, turned into text and parsed back. The
            // default ToString format has no fractional seconds, so stored times keep only whole
            // seconds.
            return DateTime.Parse(PlayerPrefs.GetString(NowStageString() + "LeaveTime", DateTime.Now.ToString()));//一開始就為過期
        }
        set
        {
            if (IsDelete)
                return;
            // The setter writes value.ToString() in the current culture's default format, which is
            // the text the getter's DateTime.Parse reads back.
            PlayerPrefs.SetString(NowStageString() + "LeaveTime", value.ToString());
            PlayerPrefs.Save();
        }
    }
    public static DateTime ShopVideoGiftDate
    {
        get
        {
            if (IsDelete)
                return DateTime.Now;
            // Uses the same text round trip as LeaveTime, and a missing key reads as the current
            // moment.
            return DateTime.Parse(PlayerPrefs.GetString(NowStageString() + "ShopVideoGiftDate", DateTime.Now.ToString()));
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetString(NowStageString() + "ShopVideoGiftDate", value.ToString());
            PlayerPrefs.Save();
        }
    }
    public static int ShopVideoGiftCount
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "ShopVideoGiftCount", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "ShopVideoGiftCount", value);
            PlayerPrefs.Save();
        }
    }
    public static int ShopDiscountTime
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "ShopDiscountTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "ShopDiscountTime", value);
            PlayerPrefs.Save();
        }
    }
    public static int ShopDiscountVideoTime
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "ShopDiscountVideoTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "ShopDiscountVideoTime", value);
            PlayerPrefs.Save();
        }
    }
    public static int UpgradeCatLevelTime
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "UpgradeCatLevelTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "UpgradeCatLevelTime", value);
            PlayerPrefs.Save();
        }
    }
    public static int UpgradeCatLevelVideoTime
    {
        get
        {
            if (IsDelete)
                return 0;
            // The key is UpgradeSpawnLevelVideoTime, not a name matching this property. Any data
            // stored under that key by other code is therefore shared with this property.
            return PlayerPrefs.GetInt(NowStageString() + "UpgradeSpawnLevelVideoTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "UpgradeSpawnLevelVideoTime", value);
            PlayerPrefs.Save();
        }
    }
    public static int UpgradeSpawnTimeTime
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "UpgradeSpawnTimeTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "UpgradeSpawnTimeTime", value);
            PlayerPrefs.Save();
        }
    }
    public static int UpgradeSpawnTimeVideoTime
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "UpgradeSpawnTimeVideoTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "UpgradeSpawnTimeVideoTime", value);
            PlayerPrefs.Save();
        }
    }
    public static int LuckyDrawNumber
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "LuckyDrawNumber", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "LuckyDrawNumber", value);
            PlayerPrefs.Save();
        }
    }
    public static int LuckyDrawCatID
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "LuckyDrawCatID", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "LuckyDrawCatID", value);
            PlayerPrefs.Save();
        }
    }
    public static int LuckyDrawVideoTime
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "LuckyDrawVideoTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "LuckyDrawVideoTime", value);
            PlayerPrefs.Save();
        }
    }
    public static DateTime LuckyDrawDate
    {
        get
        {
            if (IsDelete)
                return DateTime.Now;
            // Uses the same text round trip as LeaveTime, and a missing key or IsDelete gives the
            // current moment.
            return DateTime.Parse(PlayerPrefs.GetString(NowStageString() + "LuckyDrawDate", DateTime.Now.ToString()));
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetString(NowStageString() + "LuckyDrawDate", value.ToString());
            PlayerPrefs.Save();
        }
    }
    public static bool GainDialFirstReward
    {
        get
        {
            if (IsDelete)
                return false;
            // A missing key defaults to 1, so this reads true for a scene with no saved data,
            // while IsDelete makes it read false. Only a stored 1 counts as true, and any other
            // number reads false.
            return (PlayerPrefs.GetInt(NowStageString() + "GainDialFirstReward", 1) == 1) ? true : false;
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "GainDialFirstReward", value == true ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    public static bool DialButtonFreeActive
    {
        get
        {
            if (IsDelete)
                return false;
            // Uses the same encoding as GainDialFirstReward: it reads true until a 0 is written
            // for this scene.
            return (PlayerPrefs.GetInt(NowStageString() + "DialButtonFreeActive", 1) == 1) ? true : false;
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "DialButtonFreeActive", value == true ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 設置商店狀態
    /// </summary>
    public static List<StandStateStruct> StandState
    {
        get
        {
            if (IsDelete)
                return new List<StandStateStruct>();
            // JsonUtility cannot take a bare list at top level, so the list is kept inside
            // StandStateListStruct. The stored string is fetched and parsed twice, once for the
            // null check and once for the result. A missing key parses the default JSON into an
            // empty list.
            if (JsonUtility.FromJson<StandStateListStruct>(PlayerPrefs.GetString(NowStageString() + "StandState", "{\"StandStateList\": []}")).StandStateList == null)
                return new List<StandStateStruct>();
            // Each get returns a newly deserialized list. Changing its items does not affect the
            // saved data until the whole list is assigned back through the setter.
            return JsonUtility.FromJson<StandStateListStruct>(PlayerPrefs.GetString(NowStageString() + "StandState", "{\"StandStateList\": []}")).StandStateList;
        }
        set
        {
            if (IsDelete)
                return;
            // Wrapping a one-element list gives JSON such as
            // {"StandStateList":[{"State":1,"BoxType":2,"Level":3}]}.
            StandStateListStruct wrapper = new StandStateListStruct();
            wrapper.StandStateList = value;
            PlayerPrefs.SetString(NowStageString() + "StandState", JsonUtility.ToJson(wrapper));
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// JsonUtility writes this struct's three public int fields, and the field names become the
    /// JSON keys. If a field is renamed, saves written under the old name load that field as 0.
    /// </summary>
    [Serializable]
    public struct StandStateStruct
    {
        public int State; //0 null , 1 product
        public int BoxType;
        public int Level;
        public StandStateStruct(int state, int boxType, int level)
        {
            State = state;
            BoxType = boxType;
            Level = level;
        }
    }
    /// <summary>
    /// This field name must match the StandStateList key in the getter's default JSON.
    /// </summary>
    [Serializable]
    public struct StandStateListStruct
    {
        public List<StandStateStruct> StandStateList;
    }
    public static List<int> BuyTimes
    {
        get
        {
            if (IsDelete)
                return new List<int>();
            // Follows the same wrapper pattern as StandState, with the field BuyTimes matching the
            // JSON key. A missing key gives an empty list, and the returned list is a fresh copy
            // that must be assigned back to be saved.
            if (JsonUtility.FromJson<BuyTimesStruct>(PlayerPrefs.GetString(NowStageString() + "BuyTimes", "{\"BuyTimes\": []}")).BuyTimes == null)
                return new List<int>();
            return JsonUtility.FromJson<BuyTimesStruct>(PlayerPrefs.GetString(NowStageString() + "BuyTimes", "{\"BuyTimes\": []}")).BuyTimes;
        }
        set
        {
            if (IsDelete)
                return;
            BuyTimesStruct wrapper = new BuyTimesStruct();
            wrapper.BuyTimes = value;
            // An assignment replaces the whole stored list for the current scene. For example,
            // [2,0,5] is saved as {"BuyTimes":[2,0,5]}.
            PlayerPrefs.SetString(NowStageString() + "BuyTimes", JsonUtility.ToJson(wrapper));
            PlayerPrefs.Save();
        }
    }
    [Serializable]
    public struct BuyTimesStruct
    {
        public List<int> BuyTimes;
    }
    public static int TapBox
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "TapBox", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "TapBox", value);
            // Like the other counters, this is an int per scene with default 0. Increments must go
            // through get then set, which saves each step.
            PlayerPrefs.Save();
        }
    }
    public static int BuyCatsTimes
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "BuyCatsTimes", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "BuyCatsTimes", value);
            PlayerPrefs.Save();
        }
    }
    public static int OpenBoxTimes
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "OpenBoxTimes", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "OpenBoxTimes", value);
            PlayerPrefs.Save();
        }
    }
    public static int FuseTimes
    {
        get
        {
            if (IsDelete)
                return 0;
            return PlayerPrefs.GetInt(NowStageString() + "FuseTimes", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt(NowStageString() + "FuseTimes", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// These are classes, not structs, so list elements are references. Changes to them still reach
    /// storage only when the whole list is assigned to AchievementGetState.
    /// </summary>
    [Serializable]
    public class AchievementGetStateStruct
    {
        public int Get1;
        public int Get2;
        public int Get3;
        public int Get4;
    }
    [Serializable]
    public class AchievementGetStateListStruct
    {
        /// <summary>
        /// Starts as an empty list so a new wrapper serializes an empty array. The setter replaces
        /// the list with the assigned value.
        /// </summary>
        public List<AchievementGetStateStruct> GetStateList = new List<AchievementGetStateStruct>();
    }
    public static List<AchievementGetStateStruct> AchievementGetState
    {
        get
        {
            if (IsDelete)
                return new List<AchievementGetStateStruct>();
            // Reads with the same double parse and null check as StandState, using the default
            // JSON {"GetStateList": []}.
            if (JsonUtility.FromJson<AchievementGetStateListStruct>(PlayerPrefs.GetString(NowStageString() + "AchievementGetState", "{\"GetStateList\": []}")).GetStateList == null)
                return new List<AchievementGetStateStruct>();
            return JsonUtility.FromJson<AchievementGetStateListStruct>(PlayerPrefs.GetString(NowStageString() + "AchievementGetState", "{\"GetStateList\": []}")).GetStateList;
        }
        set
        {
            if (IsDelete)
                return;
            AchievementGetStateListStruct wrapper = new AchievementGetStateListStruct();
            wrapper.GetStateList = value;
            PlayerPrefs.SetString(NowStageString() + "AchievementGetState", JsonUtility.ToJson(wrapper));
            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// This key is global, not prefixed by scene, so the language choice is shared by all scenes.
    /// ZH_CH is the default both for a missing key and under IsDelete.
    /// </summary>
    public static string NowLanguage
    {
        get
        {
            if (IsDelete)
                return "ZH_CH";
            return PlayerPrefs.GetString("NowLanguage", "ZH_CH");
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetString("NowLanguage", value);
            PlayerPrefs.Save();
        }
    }
    public static DateTime CloseTime
    {
        get
        {
            if (IsDelete)
                return DateTime.Now;
            // This is the global counterpart of LeaveTime: one close time for the whole game,
            // stored with the same text round trip.
            return DateTime.Parse(PlayerPrefs.GetString("CloseTime", DateTime.Now.ToString()));//一開始就為過期
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetString("CloseTime", value.ToString());
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 目前關卡
    /// </summary>
    public static int CurrentStage
    {
        get
        {
            if (IsDelete)
                return 1;
            // This key is global. The prefix used by the per-scene properties comes from the scene
            // build index, not from this value, so changing it alone does not change which Stage
            // keys are read.
            return PlayerPrefs.GetInt("CurrentStage", 1);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt("CurrentStage", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 兩倍金錢時間
    /// </summary>
    public static int DoubleMoneyTime
    {
        get
        {
            if (IsDelete)
                return 0;
            // Global counter with default 0. Unlike the per-scene counters, it stays the same
            // across scene changes.
            return PlayerPrefs.GetInt("DoubleMoneyTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt("DoubleMoneyTime", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 自動合併增加時間
    /// </summary>
    public static int AutoCombineTime
    {
        get
        {
            if (IsDelete)
                return 0;
            // Global counter with default 0, read and written the same way as DoubleMoneyTime.
            return PlayerPrefs.GetInt("AutoCombineTime", 0);
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt("AutoCombineTime", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 是否已完成教學
    /// </summary>
    public static bool IsFinishTutorial
    {
        get
        {
            if (IsDelete)
                return false;
            // The MoneyEarn setter reads this global flag, and that setter stores values only once
            // this returns true.
            return (PlayerPrefs.GetInt("IsFinishTutorial", 0) == 1) ? true : false;
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt("IsFinishTutorial", value == true ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 音樂靜音
    /// </summary>
    public static bool IsMuteBGM
    {
        get
        {
            if (IsDelete)
                return false;
            // Stored as 1 or 0, and only 1 reads as true, so a fresh install starts unmuted.
            // IsMuteSound and IsRateUs use the same encoding.
            return (PlayerPrefs.GetInt("IsMuteBGM", 0) == 1) ? true : false;
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt("IsMuteBGM", value == true ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 音效靜音
    /// </summary>
    public static bool IsMuteSound
    {
        get
        {
            if (IsDelete)
                return false;
            return (PlayerPrefs.GetInt("IsMuteSound", 0) == 1) ? true : false;
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt("IsMuteSound", value == true ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 是否按讚過
    /// </summary>
    public static bool IsRateUs
    {
        get
        {
            if (IsDelete)
                return false;
            return (PlayerPrefs.GetInt("IsRateUs", 0) == 1) ? true : false;
        }
        set
        {
            if (IsDelete)
                return;
            PlayerPrefs.SetInt("IsRateUs", value == true ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 飾品紀錄
    /// </summary>
    public static string Ornament
    {
        get
        {
            // From here on, properties skip the IsDelete check, so they read and write storage
            // even while it is set. All of them use global keys and default to an empty string or
            // 0.
            return PlayerPrefs.GetString("Ornament", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("Ornament", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 飾品抽取次數
    /// </summary>
    public static int LastLotteryOrnamentRefreshTime
    {
        get
        {
            // Plain global int with default 0. Unlike the earlier ints, it ignores IsDelete.
            return PlayerPrefs.GetInt("LastLotteryOrnamentRefreshTime", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LastLotteryOrnamentRefreshTime", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 飾品抽取
    /// </summary>
    public static int LastLotteryOrnamentID
    {
        get
        {
            return PlayerPrefs.GetInt("LastLotteryOrnamentID", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LastLotteryOrnamentID", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 飾品浮動時間
    /// </summary>
    public static int LastFloatingDurationTime
    {
        get
        {
            // Global int with default 0, stored without any checks.
            return PlayerPrefs.GetInt("LastFloatingDurationTime", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LastFloatingDurationTime", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 背景紀錄
    /// </summary>
    public static string Background
    {
        get
        {
            return PlayerPrefs.GetString("Background", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("Background", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 每日任務
    /// </summary>
    public static string DailyTask
    {
        get
        {
            // The text is stored and returned as given. An empty result means the key is missing
            // or an empty string was stored, and the two cannot be told apart here.
            return PlayerPrefs.GetString("DailyTask", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("DailyTask", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 每日簽到
    /// </summary>
    public static string DailySign
    {
        get
        {
            return PlayerPrefs.GetString("DailySign", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("DailySign", value);
            PlayerPrefs.Save();

        }
    }
    /// <summary>
    /// 廣告是否可出現
    /// </summary>
    public static string AdShareState
    {
        get
        {
            // This property is stored under the key AdState, not AdShareState.
            return PlayerPrefs.GetString("AdState", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("AdState", value);
            PlayerPrefs.Save();
        }
    }
    public static string OpenID
    {
        get
        {
            // Global string with an empty default, readable and writable whatever IsDelete is.
            return PlayerPrefs.GetString("OpenID", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("OpenID", value);
            PlayerPrefs.Save();
        }
    }
    public static string Apartment
    {
        get
        {
            // Global string record with an empty default. Its format is decided by the code that
            // assigns it.
            return PlayerPrefs.GetString("Apartment", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("Apartment", value);
            PlayerPrefs.Save();
        }
    }
    public static string Travel
    {
        get
        {
            // Global string record with an empty default, saved on every assignment.
            return PlayerPrefs.GetString("Travel", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("Travel", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 特別教學紀錄
    /// </summary>
    public static string SpecialTutorial
    {
        get
        {
            // Global string record with an empty default. It is cleared only by DeleteAll or by
            // assigning a new value.
            return PlayerPrefs.GetString("SpecialTutorial", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("SpecialTutorial", value);
            PlayerPrefs.Save();
        }
    }
}
