namespace DevelopConfig
{
}

/// <summary>
/// Counters for the hidden test actions: option opens, music and sound toggles.
/// </summary>
public static class TestMode
{
	public static int[] cheatActionCounters = new int[3];
}
