/*
 * Loads the achievement table from a JSON text resource once, at construction, and answers per-ID
 * queries for four name texts, a description text, four Times values and four Award values. Text
 * fields hold localization IDs, which LocaliztionManager turns into display strings for the
 * current language. Every accessor serves stage 1 only; any other stage, or an ID not in the
 * table, yields an empty string or 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : Singleton<AchievementManager>
{
	Dictionary<int, AchievementData> AchievementTable = new Dictionary<int, AchievementData> ();

	public AchievementManager ()
	{
		SetTable (1, out AchievementTable);
	}
	/// <summary>
	/// Builds a new dictionary from the resource named by stage: stage 1 reads
	/// "Table/AchievementData", stage 2 reads "Table/AchievementData2", and so on. If the resource
	/// is missing, the table stays empty and every accessor falls back to its default. A repeated
	/// ID in the JSON makes Dictionary.Add throw.
	/// </summary>
	void SetTable(int stage, out Dictionary<int, AchievementData> table)
	{
		var resourceStage = stage == 1 ? string.Empty : stage.ToString ();
		var asset = Resources.Load("Table/AchievementData" + resourceStage) as TextAsset;
		table = new Dictionary<int, AchievementData> ();
		if (asset != null) {
			var allList = JsonUtility.FromJson<AllAchievementData>(asset.text);
			for (int i = 0; i < allList.AchievementData.Length; i++) {
				table.Add (allList.AchievementData[i].ID, allList.AchievementData[i]);
			}
		}
	}

	/// <summary>
	/// Stage is checked before the ID, so a stage other than 1 returns an empty string even for a
	/// known ID. Name2, Name3, Name4 and Info follow the same pattern with their own field.
	/// </summary>
	public string Name1(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return string.Empty;
			}
			return LocaliztionManager.Instance.LocaliztionText (AchievementTable [id].Name1);
		} else {
			return string.Empty;
		}
	}

	public string Name2(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return string.Empty;
			}
			return LocaliztionManager.Instance.LocaliztionText (AchievementTable [id].Name2);
		} else {
			return string.Empty;
		}
	}

	public string Name3(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return string.Empty;
			}
			return LocaliztionManager.Instance.LocaliztionText (AchievementTable [id].Name3);
		} else {
			return string.Empty;
		}
	}

	public string Name4(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return string.Empty;
			}
			return LocaliztionManager.Instance.LocaliztionText (AchievementTable [id].Name4);
		} else {
			return string.Empty;
		}
	}

	public string Info(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return string.Empty;
			}
			return LocaliztionManager.Instance.LocaliztionText (AchievementTable [id].Info);
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns the stored count without localization. The default of 0 covers both an unknown ID
	/// and a stage other than 1, so callers cannot tell either case from a stored zero.
	/// </summary>
	public int Times1(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return 0;
			}
			return AchievementTable [id].Times1;
		} else {
			return 0;
		}
	}

	public int Times2(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return 0;
			}
			return AchievementTable [id].Times2;
		} else {
			return 0;
		}
	}

	public int Times3(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return 0;
			}
			return AchievementTable [id].Times3;
		} else {
			return 0;
		}
	}

	public int Times4(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return 0;
			}
			return AchievementTable [id].Times4;
		} else {
			return 0;
		}
	}

	public int Award1(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return 0;
			}
			return AchievementTable [id].Award1;
		} else {
			return 0;
		}
	}

	public int Award2(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return 0;
			}
			return AchievementTable [id].Award2;
		} else {
			return 0;
		}
	}

	public int Award3(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return 0;
			}
			return AchievementTable [id].Award3;
		} else {
			return 0;
		}
	}

	public int Award4(int id, int stage)
	{
		if (stage == 1) {
			if (!AchievementTable.ContainsKey (id)) {
				return 0;
			}
			return AchievementTable [id].Award4;
		} else {
			return 0;
		}
	}
}
