/*
 * Offers coins for watching an ad when a gold box is opened. The box object arrives as Show's data
 * and is destroyed whether the player claims or closes. The multiplier is rolled again on every
 * Show, and the payout, box removal and coin fly-out all run only inside the ad-completion
 * callback.
 */
using Game.UI.Utility;
using UnityEngine;
using UnityEngine.UI;

public class HPopupGoldBox : HPopup
{
    public const string NAME = "PopupGoldBox";

    [SerializeField] private Text _txtCount = null;
    [SerializeField] private Text _txtTip = null;

    private GameObject _readyBox = null;
    private float _count = 0;

    public override void Show(object data)
    {
        MoveInScreen();
        _readyBox = data as GameObject;
        _count = PlayerPrefsManager.MoneyEarn;
        int rand = Random.Range(0, 100);
        // Rolls 0–68 give ×1200, rolls 69–88 give ×2400, and rolls 89–99 give ×3600. MoneyEarn 4
        // with roll 90 gives 14400.
        if (rand < 69)
        {
            _count *= 1200;
        }
        else if (rand < 89)
        {
            _count *= 2400;
        }
        else
        {
            _count *= 3600;
        }
        _txtCount.text = HLocalizationManager.Localize("gold_box_count", SystemTools.ToUnitString(_count));
        int count = Singleton<HAdShareStateManager>.Instance.state.countGoldBox;
        // A counter of 3 or more displays as 0 once gold boxes can spawn again, so the tip reads 0
        // of 3 instead of 3.
        if (count >= HAdShareStateManager.GOLDBOX_DAILY_COUNT && Singleton<HAdShareStateManager>.Instance.IsSpawnGoldBoxEnable())
        {
            count = 0;
        }
        _txtTip.text = HLocalizationManager.Localize("gold_box_tip", count, HAdShareStateManager.GOLDBOX_DAILY_COUNT);
        TrackUtil.CustomEvent("golden_case", string.Empty, string.Empty, string.Empty);
    }

    public void OnClickBtnReceive()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        // If the ad does not complete, nothing is paid and the popup and box stay in place.
        PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.GoldBox, () =>
         {
             Singleton<HAdShareStateManager>.Instance.ReceiveGoldBox();
             SingletonMono<GameInfo>.Instance.Money += _count;
             _FlyReward((int)_count / 10000);
             // _readyBox is null when Show's data was not a GameObject, because the as cast yields
             // null.
             if (_readyBox != null)
             {
                 Destroy(_readyBox);
                 SingletonMono<CatObjectGroup>.Instance.SaveGroupStateNextFrame();
             }
             MoveOutScreen();
         }, null, 0);
    }

    public void OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        if (_readyBox != null)
        {
            Destroy(_readyBox);
            SingletonMono<CatObjectGroup>.Instance.SaveGroupStateNextFrame();
        }
        MoveOutScreen();
        TrackUtil.CustomEvent("golden_case_close", string.Empty, string.Empty, string.Empty);
    }

    private void _FlyReward(int coin)
    {
        int numParticles = FlyUtility.GetNumParticles(coin);
        Sprite sprite = SingletonMono<AllOtherSprite>.Instance.GetOtherSprite("coin_m");
        Vector3 initialPos = this._txtCount.rectTransform.position;
        Vector3 finalPos = SingletonMono<GameInfo>.Instance.transMoney.position;

        FlyUtility.Apply(SingletonMono<PopupManager>.Instance.canvas, sprite, 1000f, numParticles,
            new FlyData(1f, initialPos, Mathf.Max(numParticles * 3f, 50f)),
            new FlyData(1f, finalPos, 0f));
    }
}
