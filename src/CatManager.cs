/*
 * Loads the cat table from "Table/CatData" at construction and answers per-ID lookups for name,
 * earnings and cost, serving stage 1 only.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatManager : Singleton<CatManager>
{
	Dictionary<int, CatData> CatTable = new Dictionary<int, CatData> ();

	public CatManager ()
	{
		SetTable (1, out CatTable);
	}
	void SetTable(int stage, out Dictionary<int, CatData> table)
	{
		var resourceStage = stage == 1 ? string.Empty : stage.ToString ();
		var asset = Resources.Load("Table/CatData" + resourceStage) as TextAsset;
		table = new Dictionary<int, CatData> ();
		if (asset != null) {
			var allList = JsonUtility.FromJson<AllCatData>(asset.text);
			for (int i = 0; i < allList.CatData.Length; i++) {
				table.Add (allList.CatData[i].ID, allList.CatData[i]);
			}
		}
	}

	public string Name(int id, int stage)
	{
		if (stage == 1) {
			if (!CatTable.ContainsKey (id)) {
				return string.Empty;
			}
			return LocaliztionManager.Instance.LocaliztionText (CatTable [id].Name);
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Scales the table's Earn by this cat's summed ornament ratio, counted in thousandths. For
	/// example, Earn 50 with ratio 200 gives 50 * 1200 / 1000 = 60. Because original is a float,
	/// the division keeps its fraction.
	/// </summary>
	public float Earn(int id, int stage)
	{
		if (stage == 1) {
			if (!CatTable.ContainsKey (id)) {
				return 0f;
			}
			float original = CatTable [id].Earn;
			var ratio = OrnamentManager.Instance.GetRatioByCat(id);
			original = original * (1000 + ratio) / 1000f;
			return original;
		} else {
			return 0f;
		}
	}

    public float Cost(int id, int stage)
	{
		if (stage == 1) {
			if (!CatTable.ContainsKey (id)) {
				return 0;
			}
			return CatTable [id].Cost;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Returns the row count minus one, so a table of 10 cats gives 9 and an empty table gives -1.
	/// </summary>
	public int Max(int stage)
	{
		if (stage == 1) {
			return CatTable.Count - 1;
		} else {
			return 0;
		}
	}
}
