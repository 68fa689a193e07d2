/*
 * Holds static tables for apartment cats, furniture and their per-scene placement, together with
 * the player's apartment state: owned furniture, the cat checked into each piece, and the heart
 * balance. _Init loads four JSON tables from Resources and the saved state from PlayerPrefs.
 * Lookups cache the entries they find in dictionaries. Changes save the whole state as JSON and
 * raise a different event depending on what changed: the heart balance, the general state, the
 * transient furniture selection, or the tip. Fondle and offline heart earnings rely on a timestamp
 * stored with each furniture entry.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// fondle and fondleExt give the base rate and random spread that ReceiveOfflineHeartEarn uses;
/// video and videoExt the base and spread of GetVideoHeart.
/// </summary>
[System.Serializable]
public class HApartmentCatData {
    public int id;
    public int storyProbability;
    public int heartBuff;
    public int tourBuff;
    public int floatReward;
    public int shareReward;
    public int fondle;
    public int fondleExt;
    public int video;
    public int videoExt;
}

[System.Serializable]
public class HAllApartmentCatData {
    public HApartmentCatData[] all;
}


[System.Serializable]
public class HApartmentCatPSData {
    public int sceneId;
    public int catId;
    public float x;
    public float y;
    public float scale;
}

[System.Serializable]
public class HAllApartmentCatPSData {
    public HApartmentCatPSData[] all;
}

[System.Serializable]
public class HFurnitureData {
    public int id;
    public string name;
    public int price;
    public string slot;
    public int position;
    public string icon;
    public string photo;
    public string photoExt;
    public string aceIcon;
    public string acePhoto;
    public string acePhotoExt;

    /// <summary>
    /// Holds the parsed slot; it is private, so JsonUtility neither reads nor writes it.
    /// </summary>
    private int[] _catIds;

    public int[] catIds {
        get {
            if (_catIds == null) {
                // A slot such as "[1,2]" parses to {1, 2}; an empty or unbracketed slot gives an
                // empty array, which means no cat can check in. Parsing happens once per instance.
                if (!string.IsNullOrEmpty(slot) && slot.StartsWith("[") && slot.EndsWith("]")) {
                    _catIds = JsonMapper.ToObject<int[]>(slot);
                }
                else {
                    _catIds = new int[0];
                }
            }
            return _catIds;
        }
    }
}


[System.Serializable]
public class HAllFurnitureData {
    public HFurnitureData[] all;
}


[System.Serializable]
public class HFurniturePSData {
    public int sceneId;
    public int furnitureId;
    public Rect r1;
    public Rect r2;
    public Rect aceR1;
    public Rect aceR2;
}


[System.Serializable]
public class HAllFurniturePSData {
    public HFurniturePSData[] all;
}


/// <summary>
/// A catId of 0 or less marks an empty piece; fondleHeartTime is the time of the last heart claim
/// for the cat checked in here.
/// </summary>
[System.Serializable]
public class HFurnitureStateItem {
    public int id;
    public int ace;
    public int catId;
    public int fondleHeartTime;
}

[System.Serializable]
public class HApartmentState {
    public List<HFurnitureStateItem> furnitures;
    public int heart;
    public int tipCatId;//当主角等级高于伙伴拥有的等级时，提示
}

public class HApartmentManager : Singleton<HApartmentManager> {
    public const int MAX_CAN_BUY_FURNITURE_COUNT = 3;
    public const int RECEIVE_CAT_HEART_DURATION = 6;//unit second

    /// <summary>
    /// Filled lazily by the Get...Data methods; misses are not stored, so an absent id scans the
    /// array on every call.
    /// </summary>
    private Dictionary<int, HApartmentCatData> _apartmentCatMap = new Dictionary<int, HApartmentCatData>();
    private Dictionary<int, HApartmentCatPSData> _apartmentCatPSMap = new Dictionary<int, HApartmentCatPSData>();
    private Dictionary<int, HFurnitureData> _furnitureMap = new Dictionary<int, HFurnitureData>();
    private Dictionary<int, HFurniturePSData> _furniturePSMap = new Dictionary<int, HFurniturePSData>();

    private HApartmentCatData[] _apartmentCats;
    private HApartmentCatPSData[] _apartmentCatPSs;
    private HFurnitureData[] _furnitures;
    private HFurniturePSData[] _furniturePSs;
    private HApartmentState _states;
    /// <summary>
    /// Transient UI selection that is never saved.
    /// </summary>
    private int _currentPrepareBuyFurnitureId;
    private int _currentTryFurnitureId;
    private int _currentTryFurnitureAce;

    public event Action onHeartUpdated;
    public event Action onStateUpdated;
    public event Action onFurnitureStateChanged;
    public event Action onOtherUpdated;

    public HApartmentManager() {
        _Init();
    }

    public HApartmentCatData[] apartmentCats { get { return _apartmentCats; } }

    public HFurnitureData[] furnitures { get { return _furnitures; } }

    public int heart { get { return _states.heart; } }

    public List<HFurnitureStateItem> furnituresState { get { return _states.furnitures; } }

    public HApartmentState states { get { return _states; } }

    public int currentPrepareBuyFurnitureId { get { return _currentPrepareBuyFurnitureId; } }

    public int currentTryFurnitureId { get { return _currentTryFurnitureId; } }

    public int currentTryFurnitureAce { get { return _currentTryFurnitureAce; } }

    /// <summary>
    /// Each table is optional; a missing one leaves its array null, and Array.Find over a null
    /// array throws ArgumentNullException.
    /// </summary>
    private void _Init() {
        TextAsset ta;
        ta = Resources.Load("Table/ApartmentCatData") as TextAsset;
        if (ta != null) {
            _apartmentCats = JsonUtility.FromJson<HAllApartmentCatData>(ta.text).all;
        }

        ta = Resources.Load("Table/ApartmentCatPSData") as TextAsset;
        if (ta != null) {
            _apartmentCatPSs = JsonUtility.FromJson<HAllApartmentCatPSData>(ta.text).all;
        }

        ta = Resources.Load("Table/FurnitureData") as TextAsset;
        if (ta != null) {
            _furnitures = JsonUtility.FromJson<HAllFurnitureData>(ta.text).all;
        }

        ta = Resources.Load("Table/FurniturePSData") as TextAsset;
        if (ta != null) {
            _furniturePSs = JsonUtility.FromJson<HAllFurniturePSData>(ta.text).all;
        }

        string jsonString = PlayerPrefsManager.Apartment;
        if (!string.IsNullOrEmpty(jsonString)) {
            _states = JsonUtility.FromJson<HApartmentState>(jsonString);
        }
        // A new player starts with no furniture and zero heart.
        if (_states == null) {
            _states = new HApartmentState() {
                furnitures = new List<HFurnitureStateItem>(),
                heart = 0
            };
        }
    }

    public HApartmentCatData GetApartmentCatData(int id) {
        if (_apartmentCatMap.ContainsKey(id))
            return _apartmentCatMap[id];
        HApartmentCatData data = Array.Find(_apartmentCats, it => it.id == id);
        if (data != null) {
            _apartmentCatMap.Add(id, data);
        }
        return data;
    }

    public HApartmentCatPSData GetApartmentCatPSData(int sceneId, int catId) {
        // Composite key, for example scene 3 and cat 12 give 30012; keys stay distinct only while
        // ids are below 10000.
        int unique = sceneId * 10000 + catId;
        if (_apartmentCatPSMap.ContainsKey(unique))
            return _apartmentCatPSMap[unique];
        HApartmentCatPSData data = Array.Find(_apartmentCatPSs, it => it.sceneId == sceneId && it.catId == catId);
        if (data != null) {
            _apartmentCatPSMap.Add(unique, data);
        }
        return data;
    }


    public HFurnitureData GetFurnitureData(int id) {
        if (_furnitureMap.ContainsKey(id))
            return _furnitureMap[id];
        HFurnitureData data = Array.Find(_furnitures, it => it.id == id);
        if (data != null) {
            _furnitureMap.Add(id, data);
        }
        return data;
    }

    public HFurniturePSData GetFurniturePSData(int sceneId, int id) {
        int unique = sceneId * 10000 + id;
        if (_furniturePSMap.ContainsKey(unique))
            return _furniturePSMap[unique];
        HFurniturePSData data = Array.Find(_furniturePSs, it => it.sceneId == sceneId && it.furnitureId == id);
        if (data != null) {
            _furniturePSMap.Add(unique, data);
        }
        return data;
    }

    /// <summary>
    /// Not cached; returns the first piece at that position.
    /// </summary>
    public HFurnitureData GetFurnitureDataByPosition(int position) {
        return Array.Find(_furnitures, it => it.position == position);
    }

    public HFurnitureStateItem GetFurnitureState(int id) {
        return _states.furnitures.Find(it => it.id == id);
    }

    public HFurnitureStateItem GetFurnitureStateByCat(int catId) {
        return _states.furnitures.Find(it => it.catId == catId);
    }

    public HFurnitureData[] GetSlotFurnitures() {
        return Array.FindAll(_furnitures, it => it.catIds.Length > 0);
    }

    /// <summary>
    /// True when some owned piece has cat slots but no cat checked in.
    /// </summary>
    public bool IsCheckInEnable() {
        return _states.furnitures.Exists(it => it.catId <= 0 && GetFurnitureData(it.id).catIds.Length > 0);
    }

    public List<HFurnitureStateItem> GetCheckedInFurnitureStates() {
        return _states.furnitures.FindAll(it => it.catId > 0);
    }

    public int GetCheckedInCount() {
        return _states.furnitures.FindAll(it => it.catId > 0).Count;
    }

    /// <summary>
    /// Counts owned pieces that have slots, whether or not they are occupied.
    /// </summary>
    public int GetCanCheckInCount() {
        return _states.furnitures.FindAll(it => GetFurnitureData(it.id).catIds.Length > 0).Count;
    }

    /// <summary>
    /// Replaces any cat already checked in and stamps fondleHeartTime, so the first heart claim
    /// waits the full duration; an unowned furnitureId changes nothing.
    /// </summary>
    public void CheckIn(int furnitureId, int catId) {
        HFurnitureStateItem item = _states.furnitures.Find(it => it.id == furnitureId);
        if (item != null) {
            item.catId = catId;
            item.fondleHeartTime = DateTimeUtil.FromDateTime(System.DateTime.Now);
            _RecordState();
        }
    }

    /// <summary>
    /// For owned furniture only the ace changes and nothing is charged. On a first purchase the
    /// price is subtracted from heart with no balance check here, and the piece is added with no
    /// cat.
    /// </summary>
    public void EquipFurniture(int id, int ace, int price = 0) {
        HFurnitureStateItem item = _states.furnitures.Find(it => it.id == id);
        if (item != null) {
            item.ace = ace;
        }
        else {
            _states.heart -= price;
            item = new HFurnitureStateItem() {
                id = id,
                ace = ace,
                catId = 0,
                fondleHeartTime = 0
            };
            _states.furnitures.Add(item);
        }
        _RecordState();
    }

    /// <summary>
    /// A claim is granted only when RECEIVE_CAT_HEART_DURATION has elapsed since the last one; with
    /// the last claim at 100, a claim at 105 is refused and one at 106 is granted. A refused claim
    /// leaves the timestamp unchanged, and a cat that is not checked in gets nothing.
    /// </summary>
    public void ReceiveFondleCatHeart(int catId, int heart) {
        HFurnitureStateItem item = GetFurnitureStateByCat(catId);
        if (item != null) {
            int now = DateTimeUtil.FromDateTime(System.DateTime.Now);
            if (now - item.fondleHeartTime >= RECEIVE_CAT_HEART_DURATION) {
                item.fondleHeartTime = now;
                _states.heart += heart;
                _RecordHeartState();
            }
        }
    }

    public void IncreaseHeart(int heart) {
        _states.heart += heart;
        _RecordHeartState();
    }

    /// <summary>
    /// Saves the same JSON as _RecordState but raises onHeartUpdated, so heart-only changes do not
    /// notify state listeners.
    /// </summary>
    private void _RecordHeartState() {
        PlayerPrefsManager.Apartment = JsonUtility.ToJson(_states);
        if (onHeartUpdated != null) {
            onHeartUpdated();
        }
    }

    private void _RecordState() {
        PlayerPrefsManager.Apartment = JsonUtility.ToJson(_states);
        if (onStateUpdated != null) {
            onStateUpdated();
        }
    }

    /// <summary>
    /// Preview only: nothing is saved; listeners are just notified.
    /// </summary>
    public void TryFurnitureAce(int furnitureId, int ace) {
        _currentTryFurnitureId = furnitureId;
        _currentTryFurnitureAce = ace;
        if (onFurnitureStateChanged != null) {
            onFurnitureStateChanged();
        }
    }

    public void PrepareBuyFurniture(int furnitureId) {
        _currentPrepareBuyFurnitureId = furnitureId;
        if (onFurnitureStateChanged != null) {
            onFurnitureStateChanged();
        }
    }

    /// <summary>
    /// For each checked-in cat adds seconds*(fondle+r)/6, where r comes from
    /// Random.Range(-fondleExt, fondleExt) and the int overload excludes the upper bound. The total
    /// is scaled by 0.025 and truncated. Example: 600 seconds, fondle 10 and fondleExt 0 give
    /// 600*10/6 = 1000, then 1000*0.025 = 25 hearts. Each cat's fondleHeartTime is reset to now,
    /// and IncreaseHeart saves that change too.
    /// </summary>
    public int ReceiveOfflineHeartEarn(int seconds) {
        float earn = 0;
        int now = DateTimeUtil.FromDateTime(System.DateTime.Now);
        for (int i = 0; i < _states.furnitures.Count; i++) {
            if (_states.furnitures[i].catId > 0) {
                HApartmentCatData catData = Singleton<HApartmentManager>.Instance.GetApartmentCatData(_states.furnitures[i].catId);
                earn += (float)seconds * (catData.fondle + UnityEngine.Random.Range(-catData.fondleExt, catData.fondleExt)) / RECEIVE_CAT_HEART_DURATION;
                _states.furnitures[i].fondleHeartTime = now;
            }
        }
        earn *= 0.025f;
        // A negative total lowers heart by the truncated amount.
        IncreaseHeart((int)earn);
        return (int)earn;
    }

    /// <summary>
    /// The hearts a video pays: for each checked-in cat, video plus Random.Range(-videoExt,
    /// videoExt), the spread drawn as in ReceiveOfflineHeartEarn.
    /// </summary>
    public int GetVideoHeart() {
        int heart = 0;
        foreach (HFurnitureStateItem item in GetCheckedInFurnitureStates()) {
            HApartmentCatData catData = GetApartmentCatData(item.catId);
            heart += catData.video + UnityEngine.Random.Range(-catData.videoExt, catData.videoExt);
        }
        return heart;
    }

    public void RecordTipCatId() {
        // Stores the current MaxLevel in tipCatId.
        _states.tipCatId = PlayerPrefsManager.MaxLevel;
        PlayerPrefsManager.Apartment = JsonUtility.ToJson(_states);
        if (onOtherUpdated != null) {
            onOtherUpdated();
        }
    }

}
