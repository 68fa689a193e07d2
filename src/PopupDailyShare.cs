/*
 * Offers coins once a day for a share. Show draws a roll (kept until the reward is received, so
 * reopening shows the same amount) and the coins it gives. Sharing stamps the day's share and
 * swaps the Share button for Receive; receiving pays the coins, which fly to the money counter,
 * and closes the popup.
 */
using Game.UI.Utility;
using UnityEngine;
using UnityEngine.UI;

public class PopupDailyShare : HPopup
{
    public const string NAME = "PopupDailyShare";

    [SerializeField] private Text _txtCount = null;
    [SerializeField] private GameObject _btnShare = null;
    [SerializeField] private GameObject _btnReceive = null;

    private float _count = 0;

    public override void Show(object data)
    {
        MoveInScreen();
        // A stored roll below 1 means none is saved (0 at first, -1 after a receive).
        int rand = Singleton<HAdShareStateManager>.Instance.state.randDailyShare;
        if (rand < 1)
        {
            rand = Random.Range(1, 101);
            Singleton<HAdShareStateManager>.Instance.RecordDailyShareRand(rand);
        }

        _count = PlayerPrefsManager.MoneyEarn;
        // Rolls 1–60 give ×1200, 61–85 ×1500 and 86–100 ×3000 of the earnings per second.
        if (rand <= 60)
        {
            _count *= 1200;
        }
        else if (rand <= 85)
        {
            _count *= 1500;
        }
        else
        {
            _count *= 3000;
        }
        _UpdateContent();
    }

    private void _UpdateContent()
    {
        _txtCount.text = SystemTools.ToUnitString(_count);
        // Exactly one of Share and Receive is visible, chosen by whether today's share is done.
        _btnShare.SetActive(!Singleton<HAdShareStateManager>.Instance.state.watchedDailyShare);
        _btnReceive.SetActive(Singleton<HAdShareStateManager>.Instance.state.watchedDailyShare);
    }

    public void OnClickBtnShare()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        HCanvasShare.Show(HCanvasShare.Type.Common, 0, "31", null, null);
        Singleton<HAdShareStateManager>.Instance.RecordDailyShareTime();
        _UpdateContent();
    }

    public void OnClickBtnReceive()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        Singleton<HAdShareStateManager>.Instance.ReceiveDailyShare();
        SingletonMono<GameInfo>.Instance.Money += _count;
        _FlyReward((int)_count / 10000);
        MoveOutScreen();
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

        FlyUtility.Apply(SingletonMono<PopupManager>.Instance.canvas, sprite, 1000f, numParticles,
            new FlyData(1f, initialPos, Mathf.Max(numParticles * 3f, 50f)),
            new FlyData(1f, finalPos, 0f));
    }
}
