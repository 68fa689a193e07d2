/*
 * Wraps rewarded video ads from SDKUnityCore behind a single static instance. CheckAndShowVideoAd
 * first gates on the ads switch, network reachability and cache readiness. It then calls
 * ShowVideoAd, which mutes audio, shows the ad and maps the SDK's STATUS to 0 or 1 for the caller.
 * The last finished block index and time are kept so IsFinishVideoRecently can detect a video that
 * ended within 2 s.
 */
using UnityEngine;

using LitJson;

public class PrironorAdController {

    public delegate void AdRequestDelegate(int status, string blockId, string msg);
    /// <summary>
    /// Callers pass an index into this array, not the id itself.
    /// </summary>
    public static string[] VideoAdBlockIds = new string[] { "VIDEO_AD_BLOCK_ID_01",
        "VIDEO_AD_BLOCK_ID_02",
        "VIDEO_AD_BLOCK_ID_03",
        "VIDEO_AD_BLOCK_ID_04",
        "VIDEO_AD_BLOCK_ID_05",
        "VIDEO_AD_BLOCK_ID_06",
        "VIDEO_AD_BLOCK_ID_07" ,
        "VIDEO_AD_BLOCK_ID_08",
        "VIDEO_AD_BLOCK_ID_09",
        "VIDEO_AD_BLOCK_ID_10",
        "VIDEO_AD_BLOCK_ID_11",
        "VIDEO_AD_BLOCK_ID_12",
        "VIDEO_AD_BLOCK_ID_13",
        "VIDEO_AD_BLOCK_ID_14",
        "VIDEO_AD_BLOCK_ID_15",
        "VIDEO_AD_BLOCK_ID_16",
        "VIDEO_AD_BLOCK_ID_17"};

    private static PrironorAdController _instance = new PrironorAdController();
    /// <summary>
    /// Realtime of the last finished video. 0 means none has finished yet.
    /// </summary>
    private float _lastVideoFinishTime = 0;
    private int _lastVideoBlockIdIndex = -1;

    public PrironorAdController() {

    }

    public static PrironorAdController GetInstance() {
        return _instance;
    }

    public void InitSDK() {
        SDKUnityCore.instance.InitAds();
    }

    /// <summary>
    /// True only when the last video ended under 2 s ago and the index is negative or equals the
    /// last one. For example, a finish at 100.0 s and a query for the same index at 101.5 s give
    /// true, and at 102.1 s give false.
    /// </summary>
    public bool IsFinishVideoRecently(int blockIdIndex) {
        return ((blockIdIndex < 0 || blockIdIndex == _lastVideoBlockIdIndex)
            && _lastVideoFinishTime > 0 && Time.realtimeSinceStartup - _lastVideoFinishTime < 2f);
    }

    /// <summary>
    /// Indexes past the array log a message and report not ready.
    /// </summary>
    public bool IsVideoAdReady(int idIndex) {
        if (VideoAdBlockIds.Length > idIndex) {
            return SDKUnityCore.instance.HasCachedVideo(VideoAdBlockIds[idIndex]);
        } else {
            Debug.Log("VideoAdBlockId is out of list:" + idIndex);
        }
        return false;
    }

    /// <summary>
    /// Audio is muted for the ad and restored from the saved preferences after the SDK callback,
    /// whatever the outcome.
    /// </summary>
    public void ShowVideoAd(int idIndex, AdRequestDelegate del, string dlogID) {
        SingletonMono<MusicManager>.Instance.SetBGMMute(true, false);
        SingletonMono<MusicManager>.Instance.SetSoundMute(true, false);

        TrackUtil.CustomEvent("watch_reward", dlogID);
        float timeS = Time.realtimeSinceStartup;
        string blockId = VideoAdBlockIds[idIndex];
        SDKUnityCore.instance.ShowVideoAd(blockId, (data) => {
            if (del != null) {
                // Only "OK" counts as success (0). Any other value is reported as failure (1).
                string status = data["STATUS"].ToString();
                if (status == "OK") {
                    del(0, blockId, string.Empty);
                    TrackUtil.CustomEvent("watch_reward_success", dlogID);
                }
                else {
                    del(1, blockId, string.Empty);
                    TrackUtil.CustomEvent("watch_fail", dlogID);
                }

                // The finish is recorded only when a delegate was supplied.
                _lastVideoBlockIdIndex = idIndex;
                _lastVideoFinishTime = Time.realtimeSinceStartup;
                TrackUtil.CustomEvent("close_reward", (Time.realtimeSinceStartup - timeS).ToString(), dlogID);
            }

            SingletonMono<MusicManager>.Instance.SetBGMMute(PlayerPrefsManager.IsMuteBGM);
            SingletonMono<MusicManager>.Instance.SetSoundMute(PlayerPrefsManager.IsMuteSound);
        });
    }

    /// <summary>
    /// A dlogID of 0 is replaced by one derived from the block index. The click is tracked even
    /// when the ad is not ready, but not after the early returns.
    /// </summary>
    public void CheckAndShowVideoAd(int blockIndex, System.Action onComplete, System.Action onFail
        = null, int dlogID = 0) {
        if (!SingletonMono<HLocalSwitchManager>.Instance.isAdsEnable) {
            PopupFloatingTips.ShowTips(HLocalizationManager.Localize("tip_feature_is_closed"));
            return;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            PopupFloatingTips.ShowTips(HLocalizationManager.Localize("tip_net_not_connect"));
            return;
        }

        if (dlogID == 0) {
            dlogID = AD_BLOCKID_INDEX.ConvertToDlogParam(blockIndex);
        }

        if (PrironorAdController.GetInstance().IsVideoAdReady(blockIndex)) {
            ShowVideoAd(blockIndex,
                (int status, string blockId, string msg) => {

                    SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

                    if (status == 0) {
                        if (onComplete != null) {
                            onComplete();
                        }
                    }
                    else {
                        Debug.Log("Show video faild+blockId:" + blockId + "/Msg:" + msg);
                        if (onFail != null) {
                            onFail();
                        }
                    }
                }, dlogID.ToString());
        }
        else {
            PopupFloatingTips.ShowTips(HLocalizationManager.Localize("ad_video_not_ready"));
            Debug.Log("Video Ad is not ready+blockIdIndex:" + blockIndex);
        }

        TrackUtil.CustomEvent("watch_reward_click", dlogID.ToString());

    }
};
