/*
 * Shows a daily ad-reward offer. Show picks a box tier and a coin amount, and the player watches a
 * video and then claims the box plus coins, which fly to the money counter. _UpdateContent
 * switches between the Watch and Receive buttons using the shared watched flag. The ad callback in
 * OnClickBtnWatch sets that flag, and OnClickBtnReceive pays out and closes the popup.
 */
using Game.UI.Utility;
using UnityEngine;
using UnityEngine.UI;

public class HPopupDailyVideo : HPopup
{
    public const string NAME = "PopupDailyVideo";

    [SerializeField] private Text _txtBoxName = null;
    [SerializeField] private Text _txtCount = null;
    [SerializeField] private GameObject _btnReceive = null;
    [SerializeField] private GameObject _btnWatch = null;

    private int _boxType = 0;
    private float _count = 0;

    public override void Show(object data)
    {
        MoveInScreen();
        // A stored roll below 1 means no roll is saved yet, so a new one is drawn and recorded.
        // Otherwise the saved roll is reused, and the tier stays the same when the popup is
        // reopened.
        int rand = Singleton<HAdShareStateManager>.Instance.state.randDailyVideo;
        if (rand < 1)
        {
            rand = Random.Range(1, 100);
            Singleton<HAdShareStateManager>.Instance.RecordDailyVideoRand(rand);
        }

        _count = PlayerPrefsManager.MoneyEarn;
        // Rolls 1–59 give ×1200 and box 1, rolls 60–84 give ×1500 and box 3, and higher rolls give
        // ×3000 and box 2. With MoneyEarn 5 and roll 70, the reward is 7500 coins under
        // "box_name_3".
        if (rand < 60)
        {
            _count *= 1200;
            _boxType = 1;
        }
        else if (rand < 85)
        {
            _count *= 1500;
            _boxType = 3;
        }
        else
        {
            _count *= 3000;
            _boxType = 2;
        }
        _UpdateContent();
        TrackUtil.CustomEvent("first_video_reward", string.Empty, string.Empty, string.Empty);
    }

    private void _UpdateContent()
    {
        _txtCount.text = SystemTools.ToUnitString(_count);
        _txtBoxName.text = HLocalizationManager.Localize("box_name_" + _boxType) + "+";
        // Exactly one of Watch and Receive is visible, chosen by whether the video has been
        // watched.
        _btnWatch.SetActive(!Singleton<HAdShareStateManager>.Instance.state.watchedDailyVideo);
        _btnReceive.SetActive(Singleton<HAdShareStateManager>.Instance.state.watchedDailyVideo);
    }

    public void OnClickBtnWatch()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        PrironorAdController.GetInstance().CheckAndShowVideoAd(15, () =>
         {
             Singleton<HAdShareStateManager>.Instance.RecordDailyVideoTime();
             _UpdateContent();
         }, null, AD_BLOCKID_INDEX.DlogID.DailyVideo);
    }

    public void OnClickBtnReceive()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        // The box needs one empty stand. Without one, the not-enough-land popup appears and this
        // popup stays open with nothing claimed.
        if (SpawnBox.Instance.CheckStandHasEmpty(1))
        {
            Singleton<HAdShareStateManager>.Instance.ReceiveDailyVideo();
            SpawnBox.Instance.CloneBox(new int[] { _boxType });
            SingletonMono<GameInfo>.Instance.Money += _count;
            // The cast happens before the division, so 25000 coins give 2 and anything under 10000
            // gives 0.
            _FlyReward((int)_count / 10000);
            MoveOutScreen();
        }
        else
        {
            SingletonMono<PopupManager>.Instance.ShowPopupNotEnoughLand();
        }
    }

    public void OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
    }

    private void _FlyReward(int coin)
    {
        int numParticles = FlyUtility.GetNumParticles(coin);
        Sprite sprite = SingletonMono<AllOtherSprite>.Instance.GetOtherSprite("coin_m");
        Vector3 initialPos = this._txtCount.rectTransform.position;
        Vector3 finalPos = SingletonMono<GameInfo>.Instance.transMoney.position;

        // Particles start at the count text and end at the money display. The first stage's spread
        // grows by 3 per particle but never drops below 50.
        FlyUtility.Apply(SingletonMono<PopupManager>.Instance.canvas, sprite, 1000f, numParticles,
            new FlyData(1f, initialPos, Mathf.Max(numParticles * 3f, 50f)),
            new FlyData(1f, finalPos, 0f));
    }
}
