/*
 * Cat travels. Two tables from Resources: the travels, and the story lines, which travelId and
 * storyId group into the stories of a travel (lines with storyId 0 are the travel's asides). One
 * trip runs at a time: TriggerTravel sends a checked-in cat, the trip lasts the travel's duration
 * shortened by the cat's tourBuff and by videos, TriggerStory then rolls the cat's storyProbability
 * for the travel's next unread story, and ReceiveStoryReward pays the hearts (raised by the cat's
 * heartBuff), keeps the story as completed and ends the trip. Buffs and the probability are in
 * thousandths (310 is 31%). Every change saves the state to PlayerPrefs as JSON and raises
 * onStateUpdated.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// duration is in seconds; noStoryHeart is the heart reward of a trip without a story; condition
/// is the travel whose stories must all be completed first (0 for none).
/// </summary>
[System.Serializable]
public class HTravelData {
    public int id;
    public string name;
    public string photo;
    public string imgName;
    public int duration;
    public int noStoryHeart;
    public int condition;
}

[System.Serializable]
public class HAllTravelData {
    public HTravelData[] all;
}

/// <summary>
/// One line, in table order. talkerType 1 is the cat, 2 the visitor, anything else narration;
/// talkerIcon names the visitor's travel sprite.
/// </summary>
[System.Serializable]
public class HStoryData {
    public int travelId;
    public int storyId;
    public int talkerType;
    public string talkerIcon;
    public string talkerSpeak;
}

[System.Serializable]
public class HAllStoryData {
    public HStoryData[] all;
}

/// <summary>
/// travelId 0 means no trip; time is the start stamp; videoBuff the seconds taken off by videos;
/// storyId 0 not rolled yet, above 0 the story met, below 0 none; video the videos watched, or
/// int.MaxValue once no more are offered.
/// </summary>
[System.Serializable]
public class HTravelState {
    public int travelId;
    public int catId;
    public int time;
    public int videoBuff;
    public int storyId;
    public int video;
    public List<int> unlockTravels;
    public List<int> completeStories;
}

public class HTravelManager : Singleton<HTravelManager> {
    public HTravelManager() {
        _Init();
    }

    public event System.Action onStateUpdated;

    public HTravelData[] travels { get { return _travels; } }

    public HTravelState states { get { return _states; } }

    /// <summary>
    /// A story pays this many times the travel's noStoryHeart.
    /// </summary>
    private const int STORY_HEART_RATE = 2;
    private const int VIDEO_MAX_COUNT = 2;

    private HTravelData[] _travels;
    private HStoryData[] _stories;
    private HTravelState _states;

    private void _Init() {
        TextAsset ta = Resources.Load("Table/TravelData") as TextAsset;
        if (ta != null) {
            _travels = JsonUtility.FromJson<HAllTravelData>(ta.text).all;
        }
        ta = Resources.Load("Table/StoryData") as TextAsset;
        if (ta != null) {
            _stories = JsonUtility.FromJson<HAllStoryData>(ta.text).all;
        }
        string jsonString = PlayerPrefsManager.Travel;
        if (!string.IsNullOrEmpty(jsonString)) {
            _states = JsonUtility.FromJson<HTravelState>(jsonString);
        }
        // A new player has the first travel unlocked and no trip.
        if (_states == null) {
            _states = new HTravelState() {
                unlockTravels = new List<int>() { _travels[0].id },
                completeStories = new List<int>()
            };
        }
    }

    public HTravelData GetTravelData(int id) {
        return System.Array.Find(_travels, it => it.id == id);
    }

    /// <summary>
    /// The running trip's length: the travel's duration less the cat's tourBuff, e.g. 3600 s with
    /// tourBuff 100 gives 3240 s.
    /// </summary>
    public int GetTravelDuration() {
        HTravelData data = GetTravelData(_states.travelId);
        HApartmentCatData catData = Singleton<HApartmentManager>.Instance.GetApartmentCatData(_states.catId);
        return data.duration * (1000 - catData.tourBuff) / 1000;
    }

    /// <summary>
    /// The travel's story ids in table order.
    /// </summary>
    public List<int> GetTravelStory(int travelId) {
        List<int> list = new List<int>();
        for (int i = 0; i < _stories.Length; i++) {
            if (_stories[i].travelId == travelId && _stories[i].storyId > 0 && !list.Contains(_stories[i].storyId)) {
                list.Add(_stories[i].storyId);
            }
        }
        return list;
    }

    public int GetCompleteTravelStoryCount(int travelId) {
        return GetTravelStory(travelId).FindAll(it => _states.completeStories.Contains(it)).Count;
    }

    public HStoryData[] GetStoryTalk(int storyId) {
        return System.Array.FindAll(_stories, it => it.storyId == storyId);
    }

    /// <summary>
    /// One of the travel's asides at random, or an empty string when it has none.
    /// </summary>
    public string GetRandomAside(int travelId) {
        HStoryData[] asides = System.Array.FindAll(_stories, it => it.travelId == travelId && it.storyId == 0);
        if (asides.Length == 0) {
            return string.Empty;
        }
        return asides[Random.Range(0, asides.Length)].talkerSpeak;
    }

    /// <summary>
    /// Hearts for the finished trip: noStoryHeart, times STORY_HEART_RATE when a story was met,
    /// raised by the cat's heartBuff; e.g. 20 with a story and heartBuff 100 gives 44.
    /// </summary>
    public int CalcStoryReward() {
        HTravelData data = GetTravelData(_states.travelId);
        HApartmentCatData catData = Singleton<HApartmentManager>.Instance.GetApartmentCatData(_states.catId);
        int heart = data.noStoryHeart;
        if (_states.storyId > 0) {
            heart *= STORY_HEART_RATE;
        }
        return heart * (1000 + catData.heartBuff) / 1000;
    }

    /// <summary>
    /// With the cat's storyProbability the trip meets the travel's first story not yet completed;
    /// otherwise, or when every story is completed, it has none (-1).
    /// </summary>
    public void TriggerStory() {
        HApartmentCatData catData = Singleton<HApartmentManager>.Instance.GetApartmentCatData(_states.catId);
        int storyId = -1;
        if (Random.Range(0, 1000) < catData.storyProbability) {
            List<int> stories = GetTravelStory(_states.travelId);
            int index = stories.FindIndex(it => !_states.completeStories.Contains(it));
            if (index >= 0) {
                storyId = stories[index];
            }
        }
        _states.storyId = storyId;
        _RecordState();
    }

    /// <summary>
    /// Pays the hearts, keeps the story met as completed and ends the trip; returns the hearts.
    /// </summary>
    public int ReceiveStoryReward() {
        if (_states.travelId <= 0) {
            return 0;
        }
        int heart = CalcStoryReward();
        Singleton<HApartmentManager>.Instance.IncreaseHeart(heart);
        if (_states.storyId > 0 && !_states.completeStories.Contains(_states.storyId)) {
            _states.completeStories.Add(_states.storyId);
        }
        _states.travelId = 0;
        _states.catId = 0;
        _states.time = 0;
        _states.videoBuff = 0;
        _states.storyId = 0;
        _states.video = 0;
        _RecordState();
        return heart;
    }

    /// <summary>
    /// A video takes half of the time left off the trip; after VIDEO_MAX_COUNT videos none is
    /// offered.
    /// </summary>
    public void IncreaseVideoBuff() {
        int remain = _states.time + GetTravelDuration() - DateTimeUtil.FromDateTime(System.DateTime.Now) - _states.videoBuff;
        if (remain > 0) {
            _states.videoBuff += remain / 2;
        }
        _states.video += 1;
        if (_states.video >= VIDEO_MAX_COUNT) {
            _states.video = int.MaxValue;
        }
        _RecordState();
    }

    public void TriggerTravel(int travelId, int catId) {
        _states.travelId = travelId;
        _states.catId = catId;
        _states.time = DateTimeUtil.FromDateTime(System.DateTime.Now);
        _states.videoBuff = 0;
        _states.storyId = 0;
        _states.video = 0;
        _RecordState();
    }

    /// <summary>
    /// True when every story of the travel is completed; id 0 (no condition) counts as completed.
    /// </summary>
    public bool IsCompleted(int travelId) {
        if (travelId <= 0) {
            return true;
        }
        return GetCompleteTravelStoryCount(travelId) >= GetTravelStory(travelId).Count;
    }

    public void Unlock(int travelId) {
        if (!_states.unlockTravels.Contains(travelId)) {
            _states.unlockTravels.Add(travelId);
            _RecordState();
        }
    }

    private void _RecordState() {
        PlayerPrefsManager.Travel = JsonUtility.ToJson(_states);
        if (onStateUpdated != null) {
            onStateUpdated();
        }
    }
}
