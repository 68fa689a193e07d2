/*
 * Daily sign-in: reward rows per day, a JsonUtility wrapper array, the saved day and time, and the
 * manager that pays one day a calendar day and saves the state to PlayerPrefs as JSON.
 */
using UnityEngine;

[System.Serializable]
public class HDailySignData {
    public int day;
    public int reward;
    public string title;
}

[System.Serializable]
public class HAllDailySignData
{
    public HDailySignData[] all;
}

[System.Serializable]
public class HDailySignState {
    public int day;
    public int time;
}

public class HDailySignManager : Singleton<HDailySignManager> {
    public HDailySignManager() {
        _Init();
    }

    public event System.Action onStateUpdated;

    private const int DAY_COUNT = 7;

    private HDailySignData[] _datas;
    private HDailySignState _state;

    private void _Init() {
        TextAsset ta = Resources.Load("Table/DailySignData") as TextAsset;
        if (ta != null) {
            _datas = JsonUtility.FromJson<HAllDailySignData>(ta.text).all;
        }
        string jsonString = PlayerPrefsManager.DailySign;
        if (!string.IsNullOrEmpty(jsonString)) {
            _state = JsonUtility.FromJson<HDailySignState>(jsonString);
        }
        // day 0 means nothing claimed yet, so the first claim is day 1.
        if (_state == null) {
            _state = new HDailySignState();
        }
    }

    /// <summary>
    /// A new day since the last claim, by the same test HAdShareStateManager uses.
    /// </summary>
    public bool IsReceiveEnable() {
        System.DateTime now = System.DateTime.Now;
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.time);
        return now.Day != lastTime.Day || now > lastTime.AddDays(1);
    }

    /// <summary>
    /// The day after the last claimed one, 1 to 8; the caller shows 8 as day 1 of the next cycle.
    /// </summary>
    public int GetNextSignDay() {
        return _state.day + 1;
    }

    public HDailySignData GetByDay(int day) {
        return System.Array.Find(_datas, it => it.day == day);
    }

    /// <summary>
    /// Reward 1 pays coins; reward 2 pays an ornament while one can be upgraded, otherwise coins.
    /// </summary>
    public void ReceiveReward() {
        if (!IsReceiveEnable()) {
            return;
        }
        int day = _state.day + 1;
        if (day > DAY_COUNT) {
            day = 1;
        }
        HDailySignData data = GetByDay(day);
        if (data.reward == 2 && Singleton<OrnamentManager>.Instance.IsCanUpgradeOrnaments()) {
            Singleton<OrnamentManager>.Instance.ReceiveOrnament(Singleton<OrnamentManager>.Instance.RandomCanUpgradeOrnament(), 1);
        }
        else {
            // Coins worth 600 s of earnings a day, rising with the day: day 3 gives 1800 s.
            SingletonMono<GameInfo>.Instance.Money += PlayerPrefsManager.MoneyEarn * 600 * day;
        }
        _state.day = day;
        _state.time = DateTimeUtil.FromDateTime(System.DateTime.Now);
        PlayerPrefsManager.DailySign = JsonUtility.ToJson(_state);
        if (onStateUpdated != null) {
            onStateUpdated();
        }
    }
}
