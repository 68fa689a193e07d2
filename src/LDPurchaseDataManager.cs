/*
 * Loads per-level purchase values from a JSON TextAsset in Resources into a dictionary keyed by
 * level, once, when the singleton is built. Lookups return 0 for stages other than 1 and for
 * unknown levels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LDPurchaseDataManager : Singleton<LDPurchaseDataManager> {
    Dictionary<int, PriceData> PurchasePirceDic = new Dictionary<int, PriceData>();
    public LDPurchaseDataManager() {
        SetTable(1, out PurchasePirceDic);
    }

    void SetTable(int stage, out Dictionary<int, PriceData> table) {
        string sheet = stage == 1 ? string.Empty : stage.ToString();    //Sheet1預設不掛數值

        TextAsset asset = Resources.Load("Table/PrironorPurchaseData" + sheet) as TextAsset;
        // The table starts empty, so a missing asset leaves every lookup at 0.
        table = new Dictionary<int, PriceData>();
        if (asset != null) {
            AllPriceData data =JsonUtility.FromJson<AllPriceData>(asset.text);
            for (int i = 0; i < data.PriceData.Length; i++) {
                // Dictionary.Add throws on a repeated Level in the data.
                table.Add(data.PriceData[i].Level, data.PriceData[i]);
            }
        }

        Debug.Log("++++" + table.ToString());
    }

    /// <summary>
    /// Reads only the stage-1 table.
    /// </summary>
    public float UpgradeBox(int level, int stage) {
        if (stage == 1) {
            if (!PurchasePirceDic.ContainsKey(level)) {
                return 0;
            }
            return PurchasePirceDic[level].UpgradeBox;
        }
        return 0;
    }

    public float SpawnTime(int level, int stage) {
        if (stage == 1) {
            if (!PurchasePirceDic.ContainsKey(level)) {
                return 0;
            }
            return PurchasePirceDic[level].SpawnTime;
        }
        return 0;
    }
}
