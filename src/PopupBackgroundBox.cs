/*
 * Lists HBGManager's backgrounds, one row each. A tap on a usable background switches to it; a
 * tap on a locked one plays the SummerBackground video and unlocks it (for the three days
 * HBGManager gives). Opening the page marks every background as looked at, which clears the red
 * dot on PageClick's background button.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupBackgroundBox : Popup
{
	[SerializeField]
	private GameObject ButtonClose;

	/// <summary>
	/// Row template, cloned once a background under ItemParent; it needs the children Lock and
	/// Selected (GameObjects), and a tap on the row acts.
	/// </summary>
	[SerializeField]
	private GameObject ItemTemplate;

	[SerializeField]
	private Transform ItemParent;

	private List<GameObject> _items = new List<GameObject>();

	private void Start()
	{
		AddClickEvent(ButtonClose, OnClickEvent);
	}

	public void Show()
	{
		MoveInScreen();
		Singleton<HBGManager>.Instance.TryChangeLookedMaxIndex(Singleton<HBGManager>.Instance.types.Length - 1);
		_UpdateContent();
	}

	private void OnClickEvent(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals(ButtonClose))
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			MoveOutScreen();
		}
	}

	private void _OnClickItem(GameObject gameObjectClick)
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		int index = _items.IndexOf(gameObjectClick);
		if (Singleton<HBGManager>.Instance.IsBackgroundEnable(index))
		{
			Singleton<HBGManager>.Instance.ChangeBackground(index);
			_UpdateContent();
		}
		else
		{
			PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.SummerBackground, delegate
			{
				Singleton<HBGManager>.Instance.ReceiveBackground(index);
				_UpdateContent();
			});
		}
	}

	private void _UpdateContent()
	{
		if (_items.Count == 0)
		{
			ItemTemplate.SetActive(false);
			for (int i = 0; i < Singleton<HBGManager>.Instance.types.Length; i++)
			{
				GameObject item = Object.Instantiate(ItemTemplate, ItemParent);
				item.name = "Background_" + Singleton<HBGManager>.Instance.types[i];
				item.SetActive(true);
				AddClickEvent(item, _OnClickItem);
				_items.Add(item);
			}
		}
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].transform.Find("Lock").gameObject.SetActive(!Singleton<HBGManager>.Instance.IsBackgroundEnable(i));
			_items[i].transform.Find("Selected").gameObject.SetActive(Singleton<HBGManager>.Instance.GetCurrentBackground() == i);
		}
	}
}
