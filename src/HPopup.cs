/*
 * A Popup that registers itself with PopupManager in Awake, under its GameObject's name.
 * Subclasses override the empty Show and Hide.
 */
using UnityEngine;

public class HPopup : Popup
{
	private string _popupName;

	public string popupName => _popupName;

	private void Awake()
	{
		_popupName = base.gameObject.name;
		SingletonMono<PopupManager>.Instance.RegisterHPopup(this);
	}

	public virtual void Show(object data)
	{
	}

	public virtual void Hide()
	{
	}

	/// <summary>
	/// Shows and raises the popup like MoveInScreen but leaves IsShow unchanged.
	/// </summary>
	protected void _OnlyMoveInScreen()
	{
		MainGroup.SetActive(value: true);
		base.ThisRectTransform.SetAsLastSibling();
	}
}
