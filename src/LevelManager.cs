/*
 * Loads level rows keyed by their Level field from "Table/LevelData" and answers experience
 * queries for stage 1 only.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : Singleton<LevelManager>
{
	Dictionary<int, LevelData> LevelTable = new Dictionary<int, LevelData> ();

	public LevelManager ()
	{
		SetTable (1, out LevelTable);
	}
	void SetTable(int stage, out Dictionary<int, LevelData> table)
	{
		var resourceStage = stage == 1 ? string.Empty : stage.ToString ();
		var asset = Resources.Load("Table/LevelData" + resourceStage) as TextAsset;
		table = new Dictionary<int, LevelData> ();
		if (asset != null) {
			var allList = JsonUtility.FromJson<AllLevelData>(asset.text);
			for (int i = 0; i < allList.LevelData.Length; i++) {
				table.Add (allList.LevelData[i].Level, allList.LevelData[i]);
			}
		}
	}

	/// <summary>
	/// Looks up the row for the next level. For example, Exp(3, 1) returns the Exp of level 4, and
	/// the result is 0 once level + 1 is not in the table.
	/// </summary>
	public int Exp(int level, int stage)
	{
		if (stage == 1) {
			if (!LevelTable.ContainsKey (level + 1)) {
				return 0;
			}
			return LevelTable [level + 1].Exp;
		} else {
			return 0;
		}
	}

	public int MaxLevel(int stage)
	{
		if (stage == 1) {
			return LevelTable.Count;
		} else {
			return 0;
		}
	}
}
