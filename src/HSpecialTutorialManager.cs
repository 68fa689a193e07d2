/*
 * Tracks one-time tutorials. Run sets the step in progress, which IsRunning checks and which is
 * held only in memory. Notify passes a step to listeners whatever is running. Complete records a
 * type's number once in a list that is saved to PlayerPrefs as JSON and read back in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The one-time tutorials after the first-play one: the step that runs now, and the types
/// completed, saved in PlayerPrefsManager.SpecialTutorial.
/// </summary>
public class HSpecialTutorialManager : Singleton<HSpecialTutorialManager>
{
	/// <summary>
	/// None means no step is running, so Run(None) ends the current one.
	/// </summary>
	private HSpecialTutorialStep _step = HSpecialTutorialStep.None;
	private HSpecialTutorialState _state;

	public event Action<HSpecialTutorialStep> onTutorialStep;

	public HSpecialTutorialManager()
	{
		string jsonString = PlayerPrefsManager.SpecialTutorial;
		_state = string.IsNullOrEmpty(jsonString) ? new HSpecialTutorialState() : JsonUtility.FromJson<HSpecialTutorialState>(jsonString);
	}

	public void Run(HSpecialTutorialStep step)
	{
		_step = step;
	}

	public bool IsRunning()
	{
		return _step != HSpecialTutorialStep.None;
	}

	public bool IsRunning(HSpecialTutorialStep step)
	{
		return _step == step;
	}

	public void Notify(HSpecialTutorialStep step)
	{
		if (onTutorialStep != null)
		{
			onTutorialStep(step);
		}
	}

	public void Complete(HSpecialTutorialType type)
	{
		// A type already recorded is skipped, so the list holds no duplicates and prefs are not
		// rewritten.
		if (!_state.completed.Contains((int)type))
		{
			_state.completed.Add((int)type);
			PlayerPrefsManager.SpecialTutorial = JsonUtility.ToJson(_state);
		}
	}

	public bool IsComplete(HSpecialTutorialType type)
	{
		return _state.completed.Contains((int)type);
	}
}

[Serializable]
public class HSpecialTutorialState
{
	public List<int> completed = new List<int>();
}
