using UnityEngine;

/// <summary>
/// Feature switches set in the scene.
/// </summary>
public class HLocalSwitchManager : SingletonMono<HLocalSwitchManager>
{
	public bool isAdsEnable = true;
}
