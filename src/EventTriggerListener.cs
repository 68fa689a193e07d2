/*
 * Gives any UI object click, press and release callbacks. Get reuses the object's listener or adds
 * one, and each pointer handler calls its delegate with the object, but only if a delegate is
 * assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer click, down and up on an object, handed on as delegates with that object.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	public delegate void VoidDelegate (GameObject go);
	public VoidDelegate onClick;
	public VoidDelegate onDown;
	public VoidDelegate onUp;

	/// <summary>
	/// Repeated calls on one object return the same component, so assigning onClick with = replaces
	/// any earlier handler.
	/// </summary>
	public static EventTriggerListener Get (GameObject go)
	{
		var listener = go.GetComponent<EventTriggerListener> ();
		if (listener == null) {
			listener = go.AddComponent<EventTriggerListener> ();
		}
		return listener;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (onClick != null) {
			onClick (gameObject);
		}
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		if (onDown != null) {
			onDown (gameObject);
		}
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		if (onUp != null) {
			onUp (gameObject);
		}
	}
}
