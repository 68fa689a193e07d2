/*
 * Manages unlockable backgrounds. Type 0 is always available; every other type is available for
 * three days after ReceiveBackground stamps its time into lastTime, which is indexed by position
 * in _types. Each change saves the state to PlayerPrefs as JSON and raises onStateUpdated.
 */
using UnityEngine;

public class HBGManager : Singleton<HBGManager> {
    public HBGManager() {
        _Init();
    }

    public event System.Action onStateUpdated;

    public HBGState state { get { return _state; } }

    public Type[] types { get { return _types; } }

    public enum Type {
        Normal,
        Summer
    }

    [System.Serializable]
    public class HBGState
    {
        public int[] lastTime;
        public int bgIndex;
        public int lookedMaxIndex;
    }

    private HBGState _state;
    private Type[] _types = new Type[] {
        Type.Normal,
        Type.Summer
    };

    private void _Init() {
        string jsonString = PlayerPrefsManager.Background;
        if (!string.IsNullOrEmpty(jsonString)) {
            _state = JsonUtility.FromJson<HBGState>(jsonString);
        }
        if (_state == null) {
            _state = new HBGState() {
                lastTime = new int[_types.Length],
                bgIndex = 0,
                lookedMaxIndex = 0
            };
        }
        // A saved lastTime array that is shorter than _types is grown with its old entries kept
        // and new slots set to 0, so new types must be appended to keep saved indices valid.
        if (_state.lastTime == null) {
            _state.lastTime = new int[_types.Length];
        }
        else if (_state.lastTime.Length < _types.Length) {
            int[] t = _state.lastTime;
            _state.lastTime = new int[_types.Length];
            for (int i = 0; i < t.Length; i++) {
                _state.lastTime[i] = t[i];
            }
        }
    }

    public int GetCurrentBackground() {
        // An expired selection falls back to 0 without changing the saved bgIndex.
        if (IsBackgroundEnable(_state.bgIndex))
            return _state.bgIndex;
        return 0;
    }

    public bool IsBackgroundEnable(int typeIndex) {
        if (typeIndex == 0) return true;
        if (typeIndex < _state.lastTime.Length) {
            System.DateTime dateTime = DateTimeUtil.ToDateTime(_state.lastTime[typeIndex]);
            System.DateTime now = System.DateTime.Now;
            // Counts whole days only: 2 days and 23 hours still counts as 2 and stays enabled; the
            // background expires after 3 full days.
            return (now - dateTime).Days < 3;
        }
        return false;
    }

    public void ReceiveBackground(int typeIndex) {
        // Index 0 is skipped because it is always available; out-of-range indices are ignored.
        if (typeIndex > 0 && typeIndex < _types.Length) {
            _state.lastTime[typeIndex] = DateTimeUtil.FromDateTime(System.DateTime.Now);
            PlayerPrefsManager.Background = JsonUtility.ToJson(_state);
            if (onStateUpdated != null) {
                onStateUpdated();
            }
        }
    }

    public void ChangeBackground(int typeIndex) {
        if (typeIndex >= 0 && typeIndex < _types.Length) {
            _state.bgIndex = typeIndex;
            PlayerPrefsManager.Background = JsonUtility.ToJson(_state);
            if (onStateUpdated != null) {
                onStateUpdated();
            }
        }
    }

    /// <summary>
    /// Only ever raises lookedMaxIndex; returns whether it changed and saved.
    /// </summary>
    public bool TryChangeLookedMaxIndex(int typeIndex) {
        if (typeIndex > _state.lookedMaxIndex) {
            _state.lookedMaxIndex = typeIndex;
            PlayerPrefsManager.Background = JsonUtility.ToJson(_state);
            if (onStateUpdated != null) {
                onStateUpdated();
            }
            return true;
        }
        return false;
    }
}
