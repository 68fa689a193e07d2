/*
 * Daily tasks: one task a legal type, renewed on each new day (the same day test
 * HAdShareStateManager uses). A task's row is picked by the player's level when the day starts;
 * progress comes from IncProgress and a finished task pays its coins once through ReceiveReward.
 * Every change saves the state to PlayerPrefs as JSON and raises onStateUpdated.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One table row: level is the lowest board level the row is offered from; content is a format
/// string; limit is the level past which the task can no longer be done (0 for none); reward is
/// the coins paid, counted in seconds of earnings of the player's highest piece.
/// </summary>
[System.Serializable]
public class HDailyTaskData {
    public HDailyTaskManager.Type type;
    public int level;
    public int condition;
    public string content;
    public int limit;
    public int reward;
}

[System.Serializable]
public class HAllDailyTaskData {
    public HDailyTaskData[] all;
}

/// <summary>
/// conditionExt is the target cat level of UnlockAdvanceCat; reward is the coins fixed when the
/// day starts.
/// </summary>
[System.Serializable]
public class HDailyTaskState {
    public HDailyTaskManager.Type type;
    public int level;
    public int conditionValue;
    public int conditionExt;
    public bool isComplete;
    public float reward;
}

[System.Serializable]
public class HAllDailyTaskState {
    public int time;
    public List<HDailyTaskState> all;
}

public class HDailyTaskManager : Singleton<HDailyTaskManager> {
    public HDailyTaskManager() {
        _Init();
    }

    public enum Type {
        OpenBox,
        UnlockBoard,
        UnlockAdvanceCat
    }

    public event System.Action onStateUpdated;

    public Type[] legalTypes { get { return _legalTypes; } }

    private Type[] _legalTypes = new Type[] {
        Type.OpenBox,
        Type.UnlockBoard,
        Type.UnlockAdvanceCat
    };

    private HDailyTaskData[] _datas;
    private HAllDailyTaskState _state;

    private void _Init() {
        TextAsset ta = Resources.Load("Table/DailyTaskData") as TextAsset;
        if (ta != null) {
            _datas = JsonUtility.FromJson<HAllDailyTaskData>(ta.text).all;
        }
        string jsonString = PlayerPrefsManager.DailyTask;
        if (!string.IsNullOrEmpty(jsonString)) {
            _state = JsonUtility.FromJson<HAllDailyTaskState>(jsonString);
        }
        // time 0 lies on an earlier day, so CheckState makes the tasks.
        if (_state == null || _state.all == null) {
            _state = new HAllDailyTaskState() {
                time = 0,
                all = new List<HDailyTaskState>()
            };
        }
        CheckState();
    }

    /// <summary>
    /// On a new day every legal task starts again from 0 at the row for the current board level.
    /// </summary>
    public void CheckState() {
        System.DateTime now = System.DateTime.Now;
        System.DateTime lastTime = DateTimeUtil.ToDateTime(_state.time);
        if (now.Day == lastTime.Day && now <= lastTime.AddDays(1)) {
            return;
        }
        _state.time = DateTimeUtil.FromDateTime(now);
        _state.all = new List<HDailyTaskState>();
        for (int i = 0; i < _legalTypes.Length; i++) {
            Type type = _legalTypes[i];
            int level = 0;
            for (int j = 0; j < _datas.Length; j++) {
                if (_datas[j].type == type && _datas[j].level <= PlayerPrefsManager.Level && _datas[j].level > level) {
                    level = _datas[j].level;
                }
            }
            HDailyTaskData data = GetData(type, level);
            _state.all.Add(new HDailyTaskState() {
                type = type,
                level = level,
                conditionValue = 0,
                // The next cat level above the highest reached, e.g. 9 when MaxLevel is 8.
                conditionExt = type == Type.UnlockAdvanceCat ? PlayerPrefsManager.MaxLevel + 1 : 0,
                isComplete = false,
                reward = Singleton<CatManager>.Instance.Earn(PlayerPrefsManager.MaxLevel, 1) * data.reward
            });
        }
        _RecordState();
    }

    public HDailyTaskState GetState(Type type) {
        return _state.all.Find(it => it.type == type);
    }

    public HDailyTaskData GetData(Type type, int level) {
        return System.Array.Find(_datas, it => it.type == type && it.level == level);
    }

    /// <summary>
    /// Counts one step of a task; UnlockAdvanceCat counts only a merge that reaches its target
    /// level, given in ext.
    /// </summary>
    public void IncProgress(Type type, int ext = 0) {
        CheckState();
        HDailyTaskState state = GetState(type);
        if (state == null || state.isComplete) {
            return;
        }
        if (type == Type.UnlockAdvanceCat && ext < state.conditionExt) {
            return;
        }
        state.conditionValue += 1;
        _RecordState();
    }

    /// <summary>
    /// True while some task has reached its goal and is not yet paid.
    /// </summary>
    public bool IsReceiveEnable() {
        CheckState();
        return _state.all.Exists(it => !it.isComplete && it.conditionValue >= GetData(it.type, it.level).condition);
    }

    public void ReceiveReward(Type type, float multiply) {
        HDailyTaskState state = GetState(type);
        if (state == null || state.isComplete || state.conditionValue < GetData(type, state.level).condition) {
            return;
        }
        state.isComplete = true;
        SingletonMono<GameInfo>.Instance.Money += state.reward * multiply;
        _RecordState();
    }

    private void _RecordState() {
        PlayerPrefsManager.DailyTask = JsonUtility.ToJson(_state);
        if (onStateUpdated != null) {
            onStateUpdated();
        }
    }
}
