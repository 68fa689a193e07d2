/*
 * Holds the ornament definitions from "Table/OrnamentData" and the player's owned counts, which
 * are saved as JSON in PlayerPrefsManager.Ornament. Owned counts become levels through
 * LevelCountMap. A level times the ornament's ratio gives its bonus, and GetRatioByCat sums these
 * bonuses per cat for CatManager.Earn. ReceiveOrnament changes ownership, saves it, raises
 * onOrnamentUpdated and sends a tracking event.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class OwnedOrnament 
{
	public int id;
	public int totalCount;

	/// <summary>
	/// Spends totalCount against LevelCountMap step by step. With {1,2,3,4,5}, a total of 4 pays 1,
	/// then 2, and leaves 1, which is under 3, so the level is 2. The loop stops at this ornament's
	/// MaxLevel, so a rare ornament (max 3) with a total of 6 or more returns 3.
	/// </summary>
	public int GetLevel() {
		var count = totalCount;
		var levelMap = OrnamentManager.LevelCountMap;
		for (var i = 0; i < OrnamentManager.Instance.MaxLevel(id); i++) {
			if (count < levelMap[i]) {
				return i;				
			}
			count -= levelMap[i];
		}
		return OrnamentManager.Instance.MaxLevel(id);
	}

	/// <summary>
	/// Returns the progress left inside the current level using the same subtraction, but it walks
	/// the whole map regardless of max level. A total of 4 gives 1, and a total of 15 or more gives
	/// 0.
	/// </summary>
	public int GetCount() {
		int count = totalCount;
		var levelMap = OrnamentManager.LevelCountMap;
		for (int i = 0; i < levelMap.Length; i++) {
			if (count < levelMap[i]) {
				return count;				
			}
			count -= levelMap[i];
		}
		return 0;
	}
}


[Serializable]
public class AllOwnedOrnament 
{
	public List<OwnedOrnament> all;
}


public class OrnamentManager : Singleton<OrnamentManager>
{
	/// <summary>
	/// Item i is the number of copies needed to go from level i to level i + 1; GetLevel and
	/// GetCount both walk this array.
	/// </summary>
	public static int[] LevelCountMap = new int[] {1, 2, 3, 4, 5};

	AllOwnedOrnament _ownList;
	List<int> _ornamentIds = new List<int>();
	Dictionary<int, OrnamentData> _ornaments = new Dictionary<int, OrnamentData>();
	List<int> _catIds = new List<int>();
	Dictionary<int, List<int>> _catOrnaments = new Dictionary<int, List<int>>();

	public event Action onOrnamentUpdated;

	public List<int> ornamentIds { get { return _ornamentIds; } }
	public List<int> catIds { get { return _catIds; } }


	public OrnamentManager()
	{
		_Init();
	}

	public int MaxLevel(int id) {
		return MaxLevelByRare (GetOrnament (id).rare);
	}

	public int MaxLevelByRare(int rare) {
		return rare > 0 ? 3 : 5;
	}

	void _Init()
	{
		var table = Resources.Load("Table/OrnamentData") as TextAsset;
		if (table != null)
		{
			foreach (var item in JsonUtility.FromJson<AllOrnamentData>(table.text).all)
			{
				_ornamentIds.Add(item.id);
				_ornaments.Add(item.id, item);
				if (!_catIds.Contains(item.catId))
				{
					_catIds.Add(item.catId);
				}
				if (!_catOrnaments.ContainsKey(item.catId))
				{
					_catOrnaments.Add(item.catId, new List<int>());
				}
				_catOrnaments[item.catId].Add(item.id);
			}
            _catIds.Sort();
		}

		// When nothing is saved, or the saved text parses to null, a new empty list is used
		// instead, so _ownList is never null after _Init.
		var ownStr = PlayerPrefsManager.Ornament;
		if (!string.IsNullOrEmpty(ownStr))
		{
			_ownList = JsonUtility.FromJson<AllOwnedOrnament>(ownStr);
		}
		if (_ownList == null)
		{
			_ownList = new AllOwnedOrnament() { all = new List<OwnedOrnament>() };
		}
	}

	public void ReceiveOrnament(int id, int count = 1)
	{
		var ownOrnament = GetOwnedOrnament(id);
		if (ownOrnament != null)
		{
			ownOrnament.totalCount += count;
		}
		else
		{
			ownOrnament = new OwnedOrnament() { id = id, totalCount = count };
			_ownList.all.Add(ownOrnament);
		}
		PlayerPrefsManager.Ornament = JsonUtility.ToJson(_ownList);
		if (onOrnamentUpdated != null)
		{
			onOrnamentUpdated();
		}
        TrackUtil.CustomEvent("accessories_claim", string.Empty, string.Empty, string.Empty);
	}

	public OrnamentData GetOrnament(int id)
	{
		if (_ornaments.ContainsKey(id))
		{
			return _ornaments[id];
		}
		return new OrnamentData();
	}

	public List<int> GetCatOrnament(int catId)
	{
		if (_catOrnaments.ContainsKey(catId))
		{
			return _catOrnaments[catId];
		}
		return null;
	}

	public List<int> GetHasOrnamentCats()
	{
		var ids = new List<int>(_catOrnaments.Keys);
		ids.Sort();
		return ids;
	}

	public OwnedOrnament GetOwnedOrnament(int id)
	{
		return _ownList.all.Find(it => it.id == id);
	}

	public bool IsOwned(int id)
	{
		return _ownList.all.Exists(it => it.id == id);
	}

	public bool CanUpgrade(int id)
	{
		var owned = GetOwnedOrnament(id);
		if (owned == null || owned.GetLevel() < Instance.MaxLevel(id) ) {
			return true;
		}
		return false;
	}

	public bool IsCanUpgradeOrnaments() {
		// Only ornaments whose catId is at most PlayerPrefsManager.MaxLevel count, and an ornament
		// not owned yet counts as upgradeable.
		return ornamentIds.Exists(it => GetOrnament(it).catId <= PlayerPrefsManager.MaxLevel && CanUpgrade(it));
	}

	public List<int> GetCanUpgradeOrnaments() {
		return ornamentIds.FindAll(it => GetOrnament(it).catId <= PlayerPrefsManager.MaxLevel && CanUpgrade(it));
	}

	public int RandomCanUpgradeOrnament()
	{
		var canUpgradeOrnaments = GetCanUpgradeOrnaments();
		var rareIds = canUpgradeOrnaments.FindAll(it => GetOrnament(it).rare > 0);
		var normalIds = canUpgradeOrnaments.FindAll(it => GetOrnament(it).rare == 0);
		if (rareIds.Count > 0 && normalIds.Count > 0)
		{
			// Random.Range(0f, 1f) * 7 falls under 2 with a probability of about 2/7, so when both
			// kinds are available a rare ornament is picked about 2 times in 7. Otherwise the pick
			// is uniform over whatever is available, and the result is 0 when nothing is.
			if (UnityEngine.Random.Range(0f, 1f) * (5f + 2f) < 2)
			{
				var idx = UnityEngine.Random.Range(0, rareIds.Count);
				return rareIds[idx];
			}
			else
			{
				var idx = UnityEngine.Random.Range(0, normalIds.Count);
				return normalIds[idx];
			}
		}
		else if (canUpgradeOrnaments.Count > 0)
		{
			var idx = UnityEngine.Random.Range(0, canUpgradeOrnaments.Count);
			return canUpgradeOrnaments[idx];
		}
		return 0;
	}

	public int GetRatio(int id)
	{
		var owned = GetOwnedOrnament(id);
		if (owned != null)
		{
			return owned.GetLevel() * GetOrnament(id).ratio;
		}
		return 0;
	}

	public int GetRatioByCat(int catId)
	{
		var ornamentIds = GetCatOrnament(catId);
		if (ornamentIds == null) return 0;
		int ret = 0;
		for (int i = 0; i < ornamentIds.Count; i++) {
			ret += GetRatio(ornamentIds[i]);
		}
		return ret;
	}
}
