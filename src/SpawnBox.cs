/*
 * Spawns boxes onto empty cat stands. A countdown, shown as a number and fill bar, is advanced
 * each frame by a small state machine and cut by one second per tap. At zero a box goes on a
 * random empty stand; with no empty stand the timer resets and a full display replaces it. It also
 * swaps backgrounds by scene mode, shows an idle tap hint, and after a pause spawns one box per
 * elapsed interval. The states reach SpawnBox through its static Instance, which Awake sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpawnBox : MonoBehaviour
{
    private static SpawnBox instance = null;
    public static SpawnBox Instance
    {
        get { return instance; }
        set { SpawnBox.instance = value; }
    }

    /// <summary>
    /// The setter keeps the label and fill in step: with SpawnTime 10 and value 7.5 the text is
    /// Ceil(7.5) = 8 and fillAmount is (10 - 7.5) / 10 = 0.25, so the bar fills as the countdown
    /// falls.
    /// </summary>
    private float spawntimer = 10;
    public float SpawnTimer
    {
        get { return spawntimer; }
        set
        {
            spawntimer = value;
            TextSpawnTimer.text = Mathf.Ceil(spawntimer).ToString();
            ImageSpawnBox.fillAmount = (PlayerPrefsManager.SpawnTime - spawntimer) / PlayerPrefsManager.SpawnTime;
        }
    }
    [SerializeField]
    private GameObject BoxPrefab = null;
    [SerializeField]
    private GameObject ButtonSpawnBox = null;
    [SerializeField]
    private RectTransform ImageSpawnBoxRectTransform = null;
    [SerializeField]
    private Image ImageSpawnBox = null;
    [SerializeField]
    private Text TextSpawnTimer = null;

    [SerializeField]
    private RectTransform TimerRectTransform = null;
    [SerializeField]
    private RectTransform FullRectTransform = null;
    [SerializeField]
    private RectTransform TipsHandRectTransform = null;
    [SerializeField]
    private Image _imgBackground1 = null;
    [SerializeField]
    private Image _imgBackground2 = null;
    [SerializeField]
    private GameObject _imgBackgroundSummer = null;
    /// <summary>
    /// Holds the current spawn state; it is created in Start and stepped every frame by Update.
    /// </summary>
    SpawnBoxStateContent SpawnBoxStateContentScript;
    float CheckNoTapTimer;
    bool IsFull;

    float _ornamentBoxProbability = 0.16666667f;

    void Awake()
    {
        instance = this;
        SpawnTimer = PlayerPrefsManager.SpawnTime;
    }

    void Start()
    {
        EventTriggerListener.Get(ButtonSpawnBox).onDown += onDownEvent;
        EventTriggerListener.Get(ButtonSpawnBox).onUp += onUpEvent;
        // This must come after Awake's instance assignment, because the first state's constructor
        // calls SpawnBox.Instance.ShowFull.
        SpawnBoxStateContentScript = new SpawnBoxStateContent();
        Singleton<HBGManager>.Instance.onStateUpdated += Instance_onStateUpdated;
        SingletonMono<HCatSceneManager>.Instance.onModeChanged += Instance_onModeChanged;
        _UpdateBackground();
    }

    void OnDestroy()
    {
        Singleton<HBGManager>.Instance.onStateUpdated -= Instance_onStateUpdated;
    }

    private void Instance_onModeChanged()
    {
        _UpdateBackground();
    }

    private void Instance_onStateUpdated()
    {
        _UpdateBackground();
    }

    /// <summary>
    /// Apartment mode hides all three background images. Otherwise, background index 1 shows the
    /// summer object alone, and any other index shows the two default images.
    /// </summary>
    private void _UpdateBackground()
    {
        if (SingletonMono<HCatSceneManager>.Instance.mode == HCatSceneManager.Mode.Apartment)
        {
            _imgBackgroundSummer.SetActive(false);
            _imgBackground1.enabled = false;
            _imgBackground2.enabled = false;
        }
        else if (Singleton<HBGManager>.Instance.GetCurrentBackground() == 1)
        {
            _imgBackgroundSummer.SetActive(true);
            _imgBackground1.enabled = false;
            _imgBackground2.enabled = false;
        }
        else
        {
            _imgBackgroundSummer.SetActive(false);
            _imgBackground1.enabled = true;
            _imgBackground2.enabled = true;
        }
    }

    void Update()
    {
        SpawnBoxStateContentScript.StateWork();
        MathNoTapTimer();
    }

    void onDownEvent(GameObject gameObjectDown)
    {
        // Taps count only while a stand is empty. Each one cuts a whole second off the countdown,
        // resets the idle timer, shrinks the button to 0.9 scale until release and adds to the tap
        // statistics.
        if (gameObjectDown.Equals(ButtonSpawnBox) && CheckStandHasEmpty(1))
        {
            MusicManager.Instance.PlaySound(SoundName.TapBox);
            SpawnTimer--;
            CheckNoTapTimer = 0;
            ImageSpawnBoxRectTransform.localScale = Vector2.one * 0.9f;
            PlayerPrefsManager.TapBox++;
            PopupAchievement.Instance.AddTapBox();
        }
    }
    void onUpEvent(GameObject gameObjectUp)
    {
        if (gameObjectUp.Equals(ButtonSpawnBox))
        {
            ImageSpawnBoxRectTransform.localScale = Vector2.one;
        }
    }

    void MathNoTapTimer()
    {
        if (!PlayerPrefsManager.IsFinishTutorial)
        {
            return;
        }

        CheckNoTapTimer += Time.deltaTime;
        // After 12 seconds with no tap, the hint hand is placed at (135, -70) unless the stands
        // are full, a special tutorial is running or a popup page is open; in every other case it
        // is parked 10000 units to the right.
        if (CheckNoTapTimer >= 12f && !IsFull && !Singleton<HSpecialTutorialManager>.Instance.IsRunning() && !PopupManager.Instance.HasOtherPageShow())
        {
            TipsHandRectTransform.anchoredPosition = Vector2.right * 135 + Vector2.up * -70;
        }
        else
        {
            TipsHandRectTransform.anchoredPosition = Vector2.right * 10000f;
        }
    }

    /// <summary>
    /// Decrements count for each stand with no cat and no box child, returning true once count
    /// reaches zero. With count 2 and one empty stand it returns false, and with no empty stand it
    /// returns false even for count 0.
    /// </summary>
    public bool CheckStandHasEmpty(int count=1)
    {
        for (int i = 0; i < CatObjectGroup.Instance.CatStandList.Count; i++)
        {
            if (CatObjectGroup.Instance.CatStandList[i].CatSit.childCount <= 0 &&
                CatObjectGroup.Instance.CatStandList[i].BoxSit.childCount <= 0)
            {
                count --;
                if (count <= 0)
                    return true;
            }
        }
        return false;
    }

    public void CloneBox()
    {
        //找到空座位
        List<int> emptySitList = new List<int>();
        for (int i = 0; i < CatObjectGroup.Instance.CatStandList.Count; i++)
        {
            if (CatObjectGroup.Instance.CatStandList[i].CatSit.childCount <= 0 &&
                CatObjectGroup.Instance.CatStandList[i].BoxSit.childCount <= 0)
            {
                emptySitList.Add(i);
            }
        }
        if (emptySitList.Count <= 0)
        {
            return;
        }

        int rand = UnityEngine.Random.Range(0, emptySitList.Count);
        if (rand < 0) rand = 0;
        if (rand > emptySitList.Count - 1) rand = emptySitList.Count - 1;

        int hereEmptyIndex = emptySitList[rand];

        int boxType = 0;
        int catLevel = PlayerPrefsManager.MinLevel;

        //开宝箱(宝箱猫)
        if (PlayerPrefsManager.MaxLevel >= 5 && Random.Range(0, 100) < 7)
        {
            // From highest level 5, a 7% roll (0–6 of 0–99) picks a special box. Within it, type 3
            // comes with probability 1/6 when ornaments can be upgraded, and type 1 otherwise.
            if (Singleton<OrnamentManager>.Instance.IsCanUpgradeOrnaments() && Random.Range(0f, 1f) < _ornamentBoxProbability)
            {
                boxType = 3;
            }
            else
            {
                boxType = 1;
                // The exclusive upper bound gives levels MinLevel+1 to MinLevel+4: with MinLevel
                // 3, a level from 4 to 7.
                catLevel = Random.Range(PlayerPrefsManager.MinLevel + 1, PlayerPrefsManager.MinLevel + 5);
            }
        }
        else if (Singleton<HAdShareStateManager>.Instance.IsSpawnGoldBoxEnable() && Random.Range(0, 100) < 50)
        {
            // Otherwise, while gold boxes are enabled, a 50% roll gives type 4 and records the
            // spawn with the ad-share state manager.
            boxType = 4;
            Singleton<HAdShareStateManager>.Instance.SpawnGoldBox();
        }
        GameObject boxObj = Object.Instantiate(BoxPrefab);
        boxObj.GetComponent<Box>().SetBoxData(boxType, catLevel, CatObjectGroup.Instance.CatStandList[hereEmptyIndex].BoxSit, CatObjectGroup.Instance.CatStandList[hereEmptyIndex].CatSit);

        CatObjectGroup.Instance.SaveGroupState();
    }

    /// <summary>
    /// Places all requested boxes or none. If there are fewer empty stands than types, it returns
    /// false without spawning; otherwise box i goes on the i-th empty stand in list order. Type 1
    /// gets level MinLevel+1 to MinLevel+4, type 2 gets level 1, and other types get MinLevel.
    /// </summary>
    public bool CloneBox(params int[] boxTypes)
    {
        List<int> emptySitList = new List<int>();
        for (int i = 0; i < CatObjectGroup.Instance.CatStandList.Count; i++)
        {
            if (CatObjectGroup.Instance.CatStandList[i].CatSit.childCount <= 0 &&
                CatObjectGroup.Instance.CatStandList[i].BoxSit.childCount <= 0)
            {
                emptySitList.Add(i);
            }
        }
        if (emptySitList.Count < boxTypes.Length)
        {
            return false;
        }

        for (int i = 0; i < boxTypes.Length; i++)
        {
            int catLevel = PlayerPrefsManager.MinLevel;
            if (boxTypes[i] == 1)
            {
                catLevel = Random.Range(PlayerPrefsManager.MinLevel + 1, PlayerPrefsManager.MinLevel + 5);
            }
            else if (boxTypes[i] == 2)
            {
                catLevel = 1;
            }
            GameObject boxObj = Object.Instantiate(BoxPrefab);
            boxObj.GetComponent<Box>().SetBoxData(boxTypes[i], catLevel, CatObjectGroup.Instance.CatStandList[emptySitList[i]].BoxSit, CatObjectGroup.Instance.CatStandList[emptySitList[i]].CatSit);
        }
        CatObjectGroup.Instance.SaveGroupState();
        return true;
    }

    public void ShowFull(bool show)
                   {
        // Showing full parks the timer 10000 units right and puts the full panel at the origin;
        // hiding reverses this, placing the timer at (0, 127).
        TimerRectTransform.anchoredPosition = show ? Vector2.right * 10000 : Vector2.up * 127f;
        FullRectTransform.anchoredPosition = show ? Vector2.zero : Vector2.right * 10000f;
        IsFull = show;
    }

    System.DateTime PauseTime = System.DateTime.Now;
    int FocusTimes = 0;
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            PauseTime = UnbiasedTime.Instance.Now();
        }
        else
        {
            StartCoroutine(WaitToClone());
            FocusTimes++;
        }
    }
    IEnumerator WaitToClone()
    {
        yield return new WaitForSeconds(0.1f);
        // Runs only after the tutorial is finished. FocusTimes has been incremented by the time
        // the 0.1 s wait ends, so any resume qualifies.
        if (PlayerPrefsManager.IsFinishTutorial && FocusTimes >= 1)
        {
            // Whole seconds paused are divided by SpawnTime with integer division: 35 s with
            // SpawnTime 10 gives 3 spawn attempts. CloneBox returns without spawning once no stand
            // is empty.
            int spawnBoxToEmptyTimes = (int)new System.TimeSpan(UnbiasedTime.Instance.Now().Ticks - PauseTime.Ticks).TotalSeconds / PlayerPrefsManager.SpawnTime;
            for (int i = 1; i <= spawnBoxToEmptyTimes; i++)
            {
                CloneBox();
            }
        }
    }
}

/// <summary>
/// Context of the spawn state machine. It starts in SpawnBoxUpdateState and forwards each frame to
/// the current state, and states switch it by calling SetState with a new state object.
/// </summary>
public class SpawnBoxStateContent
{

    private ISpawnBoxState SpawnBoxStateScript;

    public SpawnBoxStateContent()
    {
        SpawnBoxStateScript = new SpawnBoxUpdateState(this);
    }

    public void StateWork()
    {
        SpawnBoxStateScript.StateWork();
    }

    public void SetState(ISpawnBoxState spawnBoxState)
    {
        SpawnBoxStateScript = spawnBoxState;
    }

}

public abstract class ISpawnBoxState
{
    protected SpawnBoxStateContent SpawnBoxStateContentScript;
    public abstract void StateWork();
    public ISpawnBoxState(SpawnBoxStateContent spawnBoxStateContent)
    {
        SpawnBoxStateContentScript = spawnBoxStateContent;
    }
}

public class SpawnBoxUpdateState : ISpawnBoxState
{
    public SpawnBoxUpdateState(SpawnBoxStateContent spawnBoxStateContent) : base(spawnBoxStateContent)
    {
        SpawnBoxStateContentScript = spawnBoxStateContent;
        SpawnBox.Instance.ShowFull(false);
    }
    public override void StateWork()
    {
        SpawnBox.Instance.SpawnTimer -= Time.deltaTime;
        if (SpawnBox.Instance.SpawnTimer > PlayerPrefsManager.SpawnTime)
        {
            SpawnBox.Instance.SpawnTimer = PlayerPrefsManager.SpawnTime;
        }
        // At zero, CheckGround swaps in the spawn state, or the stop state when no stand is empty.
        // The spawn state's constructor resets the timer, so the later CheckGround call sees a
        // positive value.
        if (SpawnBox.Instance.SpawnTimer <= 0)
        {
            SpawnBox.Instance.SpawnTimer = 0;
            CheckGround();
        }
        CheckGround();
        // If a box filled the last stand this frame, this replaces the spawn state with the stop
        // state before it ever runs.
        if (!SpawnBox.Instance.CheckStandHasEmpty(1))
        {
            SpawnBoxStateContentScript.SetState(new SpawnBoxStopState(SpawnBoxStateContentScript));
            return;
        }
    }

    void CheckGround()
    {
        if (SpawnBox.Instance.SpawnTimer <= 0)
        {
            if (SpawnBox.Instance.CheckStandHasEmpty(1))
            {
                SpawnBoxStateContentScript.SetState(new SpawnBoxDoSpawnState(SpawnBoxStateContentScript));
                return;
            }
            else
            {
                SpawnBoxStateContentScript.SetState(new SpawnBoxStopState(SpawnBoxStateContentScript));
                return;
            }
        }
    }
}

public class SpawnBoxDoSpawnState : ISpawnBoxState
{
    /// <summary>
    /// Constructing this state spawns one box immediately and restarts the countdown; its StateWork
    /// then picks counting or stopped on the next frame.
    /// </summary>
    public SpawnBoxDoSpawnState(SpawnBoxStateContent spawnBoxStateContent) : base(spawnBoxStateContent)
    {
        SpawnBoxStateContentScript = spawnBoxStateContent;
        SpawnBox.Instance.CloneBox();
        SpawnBox.Instance.SpawnTimer = PlayerPrefsManager.SpawnTime;
        SpawnBox.Instance.ShowFull(false);
    }

    public override void StateWork()
    {
        if (SpawnBox.Instance.CheckStandHasEmpty(1))
        {
            SpawnBoxStateContentScript.SetState(new SpawnBoxUpdateState(SpawnBoxStateContentScript));
            return;
        }

        SpawnBoxStateContentScript.SetState(new SpawnBoxStopState(SpawnBoxStateContentScript));
    }
}

public class SpawnBoxStopState : ISpawnBoxState
{
    public SpawnBoxStopState(SpawnBoxStateContent spawnBoxStateContent) : base(spawnBoxStateContent)
    {
        SpawnBoxStateContentScript = spawnBoxStateContent;
        SpawnBox.Instance.SpawnTimer = PlayerPrefsManager.SpawnTime;
        SpawnBox.Instance.ShowFull(true);
    }

    public override void StateWork()
    {
        if (SpawnBox.Instance.CheckStandHasEmpty(1))
        {
            SpawnBoxStateContentScript.SetState(new SpawnBoxUpdateState(SpawnBoxStateContentScript));
            return;
        }
    }
}
