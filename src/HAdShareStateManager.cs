/*
 * Tracks daily-limited rewards (gold boxes, the daily video and share, lottery spins and direct
 * hearts) in one serializable state that is saved to PlayerPrefs as JSON. Each Is...Enable check
 * compares the current time with a stored timestamp and count. The matching Spawn, Receive, Record
 * or Do call updates those values and then goes through _RecordState, which saves the state and
 * raises onAdShareStateUpdated. A "new day" means the day of the month changed or more than 24
 * hours have passed. Counts go back to 1 only when an action is taken on a new day, never during a
 * check.
 */
using UnityEngine;

/// <summary>
/// Time fields hold ints produced by DateTimeUtil.FromDateTime; the rand fields are set to -1 when
/// their reward is received.
/// </summary>
[System.Serializable]
public class HAdShareState {
    public int timeGoldBox;
    public int countGoldBox;
    public int timeDailyVideo;
    public int randDailyVideo;
    public bool watchedDailyVideo;
    public int timeDailyShare;
    public int randDailyShare;
    public bool watchedDailyShare;
    public int timeLottery;
    public int countLottery;
    public int timeDirectHeart;
    public int countDirectHeart;
}

public class HAdShareStateManager : Singleton<HAdShareStateManager> {
    public HAdShareStateManager() {
        _Init();
    }

    public event System.Action onAdShareStateUpdated;

    public HAdShareState state { get { return _state; } }

    public const int GOLDBOX_DAILY_COUNT = 3;
    public const int LOTTERY_DAILY_COUNT = 5;
    public const int DIRECT_HEART_DAILY_COUNT = 10;

    private HAdShareState _state;



    /// <summary>
    /// Falls back to an empty state when nothing is saved or when parsing yields null.
    /// </summary>
    private void _Init() {
        string jsonString = PlayerPrefsManager.AdShareState;
        if (!string.IsNullOrEmpty(jsonString)) {
            _state = JsonUtility.FromJson<HAdShareState>(jsonString);
        }
        if (_state == null) {
            _state = new HAdShareState();
        }
    }

    /// <summary>
    /// 金箱子，一天3个，刷新间隔6分钟
    /// </summary>
    public bool IsSpawnGoldBoxEnable() {
        // Gold boxes need MaxLevel to be at least 13.
        if (PlayerPrefsManager.MaxLevel < 13) {
            return false;
        }
        System.DateTime now = System.DateTime.Now;
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.timeGoldBox);
        // Below the daily cap, a box may appear 6 minutes after the last spawn or receive; with
        // the last one at 10:00, the check is false at 10:05 and true at 10:07. At the cap, only a
        // new day enables it again.
        if (_state.countGoldBox < GOLDBOX_DAILY_COUNT) {
            return now > lastTime.AddMinutes(6);
        }
        return now.Day != lastTime.Day || now > lastTime.AddDays(1);
    }

    /// <summary>
    /// 生成金箱子
    /// </summary>
    public void SpawnGoldBox() {
        // Only the timestamp changes here, so the 6-minute wait restarts at each spawn; the count
        // moves only in ReceiveGoldBox.
        _state.timeGoldBox = DateTimeUtil.FromDateTime(System.DateTime.Now);
        _RecordState();
    }

    /// <summary>
    /// 领取金箱子
    /// </summary>
    public void ReceiveGoldBox() {
        System.DateTime now = System.DateTime.Now;
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.timeGoldBox);
        // Example: last receive at 23:50 on the 5th and now 00:10 on the 6th; the Day values
        // differ, so the count restarts at 1.
        if (now.Day != lastTime.Day || now > lastTime.AddDays(1)) {
            _state.timeGoldBox = DateTimeUtil.FromDateTime(now);
            _state.countGoldBox = 1;
        }
        else {
            _state.timeGoldBox = DateTimeUtil.FromDateTime(now);
            _state.countGoldBox += 1;
        }
        _RecordState();
    }

    /// <summary>
    /// 每日视频，一天一次
    /// </summary>
    public bool IsDailyVideoEnable() {
        if (PlayerPrefsManager.MaxLevel < 9) {
            return false;
        }
        // A video that was watched but not yet claimed keeps the entry enabled until
        // ReceiveDailyVideo clears the flag.
        if (_state.watchedDailyVideo) {
            return true;
        }
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.timeDailyVideo);
        System.DateTime dateTime = System.DateTime.Now;
        return dateTime.Day != lastTime.Day || dateTime > lastTime.AddDays(1);
    }

    public void RecordDailyVideoRand(int rand) {
        _state.randDailyVideo = rand;
        _RecordState();
    }

    /// <summary>
    /// The time stamped here blocks another video until the next day, while watchedDailyVideo keeps
    /// the claim available.
    /// </summary>
    public void RecordDailyVideoTime() {
        _state.timeDailyVideo = DateTimeUtil.FromDateTime(System.DateTime.Now);
        _state.watchedDailyVideo = true;
        _RecordState();
    }

    public void ReceiveDailyVideo() {
        // After this the entry is enabled again only once a new day begins relative to
        // timeDailyVideo.
        _state.randDailyVideo = -1;
        _state.watchedDailyVideo = false;
        _RecordState();
    }

    /// <summary>
    /// 每日分享，一天一次
    /// </summary>
    public bool IsDailyShareEnable() {
        // The share entry is gated by HSwitchManager instead of by player level.
        if (!Singleton<HSwitchManager>.Instance.isShareEnable) {
            return false;
        }
        if (_state.watchedDailyShare) {
            return true;
        }
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.timeDailyShare);
        System.DateTime dateTime = System.DateTime.Now;
        return dateTime.Day != lastTime.Day || dateTime > lastTime.AddDays(1);
    }

    public void RecordDailyShareRand(int rand) {
        _state.randDailyShare = rand;
        _RecordState();
    }

    public void RecordDailyShareTime() {
        _state.timeDailyShare = DateTimeUtil.FromDateTime(System.DateTime.Now);
        _state.watchedDailyShare = true;
        _RecordState();
    }

    public void ReceiveDailyShare() {
        _state.randDailyShare = -1;
        _state.watchedDailyShare = false;
        _RecordState();
    }


    /// <summary>
    /// 广告抽奖转盘，一天5次
    /// </summary>
    public bool IsLotteryEnable() {
        System.DateTime now = System.DateTime.Now;
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.timeLottery);
        // A count under 5 left from an earlier day also enables the spin; on a new day it is
        // enabled whatever the count.
        return _state.countLottery < LOTTERY_DAILY_COUNT || now.Day != lastTime.Day || now > lastTime.AddDays(1);
    }

    public void DoLottery() {
        System.DateTime now = System.DateTime.Now;
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.timeLottery);
        if (now.Day != lastTime.Day || now > lastTime.AddDays(1)) {
            _state.timeLottery = DateTimeUtil.FromDateTime(now);
            _state.countLottery = 1;
        }
        else {
            _state.timeLottery = DateTimeUtil.FromDateTime(now);
            _state.countLottery += 1;
        }
        _RecordState();
    }

    /// <summary>
    /// 视频加爱心，一天10次
    /// </summary>
    public bool IsDirectHeartEnable() {
        System.DateTime now = System.DateTime.Now;
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.timeDirectHeart);
        // Example: with 4 uses today and the last at 14:00, the check is false at 14:01 and true
        // at 14:03; once 10 uses are reached, only a new day enables it again.
        return (_state.countDirectHeart < DIRECT_HEART_DAILY_COUNT && now > lastTime.AddMinutes(2)) || now.Day != lastTime.Day ||
               now > lastTime.AddDays(1);
    }

    public void DoDirectHeart() {
        System.DateTime now = System.DateTime.Now;
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.timeDirectHeart);
        if (now.Day != lastTime.Day || now > lastTime.AddDays(1)) {
            _state.timeDirectHeart = DateTimeUtil.FromDateTime(now);
            _state.countDirectHeart = 1;
        }
        else {
            _state.timeDirectHeart = DateTimeUtil.FromDateTime(now);
            _state.countDirectHeart += 1;
        }
        _RecordState();
    }

    /// <summary>
    /// Every change passes through here, so the saved JSON and the listeners stay in step.
    /// </summary>
    private void _RecordState() {
        PlayerPrefsManager.AdShareState = JsonUtility.ToJson(_state);
        if (onAdShareStateUpdated != null) {
            onAdShareStateUpdated();
        }
    }

}
