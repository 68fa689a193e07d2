using System;
using UnityEngine;

/// <summary>
/// Which of the two places the player is in: the merge board or the cat apartment.
/// </summary>
public class HCatSceneManager : SingletonMono<HCatSceneManager>
{
	public enum Mode
	{
		Board,
		Apartment,
	}

	public Mode mode = Mode.Board;

	public event Action onModeChanged;

	public void ChangeMode(Mode mode)
	{
		this.mode = mode;
		if (onModeChanged != null)
		{
			onModeChanged();
		}
	}
}
