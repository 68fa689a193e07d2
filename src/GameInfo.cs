/*
 * Holds the player's level, experience, money and income, keeps their HUD texts in step, and saves
 * each change through PlayerPrefsManager. Setting Exp can raise Level, and the Level setter in
 * turn adds a cat stand and reports the level to the achievement popup; both setters compare
 * against the active scene's maximum level from LevelManager. The income text is refreshed every
 * frame with the current multipliers, and a coroutine shows a countdown while HFloatingManager
 * reports a coin boost. Experience gains fly a particle to the star icon, and the experience is
 * applied partway through that animation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameInfo : SingletonMono<GameInfo>
{
    [SerializeField]
    private RectTransform _transMoney;
    public RectTransform transMoney => _transMoney;

    /// <summary>
    /// Backing value for Level; starts at 1.
    /// </summary>
    private int level = 1;

    public int Level
    {
        set
        {
            // Values above the active scene's maximum level are ignored, with nothing changed or
            // saved.
            if (value > Singleton<LevelManager>.Instance.MaxLevel(SceneManager.GetActiveScene().buildIndex))
            {
                return;
            }

            level = value;
            TextLevel.text = "LV" + level;
            PlayerPrefsManager.Level = level;
            // A new cat stand is added only for levels from 2 up to the number of cat sprites, and
            // only once the saved-value flag is set.
            if (PlayerPrefsManager.IsSetValue && level <= GetGameMaxLevel() && level != 1)
            {
                SingletonMono<CatObjectGroup>.Instance.AddNewCatStand(PlayerPrefsManager.Level);
            }
            if (PlayerPrefsManager.IsSetValue)
            {
                PopupAchievement.Instance.AddReachLevel();
            }
        }
        get
        {
            return level;
        }
    }

    [SerializeField]
    private Text TextLevel;

    [SerializeField]
    private Text TextExpLeft;

    [SerializeField]
    private Text TextExpMid;

    [SerializeField]
    private Text TextExpRight;

    [SerializeField]
    private Slider SliderExp;

    private int exp;

    public int Exp
    {
        set
        {
            // At or above the maximum level the bar is shown full with fixed text; the given value
            // is stored and saved without any levelling.
            if (level >= Singleton<LevelManager>.Instance.MaxLevel(SceneManager.GetActiveScene().buildIndex))
            {
                TextExpLeft.text = string.Empty;
                TextExpMid.text = "最大值";
                TextExpRight.text = string.Empty;
                SliderExp.value = SliderExp.maxValue;
                exp = value;
                PlayerPrefsManager.Exp = exp;
                return;
            }

            exp = value;

            // At most one level-up per assignment: with 120 required and a value of 130, exp
            // becomes 10 and Level rises by one. Any leftover above the next threshold stays in
            // exp.
            if (exp >= Singleton<LevelManager>.Instance.Exp(Level, SceneManager.GetActiveScene().buildIndex))
            {
                exp -= Singleton<LevelManager>.Instance.Exp(Level, SceneManager.GetActiveScene().buildIndex);
                Level++;
                // The shop hint appears when the level reached here is 3.
                if (Level == 3)
                {
                    SingletonMono<PageClick>.Instance.ShowExclamationShop();
                }
            }

            // Reaching the maximum level here clears leftover exp and shows the full bar at once.
            if (level >= Singleton<LevelManager>.Instance.MaxLevel(SceneManager.GetActiveScene().buildIndex))
            {
                // Re-entering the setter hits the max-level branch above, which saves 0 and sets
                // the full-bar text.
                Exp = 0;
                return;
            }

            PlayerPrefsManager.Exp = exp;

            // The first display snaps the slider into place; every later change tweens over 0.25
            // seconds.
            if (CanDoExpTween)
            {
                SliderExp.DOValue((float)exp / Singleton<LevelManager>.Instance.Exp(Level, SceneManager.GetActiveScene().buildIndex), 0.25f);
            }
            else
            {
                SliderExp.value = (float)exp / Singleton<LevelManager>.Instance.Exp(Level, SceneManager.GetActiveScene().buildIndex);
                CanDoExpTween = true;
            }

            TextExpLeft.text = exp.ToString();
            TextExpRight.text = Singleton<LevelManager>.Instance.Exp(Level, SceneManager.GetActiveScene().buildIndex).ToString();
        }
        get
        {
            return exp;
        }
    }

    [SerializeField]
    private Text TextMoney;
    private float money;

    public float Money
    {
        set
        {
            money = value;
            // Money is capped at 1e21 before it is shown and saved.
            if (money > 1e+21f)
            {
                money = 1e+21f;
            }

            TextMoney.text = SystemTools.ToUnitString(money);
            PlayerPrefsManager.Money = money;
        }

        get
        {
            return money;
        }
    }

    [SerializeField]
    private Text TextMoneyEarn;

    [SerializeField]
    private Text _txtFloatingRewardTime;

    private float moneyearn;

    public float MoneyEarn
    {
        set
        {
            moneyearn = value;
            PlayerPrefsManager.MoneyEarn = moneyearn;
        }
        get
        {
            return moneyearn;
        }
    }

    [SerializeField]
    private GameObject LightSprayPrefab;

    [SerializeField]
    private RectTransform RectTransformExpIconStar;

    /// <summary>
    /// Stays false until the first Exp assignment below the maximum level, so the loaded value is
    /// not animated.
    /// </summary>
    private bool CanDoExpTween = false;

    private void Start()
    {
        // The matching unsubscribe in OnDestroy stops the manager from calling into a destroyed
        // object.
        Singleton<HFloatingManager>.Instance.onFloatingDurationUpdated += Instance_onFloatingDurationUpdated;
        StartCoroutine(_UpdateTextMoneyEarnColor());
    }

    private void OnDestroy()
    {
        Singleton<HFloatingManager>.Instance.onFloatingDurationUpdated -= Instance_onFloatingDurationUpdated;
    }

    private void Instance_onFloatingDurationUpdated()
    {
        StartCoroutine(_UpdateTextMoneyEarnColor());
    }

    private IEnumerator _UpdateTextMoneyEarnColor()
    {
        // A negative remaining time is treated as no boost.
        int time = Mathf.Max(0, Singleton<HFloatingManager>.Instance.GetDurationCoinTimeLeft());
        if (time > 0)
        {
            TextMoneyEarn.color = Color.red;
            _txtFloatingRewardTime.enabled = true;
            // Polls the manager once a second, so a new remaining time extends or ends the
            // countdown; the colour is reset only after the time goes below zero.
            while (time >= 0)
            {
                _txtFloatingRewardTime.text = SystemTools.TimeStringNoHour(Mathf.Max(0, time));
                yield return new WaitForSeconds(1f);
                time = Singleton<HFloatingManager>.Instance.GetDurationCoinTimeLeft();
            }
            TextMoneyEarn.color = Color.white;
            _txtFloatingRewardTime.enabled = false;
        }
        else
        {
            _txtFloatingRewardTime.enabled = false;
        }
    }

    private void Update()
    {
        CheckDoubleMoney();
    }

    private void CheckDoubleMoney()
    {
        // Recomputed each frame: with moneyearn 100, an active double-money timer and a floating
        // multiplier of 3, the text shows the unit string of 600.
        int multiplier = (PlayerPrefsManager.DoubleMoneyTime > 0) ? 2 : 1;
        multiplier *= Singleton<HFloatingManager>.Instance.GetDurationCoinMultiply();
        TextMoneyEarn.text = SystemTools.ToUnitString(moneyearn * multiplier);
    }

    public void DoFlyExp(int addExp, Vector3 spawnPos)
    {
        if (PlayerPrefsManager.IsFinishTutorial == true)
        {
            // Both coroutines start together. PlayScaleExp applies the experience after 0.65
            // seconds, while the particle moves for 0.75 seconds and is destroyed after 1 second.
            StartCoroutine(PlayFlyExp(spawnPos));
            StartCoroutine(PlayScaleExp(addExp));
        }
        else
        {
            // 新手教程经验无动画展示
            Exp += addExp;
        }
    }

    IEnumerator PlayFlyExp(Vector3 spawnPos)
    {
        GameObject cloneFly = Instantiate(LightSprayPrefab, spawnPos, Quaternion.identity);
        string placeID = string.Empty;
        // Picks the place ID whose camera size scales the particle: level 1 or below uses
        // Default_1, levels up to the cat-sprite count use their own Level_ ID, and higher levels
        // use the last one.
        if (PlayerPrefsManager.Level <= 1)
        {
            placeID = "Default_1";
        }
        else if (PlayerPrefsManager.Level > 1 && PlayerPrefsManager.Level <= GetGameMaxLevel())
        {
            placeID = "Level_" + PlayerPrefsManager.Level;
        }
        else if (PlayerPrefsManager.Level > GetGameMaxLevel())
        {
            placeID = "Level_" + GetGameMaxLevel();
        }
        // Scaled by camera size over 10, so a place with camera size 20 gives a particle twice the
        // prefab's size.
        cloneFly.transform.localScale = Vector3.one * Singleton<PlaceManager>.Instance.CameraSize(placeID) / 10;
        cloneFly.transform.DOMove(RectTransformExpIconStar.position, 0.75f);
        cloneFly.GetComponent<Animator>().Play((Random.Range(0, 100) < 50) ? "MoveRighter" : "MoveLefter");
        yield return new WaitForSeconds(1);
        Destroy(cloneFly);
    }

    IEnumerator PlayScaleExp(int addExp)
    {
        yield return new WaitForSeconds(0.65f);
        Exp += addExp;
        RectTransformExpIconStar.DOScale(Vector3.one * 1.25f, 0.25f);
        yield return new WaitForSeconds(0.25f);
        RectTransformExpIconStar.DOScale(Vector3.one, 0.5f);

    }


    /// <summary>
    /// The number of cat sprites serves as the game's highest level for stands, place IDs and
    /// scaling.
    /// </summary>
    public int GetGameMaxLevel()
    {
        return SingletonMono<AllCatSprite>.Instance.GetCatSpriteCount();
    }
}
