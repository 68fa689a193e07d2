/*
 * Base for the game's popups. Showing turns MainGroup on and moves the popup to the last sibling,
 * so it draws above its siblings; hiding turns MainGroup off. IsShow tracks which state the popup
 * is in. The helpers subscribe button events through EventTriggerListener.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
	[SerializeField]
	protected GameObject MainGroup;

	[SerializeField]
	protected RectTransform ThisRectTransform;

	public bool IsShow { get; protected set; }

	protected void AddClickEvent(GameObject button, EventTriggerListener.VoidDelegate voidDelegate)
	{
		// A null button or delegate is skipped silently; each call adds one more handler, so
		// repeated calls fire it repeatedly.
		if (!(button == null) && voidDelegate != null)
		{
			EventTriggerListener.Get(button).onClick += voidDelegate;
		}
	}

	protected void AddDownEvent(GameObject button, EventTriggerListener.VoidDelegate voidDelegate)
	{
		if (!(button == null) && voidDelegate != null)
		{
			EventTriggerListener.Get(button).onDown += voidDelegate;
		}
	}

	protected void AddUpEvent(GameObject button, EventTriggerListener.VoidDelegate voidDelegate)
	{
		if (!(button == null) && voidDelegate != null)
		{
			EventTriggerListener.Get(button).onUp += voidDelegate;
		}
	}

	protected void MoveInScreen()
	{
		MainGroup.SetActive(value: true);
		ThisRectTransform.SetAsLastSibling();
		IsShow = true;
	}

	protected void MoveOutScreen()
	{
		// Falls back to the first child when MainGroup is unassigned; MoveInScreen has no such
		// fallback.
		if (MainGroup == null)
		{
			MainGroup = base.transform.GetChild(0).gameObject;
		}
		MainGroup.SetActive(value: false);
		IsShow = false;
	}

	public void ClosePage()
	{
		MoveOutScreen();
	}
}
