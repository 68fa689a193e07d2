using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hand pointing at the next thing to tap, with an optional tip. Not one of PopupManager's
/// pages, so it never blocks the board.
/// </summary>
public class PopupSpecialTutorial : Popup
{
	public static PopupSpecialTutorial Instance { get; set; }

	[SerializeField] private RectTransform _hand;
	[SerializeField] private GameObject _mask;
	[SerializeField] private GameObject _tip;
	[SerializeField] private Text _txtTip;

	private void Awake()
	{
		Instance = this;
	}

	public void ShowHand(GameObject target, Vector3 offset, string tipKey = null, bool showMask = true, Vector3 tipOffset = default(Vector3))
	{
		MoveInScreen();
		_hand.position = target.transform.position + offset;
		_mask.SetActive(showMask);
		_tip.SetActive(tipKey != null);
		if (tipKey != null)
		{
			_txtTip.text = HLocalizationManager.Localize(tipKey);
			_tip.transform.position = _hand.position + tipOffset;
		}
	}

	public void Close()
	{
		MoveOutScreen();
	}
}
