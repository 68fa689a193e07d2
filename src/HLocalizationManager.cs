/*
 * Loads a string-to-string map from "Table/HLocalizationCN" with LitJson and looks keys up,
 * returning the key itself when it is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class HLocalizationManager : Singleton<HLocalizationManager>
{
	private Dictionary<string, string> _all;

	public HLocalizationManager()
	{
		_Init();
	}

	void _Init()
	{
		var table = Resources.Load("Table/HLocalizationCN") as TextAsset;
		_all = JsonMapper.ToObject<Dictionary<string, string>> (table.text);
	}

	public string Get(string key)
	{
		if (_all != null && _all.ContainsKey(key))
		{
			return _all[key];
		}
		return key;
	}

	/// <summary>
	/// The looked-up text, or the key itself when it is missing, becomes the format string for
	/// args.
	/// </summary>
	public string Get(string key, params object[] args)
	{
		return string.Format(Get(key), args);
	}

	public static string Localize(string key)
	{
		return Instance.Get (key);
	}

	public static string Localize(string key, params object[] args)
	{
		return Instance.Get(key, args);
	}
}
