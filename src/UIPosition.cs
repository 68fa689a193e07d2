using UnityEngine;

/// <summary>
/// Places UI over world objects.
/// </summary>
public static class UIPosition
{
	/// <summary>The anchored position under canvas of a world point, through Camera.main's viewport.</summary>
	public static Vector2 WorldToUI(RectTransform canvas, Vector3 world)
	{
		Vector3 viewport = Camera.main.WorldToViewportPoint(world);
		Vector2 size = canvas.sizeDelta;
		return new Vector2((viewport.x - 0.5f) * size.x, (viewport.y - 0.5f) * size.y);
	}
}
