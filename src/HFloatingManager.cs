using System;

/// <summary>
/// The floating coin bonus: while it runs, pieces earn more. It started at
/// PlayerPrefsManager.LastFloatingDurationTime (DateTimeUtil seconds).
/// </summary>
public class HFloatingManager : Singleton<HFloatingManager>
{
	public const int DURATION_COIN_TIME = 300;
	public const int DURATION_COIN_MULTIPLY = 2;

	public event Action onFloatingDurationUpdated;

	/// <summary>Seconds left of the bonus; negative once it is over.</summary>
	public int GetDurationCoinTimeLeft()
	{
		return PlayerPrefsManager.LastFloatingDurationTime + DURATION_COIN_TIME - DateTimeUtil.FromDateTime(DateTime.Now);
	}

	public int GetDurationCoinMultiply()
	{
		return GetDurationCoinTimeLeft() > 0 ? DURATION_COIN_MULTIPLY : 1;
	}
}
