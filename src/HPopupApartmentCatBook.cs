/*
 * Runs the photo book popup, which lists the cats each slot furniture piece can hold, one page at
 * a time. Show loads the slot furniture list into _slotFurnitures, picks the starting piece and page in
 * _CheckIndex, and draws with _UpdateContent. Clicks on the furniture menu, the page buttons, and
 * manager state updates while visible all redraw through that same method. The menu entries in
 * _furnitures are matched to _slotFurnitures by index. Closing during the book tutorial step moves the
 * tutorial on to the tour step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HPopupApartmentCatBook : HPopup
{
	public const string NAME = "PopupApartmentPhotoBook";

	[Serializable]
	public class FurnitureMenu
	{
		public Image imgItem;
		public Image imgIcon;
		public Image imgLock;
		public Image imgTip;
	}
	[SerializeField]
	private List<HApartmentCatElement>  _elements;
	[SerializeField]
	private GameObject                  _btnNext;
	[SerializeField]
	private GameObject                  _btnBack;
	[SerializeField]
	private GameObject                  _btnClose;
	[SerializeField]
	private Text                        _txtTitle;
	[SerializeField]
	private List<FurnitureMenu>         _furnitures;
	[SerializeField]
	private GameObject                  _tip;
	[SerializeField]
	private Text                        _txtTip;
	[SerializeField]
	private Color						_colorFurnitureSelected;

	/// <summary>
	/// Index of the menu entry that shows the tip mark. _CheckIndex sets it and every
	/// _UpdateContent resets it to -1 at the end, so the mark lasts for one draw.
	/// </summary>
	private int                         _furnitureTipIndex = -1;
	
	private HFurnitureData[]            _slotFurnitures;
	private int                         _furnitureIndex;
	private int                         _pageIndex;

	void Start()
	{
		EventTriggerListener.Get(_btnNext).onClick += _OnClickBtnNext;
		EventTriggerListener.Get(_btnBack).onClick += _OnClickBtnBack;
		EventTriggerListener.Get(_btnClose).onClick += _OnClickBtnClose;
		for (int i = 0; i < _furnitures.Count; i++)
		{
			EventTriggerListener.Get(_furnitures[i].imgItem.gameObject).onClick += _OnClickFurnitureItem;
		}

		Singleton<HApartmentManager>.Instance.onStateUpdated += Instance_onStateUpdated;
	}

	void OnDestroy()
	{
		Singleton<HApartmentManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
	}

	private void _OnClickFurnitureItem(GameObject go)
	{
		// Entries are matched by their item object; an unknown object falls back to the first
		// piece. Another piece starts on its first page.
		_furnitureIndex = _furnitures.FindIndex((it) => it.imgItem.gameObject == go);
		if (_furnitureIndex < 0)
		{
			_furnitureIndex = 0;
		}
		_pageIndex = 0;
		_UpdateContent();
	}

	private void Instance_onStateUpdated()
	{
		if (IsShow)
		{
			_UpdateContent();
		}
	}

	private void _OnClickBtnClose(GameObject go)
	{
		MoveOutScreen();
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

        if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment_Book))
        {
            Singleton<HSpecialTutorialManager>.Instance.Run(HSpecialTutorialStep.Apartment_Tour);
            Singleton<HSpecialTutorialManager>.Instance.Notify(HSpecialTutorialStep.Apartment_Tour);
        }
	}

	private void _OnClickBtnBack(GameObject go)
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		if (_pageIndex > 0)
		{
			_pageIndex--;
			_UpdateContent();
		}
	}

	private void _OnClickBtnNext(GameObject go)
	{
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
		// The last page is (cat count - 1) / elements per page. For example, 7 cats with 3
		// elements gives (7 - 1) / 3 = 2, so pages 0 to 2 exist.
		if (_pageIndex < (_slotFurnitures[_furnitureIndex].catIds.Length - 1) / _elements.Count)
		{
			_pageIndex++;
			_UpdateContent();
		}
	}

	
    public override void Show(object data)
    {
		// data must be a boxed int, and the cast throws on anything else. _slotFurnitures has to be loaded
		// before _CheckIndex searches it.
		int furnitureId = (int)data;
		_slotFurnitures = Singleton<HApartmentManager>.Instance.GetSlotFurnitures();

		MoveInScreen();
		_CheckIndex(furnitureId);
		_UpdateContent();
	}
	
	private void _CheckIndex(int furnitureId)
	{
		_furnitureTipIndex = -1;
		// id 不为0 则是从公寓过来的。
		_furnitureIndex = 0;
		// The stored tip cat id is read before RecordTipCatId runs, so the check below compares
		// against the value from before this opening.
		int tipCatId = Singleton<HApartmentManager>.Instance.states.tipCatId;
		int maxCatId = PlayerPrefsManager.MaxLevel;
		Singleton<HApartmentManager>.Instance.RecordTipCatId();
		// The tip search runs only for id 0, when the stored tip cat id is below the current max
		// level and no special tutorial is running. It picks the first owned piece whose cat list
		// holds the max level id and jumps to it.
		if (furnitureId == 0 && tipCatId < maxCatId && !Singleton<HSpecialTutorialManager>.Instance.IsRunning())
		{
			List<HFurnitureStateItem> allStates = Singleton<HApartmentManager>.Instance.furnituresState;
			for (int i = 0; i < allStates.Count; i++)
			{
				HFurnitureData data = Singleton<HApartmentManager>.Instance.GetFurnitureData(allStates[i].id);
				int index = Array.FindIndex(data.catIds, (id) => id == maxCatId);
				if (index >= 0)
				{
					// If that piece is not among the slot furnitures, the book falls back to the
					// first piece with no tip mark.
					_furnitureIndex = Array.FindIndex(_slotFurnitures, (it) => it.id == data.id);
					if(_furnitureIndex < 0)
					{
						_furnitureIndex = 0;
						_pageIndex = 0;
					}
					else
					{
						_furnitureTipIndex = _furnitureIndex;
						_pageIndex = index / _elements.Count;
					}
					return;
				}
			}
		}
		_furnitureIndex = Array.FindIndex(_slotFurnitures, (it) => it.id == furnitureId);
		if (_furnitureIndex < 0)
		{
			_furnitureIndex = 0;
		}
		_pageIndex = 0;
	}

	private void _UpdateContent()
	{
		for (int i = 0; i < _furnitures.Count; i++)
		{
			HFurnitureStateItem state = Singleton<HApartmentManager>.Instance.GetFurnitureState(_slotFurnitures[i].id);

			// Each menu entry reads _slotFurnitures at the same index, so _slotFurnitures needs at least as many entries
			// as the menu. Owned pieces with an ace above 0 show their ace icon.
			_furnitures[i].imgIcon.sprite = SingletonMono<AllOtherSprite>.Instance.GetFurnitureIconSprite(state != null && state.ace > 0 ? _slotFurnitures[i].aceIcon : _slotFurnitures[i].icon);
			_furnitures[i].imgLock.enabled = state == null ;
			_furnitures[i].imgItem.color = _furnitureIndex == i ? _colorFurnitureSelected : Color.white;
			
			Color color = Color.white;
			// Selected entry: full alpha and 1.1 scale. Owned entry: alpha 0.6. Locked entry:
			// alpha 0.2.
			if (_furnitureIndex == i)
			{
				color.a = 1;
				_furnitures[i].imgItem.transform.localScale = Vector3.one * 1.1f;
			}
			else if (state != null)
			{
				color.a = 0.6f;
				_furnitures[i].imgItem.transform.localScale = Vector3.one;
			}
			else
			{
				color.a = 0.2f;
				_furnitures[i].imgItem.transform.localScale = Vector3.one;
			}
			_furnitures[i].imgIcon.color = color;
			
			_furnitures[i].imgTip.enabled = _furnitureTipIndex == i;
		}

		int[] catIds = _slotFurnitures[_furnitureIndex].catIds;

		// Ids are sorted ascending so each page lists cats in id order. The element number passed
		// below is the 1-based position in that order.
		Array.Sort(catIds);
		for (int i = 0; i < _elements.Count; i++)
		{
			// For example, page 1 with 3 elements covers cat indices 3 to 5; slots past the end of
			// the list are hidden.
			int catIndex = _pageIndex * _elements.Count + i;
			if (catIndex < catIds.Length)
			{
				_elements[i].UpdateContent(_slotFurnitures[_furnitureIndex].id, Singleton<HApartmentManager>.Instance.GetApartmentCatData(catIds[catIndex]), catIndex + 1, _furnitureTipIndex >= 0);
				_elements[i].gameObject.SetActive(true);
			}
			else
			{
				_elements[i].gameObject.SetActive(false);
			}
		}

		_btnBack.SetActive(_pageIndex > 0);
		_btnNext.SetActive(_pageIndex < (catIds.Length- 1) / _elements.Count);
		_txtTitle.text = HLocalizationManager.Localize("apartment_cat_book_title",
			Singleton<HApartmentManager>.Instance.GetCheckedInCount(),
			Singleton<HApartmentManager>.Instance.GetCanCheckInCount());
		HFurnitureStateItem furnitureState = Singleton<HApartmentManager>.Instance.GetFurnitureState(_slotFurnitures[_furnitureIndex].id);
		// The unlock tip shows only while the selected piece is not owned.
		_tip.SetActive(furnitureState == null);
		_txtTip.text = HLocalizationManager.Localize("apartment_book_unlock_tip", _slotFurnitures[_furnitureIndex].name);

		// During the book tutorial, the hand points at the close button once the selected piece
		// has a resident cat, and otherwise (an unowned piece too) at the first cat entry.
		if (Singleton<HSpecialTutorialManager>.Instance.IsRunning(HSpecialTutorialStep.Apartment_Book))
		{
			HFurnitureStateItem state = Singleton<HApartmentManager>.Instance.GetFurnitureState(_slotFurnitures[_furnitureIndex].id);
			if (state != null && state.catId > 0)
			{
				PopupSpecialTutorial.Instance.ShowHand(_btnClose, new Vector3(60, -80));
			}
			else
			{
				PopupSpecialTutorial.Instance.ShowHand(_elements[0].gameObject, new Vector3(100, -50));
			}
		}

		_furnitureTipIndex = -1;
	}
}
