/*
 * Maps numeric text IDs to per-language strings loaded from "Table/LocalizationData" and returns
 * either the string for the language saved in PlayerPrefsManager.NowLanguage or the string for a
 * fixed language. It also keeps a static list of TextLocalization objects, added and removed
 * through AddTextLocalization and RemoveTextLocalization, so ChangeLanguage can refresh each
 * listed one. The table is static and is filled by the constructor. Each lookup first calls
 * CheckLoad, which reloads the table when it is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocaliztionManager : Singleton<LocaliztionManager>
{
	/// <summary>
	/// Shared across instances because it is static. A repeated ID, whether within one file or from
	/// a second load into a filled table, makes Add throw.
	/// </summary>
	private static Dictionary<uint, Localiztion> LocalizationTable = new Dictionary<uint, Localiztion> ();
	private static List<TextLocalization> TextLocalizationList = new List<TextLocalization> ();
    
    /// <summary>
    /// 构造函数
    /// </summary>
    public LocaliztionManager()
    {
	    LoadLocaliztionTextAsset ();
	}

	/// <summary>
	/// 读取全部文本
	/// </summary>
	void LoadLocaliztionTextAsset()
	{
		// When the resource is missing, nothing is added; the table stays empty, so CheckLoad
		// tries again on the next lookup.
		var asset = Resources.Load ("Table/LocalizationData") as TextAsset;
		if (asset != null) {
			var allLocaliztion = JsonUtility.FromJson<AllLocaliztion> (asset.text);
			foreach (var item in allLocaliztion.LocaliztionData) {
				LocalizationTable.Add (item.ID, item);
			}
		}
	}

    /// <summary>
    /// 多语言读表重载,防止读表不成功
    /// </summary>
    private void CheckLoad()
    {
	    if (LocalizationTable.Count <= 0)
	    {
		    LoadLocaliztionTextAsset();
	    }
    }
	/// <summary>
	/// Every language field of the row must be non-null, not just the active one; if any is null,
	/// the result is empty. The saved language code must exactly match one of the nine case labels,
	/// or the result is empty as well. The literal marker "[r]" becomes a newline.
	/// </summary>
	public string LocaliztionText(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
        
		if (LocalizationTable [id].EN == null) {
			return string.Empty;
		}
		if (LocalizationTable [id].ES == null) {
			return string.Empty;
		}
		if (LocalizationTable [id].ZH_TW == null) {
			return string.Empty;
		}
		if (LocalizationTable [id].ZH_CH == null) {
			return string.Empty;
		}
		if (LocalizationTable [id].JA == null) {
			return string.Empty;
		}
		if (LocalizationTable [id].KO == null) {
			return string.Empty;
		}
		if (LocalizationTable [id].DE == null) {
			return string.Empty;
		}
		if (LocalizationTable [id].FR == null) {
			return string.Empty;
		}
		if (LocalizationTable [id].IT == null) {
			return string.Empty;
		}
		switch (PlayerPrefsManager.NowLanguage) 
		{
		case "EN":
			return LocalizationTable [id].EN.Replace ("[r]", "\n");
		case "ES":
			return LocalizationTable [id].ES.Replace ("[r]", "\n");
		case "ZH_TW":
			return LocalizationTable [id].ZH_TW.Replace ("[r]", "\n");
		case "ZH_CH":
			return LocalizationTable [id].ZH_CH.Replace ("[r]", "\n");
		case "JA":
			return LocalizationTable [id].JA.Replace ("[r]", "\n");
		case "KO":
			return LocalizationTable [id].KO.Replace ("[r]", "\n");
		case "DE":
			return LocalizationTable [id].DE.Replace ("[r]", "\n");
		case "FR":
			return LocalizationTable [id].FR.Replace ("[r]", "\n");
		case "IT":
			return LocalizationTable [id].IT.Replace ("[r]", "\n");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// The per-language variants check only their own field, so they can return text where
	/// LocaliztionText would return empty for the same ID.
	/// </summary>
	public string TextEN(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
		if (LocalizationTable [id].EN == null) {
			return string.Empty;
		}
		return LocalizationTable [id].EN.Replace ("[r]", "\n");
	}

	public string TextES(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
		if (LocalizationTable [id].ES == null) {
			return string.Empty;
		}
		return LocalizationTable [id].ES.Replace ("[r]", "\n");
	}

	public string TextZH_TW(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
		if (LocalizationTable [id].ZH_TW == null) {
			return string.Empty;
		}
		return LocalizationTable [id].ZH_TW.Replace ("[r]", "\n");
	}

	public string TextZH_CH(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
		if (LocalizationTable [id].ZH_CH == null) {
			return string.Empty;
		}
		return LocalizationTable [id].ZH_CH.Replace ("[r]", "\n");
	}

	public string TextJA(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
		if (LocalizationTable [id].JA == null) {
			return string.Empty;
		}
		return LocalizationTable [id].JA.Replace ("[r]", "\n");
	}

	public string TextKO(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
		if (LocalizationTable [id].KO == null) {
			return string.Empty;
		}
		return LocalizationTable [id].KO.Replace ("[r]", "\n");
	}

	public string TextDE(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
		if (LocalizationTable [id].DE == null) {
			return string.Empty;
		}
		return LocalizationTable [id].DE.Replace ("[r]", "\n");
	}

	public string TextFR(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
		if (LocalizationTable [id].FR == null) {
			return string.Empty;
		}
		return LocalizationTable [id].FR.Replace ("[r]", "\n");
	}

	public string TextIT(uint id)
	{
		CheckLoad ();
		if (!LocalizationTable.ContainsKey (id)) {
			return string.Empty;
		}
		if (LocalizationTable [id].IT == null) {
			return string.Empty;
		}
		return LocalizationTable [id].IT.Replace ("[r]", "\n");
	}

	/// <summary>
	/// The list is static and allows duplicates, so adding the same object twice makes
	/// ChangeLanguage refresh it twice.
	/// </summary>
	public static void AddTextLocalization(TextLocalization textlocalization){
		TextLocalizationList.Add (textlocalization);

	}

	public static void RemoveTextLocalization(TextLocalization textlocalization){
		TextLocalizationList.Remove (textlocalization);
	}

	/// <summary>
	/// Saves the language, then pushes it to every registered TextLocalization so visible texts
	/// refresh at once. A TextLocalization leaves the list when it is destroyed.
	/// </summary>
	public static void ChangeLanguage(Language language){
		// The language is stored as its enum member name, which is the value LocaliztionText
		// compares against its case labels.
		PlayerPrefsManager.NowLanguage=language.ToString();
		if (TextLocalizationList.Count > 0) {
			// Each object gets LanguageCheck set first and then resolves its own ID again.
			for (int i = 0; i < TextLocalizationList.Count; i++) {
				TextLocalizationList [i].LanguageCheck = language;
				TextLocalizationList [i].SetLocalization (TextLocalizationList [i].ID);
			}
		}
	}

}
