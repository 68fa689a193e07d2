// Stand-in for the ad and splash SDK (SDKUnityCore): not the vendor's code. No ad is shown; a
// video "plays" for one frame and then reports STATUS OK. Each call is logged.
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SDKUnityCore
{
	public static readonly SDKUnityCore instance = new SDKUnityCore();

	bool _adsLoaded;
	readonly List<(int frame, BFCallback callback)> _pending = new List<(int, BFCallback)>();

	SDKUnityCore() { Engine.onFrameUpdate += FinishVideos; }

	/// <summary>Loads the ads; until it has run no video is cached.</summary>
	public void InitAds()
	{
		Debug.Log("[SDKUnityCore] InitAds: videos loaded");
		_adsLoaded = true;
	}

	public bool HasCachedVideo(string blockId)
	{
		Debug.Log("[SDKUnityCore] HasCachedVideo " + blockId + ": " + _adsLoaded);
		return _adsLoaded;
	}

	/// <summary>Plays a video: the callback gets {"STATUS": "OK"} on the next frame.</summary>
	public void ShowVideoAd(string blockId, BFCallback callback)
	{
		Debug.Log("[SDKUnityCore] ShowVideoAd " + blockId);
		_pending.Add((Time.frameCount, callback));
	}

	void FinishVideos()
	{
		foreach (var p in _pending.ToArray())
		{
			if (Time.frameCount == p.frame) continue;
			_pending.Remove(p);
			// A frame count that went back means the engine was reset: that video belongs to the old world.
			if (Time.frameCount < p.frame) continue;
			var data = new JsonData();
			data["STATUS"] = "OK";
			Debug.Log("[SDKUnityCore] video finished: STATUS OK");
			p.callback?.Invoke(data);
		}
	}

	public void ShowAlert(string message) => Debug.Log("[SDKUnityCore] ShowAlert: " + message);

	public void HideSplash() => Debug.Log("[SDKUnityCore] HideSplash");
}
