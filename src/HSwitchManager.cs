using System;

/// <summary>
/// Feature switches that a server may turn on; none is reached here, so they keep their defaults.
/// Sharing is on: the share sheet (NativeShare) is served here.
/// </summary>
public class HSwitchManager : Singleton<HSwitchManager>
{
	public bool isShareEnable = true;

	public event Action onSwitchUpdated;
}
