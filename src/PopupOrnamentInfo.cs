/*
 * Fills in and shows a detail popup for one ornament. ShowOrnamentInfo first reads the ornament's
 * static data and the player's owned progress from OrnamentManager, then sets the art, the
 * description and the level, and only then slides the popup in through the Popup base. The close
 * button is wired once in Start and hides the popup again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupOrnamentInfo : Popup
{
	[SerializeField]
	private Image _imgOrnament;

	[SerializeField]
	private Image _imgOrnamentBG;

	[SerializeField]
	private Image _imgRare;

	[SerializeField]
	private Image _imgCat;

	[SerializeField]
	private Text _txtDesc;

	[SerializeField]
	private Slider _slider;

	[SerializeField]
	private Text _txtLevel;

	[SerializeField]
	private Text _txtProgress;

	[SerializeField]
	private GameObject _btnClose;

	[SerializeField]
	private Sprite[] _spOrnamentBG;

	private void Start()
	{
		EventTriggerListener.Get(_btnClose).onClick += _OnClickBtnClose;
	}

	private void _OnClickBtnClose(GameObject go)
	{
		MoveOutScreen();
	}

	public void ShowOrnamentInfo(int id)
	{
		_UpdateContent(id);
		MoveInScreen();
	}

	private void _UpdateContent(int id)
	{
		OrnamentData ornament = Singleton<OrnamentManager>.Instance.GetOrnament(id);
		OwnedOrnament ownedOrnament = Singleton<OrnamentManager>.Instance.GetOwnedOrnament(id);
		// A rare value above zero picks the second background sprite and also turns on the rare
		// badge, so the two always agree.
		_imgOrnamentBG.sprite = ((ornament.rare <= 0) ? _spOrnamentBG[0] : _spOrnamentBG[1]);
		_imgOrnament.sprite = SingletonMono<AllCatSprite>.Instance.GetOrnamentIconSprite(ornament.icon);
		_imgRare.enabled = ornament.rare > 0;
		_imgCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(ornament.catId);
		_txtDesc.text = HLocalizationManager.Localize("ornament_ratio_content", SystemTools.PercentStr(Singleton<OrnamentManager>.Instance.GetRatio(id), 10));
		int level = ownedOrnament.GetLevel();
		_txtLevel.text = level.ToString();
		// At or above the max level the bar is pinned full with a max label; otherwise the fill is
		// owned count over LevelCountMap[level], e.g. 3 of 10 gives 0.3 and the text shows both
		// numbers.
		if (level >= Singleton<OrnamentManager>.Instance.MaxLevel(id))
		{
			_slider.value = 1f;
			_txtProgress.text = HLocalizationManager.Localize("ornament_level_max");
		}
		else
		{
			int count = ownedOrnament.GetCount();
			_slider.value = (float)count / OrnamentManager.LevelCountMap[level];
			_txtProgress.text = HLocalizationManager.Localize("ornament_level_progress", count, OrnamentManager.LevelCountMap[level]);
		}
	}
}
