using System;

/// <summary>
/// Feature switches that a server may turn on; none is reached here, so they keep their defaults.
/// </summary>
public class HSwitchManager : Singleton<HSwitchManager>
{
	public bool isShareEnable = false;

	public event Action onSwitchUpdated;
}
