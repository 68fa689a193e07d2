/*
 * Floating income label that is moved under the shared money-earn group, rises, fades and then
 * destroys itself. It is scaled by 10 over the camera size of the player's current place.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class MoneyEarn : MonoBehaviour
{
    [SerializeField]
    private RectTransform ThisRectTransform;

    [SerializeField]
    private Image ImageMoney;

    [SerializeField]
    private Text TextEarn;
    [SerializeField]
    private float MoveDistance;
    [SerializeField]
    private float TweenTime;

    private void Start()
    {
        var level = PlayerPrefsManager.Level;
        if (level > SingletonMono<GameInfo>.Instance.GetGameMaxLevel())
        {
            level = SingletonMono<GameInfo>.Instance.GetGameMaxLevel();
        }

        // Level is clamped to the cat-sprite count; a camera size of 20 scales the label to 0.5,
        // while level 1 keeps scale 1.
        ThisRectTransform.localScale = level == 1 ? Vector3.one : Vector3.one * (10 / Singleton<PlaceManager>.Instance.CameraSize("Level_" + level));
    }

    public void SetMoneyEarn(Vector2 spawnpos, float earn)
    {
        // worldPositionStays false keeps the prefab's local layout, so spawnpos is read in the
        // group's anchor space.
        ThisRectTransform.SetParent(SingletonMono<GameSystem>.Instance.MoneyEarnGroupRectTransform, false);
        ThisRectTransform.anchoredPosition = spawnpos;
        TextEarn.text = SystemTools.ToUnitString(earn);
        StartCoroutine(FlyUp());
    }

    IEnumerator FlyUp()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.CatEarnMoney);
        // Rise, hold and fade each last TweenTime, so the object lives for three TweenTimes.
        ThisRectTransform.DOAnchorPosY(ThisRectTransform.anchoredPosition.y + MoveDistance, TweenTime);
        yield return new WaitForSeconds(TweenTime);
        yield return new WaitForSeconds(TweenTime);
        ImageMoney.DOFade(0,TweenTime);
        TextEarn.DOFade(0, TweenTime);
        yield return new WaitForSeconds(TweenTime);
        Destroy(gameObject);
    }
}
