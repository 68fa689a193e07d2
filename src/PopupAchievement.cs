/*
 * Drives the achievement popup, which shows six achievements, each with up to four reward tiers
 * whose saved state is kept in PlayerPrefsManager.AchievementGetState. On Start it pads that saved
 * list to six entries, attaches six observers to a SubjectAchievement, and pushes each saved
 * counter into the subject with Notify. In the saved state a tier value of 1 is treated as
 * claimable, and claiming one writes 2. A reward click claims the lowest claimable tier, grants an
 * ornament, may offer an ad-doubled reward, and refreshes that element. Closing the popup rechecks
 * every entry to show or hide the achievement exclamation mark.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using DG.Tweening;

public class PopupAchievement : Popup
{
    [SerializeField]
    GameObject ButtonClose = null;

    [SerializeField]
    ScrollRect ScrollRectAchievement = null;

    /// <summary>
    /// Slot i shows achievement i, in the same 0 to 5 order as the Notify indexes and the switch in
    /// GetAward; null slots are skipped when wiring and handling clicks.
    /// </summary>
    [SerializeField]
    AchievementElement[] AchievementElementArray = new AchievementElement[6];

    SubjectAchievement SubjectAchievementScript = new SubjectAchievement();

    /// <summary>
    /// Set in Awake, so a later Awake on another instance replaces the reference.
    /// </summary>
    static PopupAchievement instance = null;

    public static PopupAchievement Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Must run before the Add calls and before any click, because the code below indexes
        // AchievementGetState[0..5] directly.
        CheckInitAchievementGetState();

        // Each observer receives both the subject and this popup; the Add calls further down only
        // have observers to notify because attaching happens first.
        SubjectAchievementScript.Attach(new ObserverTapBox(SubjectAchievementScript, this));
        SubjectAchievementScript.Attach(new ObserverReachLevel(SubjectAchievementScript, this));
        SubjectAchievementScript.Attach(new ObserverBuyCatTimes(SubjectAchievementScript, this));
        SubjectAchievementScript.Attach(new ObserverOpenBoxes(SubjectAchievementScript, this));
        SubjectAchievementScript.Attach(new ObserverFuseTimes(SubjectAchievementScript, this));
        SubjectAchievementScript.Attach(new ObserverReachCatLevel(SubjectAchievementScript, this));

        AddClickEvent(ButtonClose, OnClickEvent);

        for (int i = 0; i < AchievementElementArray.Length; i++)
        {
            if (AchievementElementArray[i] == null)
                continue;

            AddClickEvent(AchievementElementArray[i].GetButtonReward(), OnClickEvent);
        }

        // Copies each saved counter into the subject so the observers can bring the elements up to
        // date when the popup starts.
        AddTapBox();
        AddReachLevel();
        AddBuyCats();
        AddOpenBoxes();
        AddFuseTimes();
        AddReachCatLevel();
    }

    void CheckInitAchievementGetState()
    {
        // A list of six or more entries is left untouched; a shorter one, such as an empty list
        // from a first run, gets default structs appended until it holds six.
        if(PlayerPrefsManager.AchievementGetState.Count < 6)
        {
            List<PlayerPrefsManager.AchievementGetStateStruct> tempList = PlayerPrefsManager.AchievementGetState;

            for(int i = tempList.Count; i < 6; i++)
            {
                tempList.Add(new PlayerPrefsManager.AchievementGetStateStruct());
            }

            PlayerPrefsManager.AchievementGetState = tempList;
        }
    }

    /// <summary>
    /// Scrolls to the bottom (normalized position 0) when any tier of achievement 4 or 5 equals 1,
    /// and to the top (1) otherwise; every branch but the last sets the same value.
    /// </summary>
    public void ShowAchievement()
    {
        MoveInScreen();

        if (PlayerPrefsManager.AchievementGetState[4].Get1 == 1 || PlayerPrefsManager.AchievementGetState[5].Get1 == 1)
        {
            ScrollRectAchievement.verticalNormalizedPosition = 0.0f;
        }
        else if (PlayerPrefsManager.AchievementGetState[4].Get2 == 1 || PlayerPrefsManager.AchievementGetState[5].Get2 == 1)
        {
            ScrollRectAchievement.verticalNormalizedPosition = 0.0f;
        }
        else if (PlayerPrefsManager.AchievementGetState[4].Get3 == 1 || PlayerPrefsManager.AchievementGetState[5].Get3 == 1)
        {
            ScrollRectAchievement.verticalNormalizedPosition = 0.0f;
        }
        else if (PlayerPrefsManager.AchievementGetState[4].Get4 == 1 || PlayerPrefsManager.AchievementGetState[5].Get4 == 1)
        {
            ScrollRectAchievement.verticalNormalizedPosition = 0.0f;
        }
        else
        {
            ScrollRectAchievement.verticalNormalizedPosition = 1.0f;
        }
    }

    /// <summary>
    /// A single handler serves the close button and every reward button, told apart by the clicked
    /// GameObject.
    /// </summary>
    void OnClickEvent(GameObject gameObjectClick)
    {
        if (gameObjectClick.Equals(ButtonClose) == true)
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

            MoveOutScreen();

            // Runs after MoveOutScreen so the exclamation mark reflects any tiers still unclaimed
            // when the popup leaves.
            CheckIsGetAward();
        }

        for (int i = 0; i < AchievementElementArray.Length; i++)
        {
            if (AchievementElementArray[i] == null)
                continue;

            // The matching slot index i is also the index into AchievementGetState, and
            // AchievementManager receives it 1-based (i + 1) together with the active scene's
            // build index.
            if (gameObjectClick.Equals(AchievementElementArray[i].GetButtonReward()) == true)
            {
                int index = SceneManager.GetActiveScene().buildIndex;

                //Get award
                if (PlayerPrefsManager.AchievementGetState[i].Get1 == 1)
                {
                    GetAward(i, 1, Singleton<AchievementManager>.Instance.Award1(i + 1, index));
                }
                else if (PlayerPrefsManager.AchievementGetState[i].Get2 == 1)
                {
                    GetAward(i, 2, Singleton<AchievementManager>.Instance.Award2(i + 1, index));
                }
                else if (PlayerPrefsManager.AchievementGetState[i].Get3 == 1)
                {
                    GetAward(i, 3, Singleton<AchievementManager>.Instance.Award3(i + 1, index));
                }
                else if (PlayerPrefsManager.AchievementGetState[i].Get4 == 1)
                {
                    GetAward(i, 4, Singleton<AchievementManager>.Instance.Award4(i + 1, index));
                }

                break;
            }
        }
    }

    /// <summary>
    /// index is the achievement slot (0 to 5), changeState the tier being claimed (1 to 4), and
    /// award the ornament id granted for it.
    /// </summary>
    void GetAward(int index, int changeState, int award)
    {
        // Any tier outside 1..4 returns before a sound plays or state changes.
        if (changeState < 1 || changeState > 4)
            return;

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);

        List<PlayerPrefsManager.AchievementGetStateStruct> tempList = PlayerPrefsManager.AchievementGetState;

        switch (changeState)
        {
            // Marks the claimed tier as 2 so OnClickEvent and CheckIsGetAward stop treating it as
            // claimable.
            case 1: tempList[index].Get1 = 2; break;
            case 2: tempList[index].Get2 = 2; break;
            case 3: tempList[index].Get3 = 2; break;
            case 4: tempList[index].Get4 = 2; break;
        }

        PlayerPrefsManager.AchievementGetState = tempList;

        // One ornament is granted right away, whatever the player does in the follow-up popup.
        Singleton<OrnamentManager>.Instance.ReceiveOrnament(award, 1);

        if (Singleton<OrnamentManager>.Instance.CanUpgrade(award))
        {
            // 광고로 중복 보상 습득시키는 팝업 노출
            OrnamentData ornamentData = Singleton<OrnamentManager>.Instance.GetOrnament(award);
            var param = new PopupDoubleReward.Data
            {
                callback = flag =>
                {
                    // The second ornament is granted only when the popup's callback reports true.
                    if (flag)
                    {
                        Singleton<OrnamentManager>.Instance.ReceiveOrnament(award, 1);
                    }
                },
                adIndex = AD_BLOCKID_INDEX.DoubleAchievementReward,
                sharePicture = null,
                shareDlogParam = null,
                content = ornamentData.name,
                icon = SingletonMono<AllCatSprite>.Instance.GetOrnamentIconSprite(ornamentData.icon),
                txtVideo = HLocalizationManager.Localize("double_reward_btn_again"),
                title = HLocalizationManager.Localize("double_reward_title_double"),
            };

            SingletonMono<PopupManager>.Instance.ShowHPopup("PopupDoubleReward", param);
        }

        // Redraws the claimed element with the subject's current counter so it shows the new tier
        // state.
        switch (index)
        {
            case 0: SetElementData(index, SubjectAchievementScript.TapBox); break;
            case 1: SetElementData(index, SubjectAchievementScript.ReachLevel); break;
            case 2: SetElementData(index, SubjectAchievementScript.BuyCatsTimes); break;
            case 3: SetElementData(index, SubjectAchievementScript.OpenBoxes); break;
            case 4: SetElementData(index, SubjectAchievementScript.FuseTimes); break;
            case 5: SetElementData(index, SubjectAchievementScript.ReachCatLevel); break;
            default: break;
        }
    }

    /// <summary>
    /// Does not check for a null slot, unlike Start and OnClickEvent.
    /// </summary>
    public void SetElementData(int id, int now)
    {
        AchievementElementArray[id].SetState(id, now);
    }

    public void DetachAll()
    {
        SubjectAchievementScript.DetachAll();
    }

    /// <summary>
    /// Each Add method copies one PlayerPrefsManager counter into the subject and notifies with
    /// that achievement's slot index.
    /// </summary>
    public void AddTapBox()
    {
        SubjectAchievementScript.TapBox = PlayerPrefsManager.TapBox;
        SubjectAchievementScript.Notify(0);
    }

    public void AddReachLevel()
    {
        SubjectAchievementScript.ReachLevel = PlayerPrefsManager.Level;
        SubjectAchievementScript.Notify(1);
    }

    public void AddBuyCats()
    {
        SubjectAchievementScript.BuyCatsTimes = PlayerPrefsManager.BuyCatsTimes;
        SubjectAchievementScript.Notify(2);
    }

    public void AddOpenBoxes()
    {
        SubjectAchievementScript.OpenBoxes = PlayerPrefsManager.OpenBoxTimes;
        SubjectAchievementScript.Notify(3);
    }
    
    public void AddFuseTimes()
    {
        SubjectAchievementScript.FuseTimes = PlayerPrefsManager.FuseTimes;
        SubjectAchievementScript.Notify(4);
    }

    public void AddReachCatLevel()
    {
        SubjectAchievementScript.ReachCatLevel = PlayerPrefsManager.MaxLevel;
        SubjectAchievementScript.Notify(5);
    }

    /// <summary>
    /// Shows the exclamation mark at the first entry with any tier equal to 1 and hides it only
    /// when all six entries are checked without one; if the list holds fewer than six entries, it
    /// returns at the first missing index without changing the mark.
    /// </summary>
    void CheckIsGetAward()
    {
        for (int i = 0; i < 6; i++)
        {
            if((PlayerPrefsManager.AchievementGetState.Count - 1) < i)
            {
                return;
            }

            if (PlayerPrefsManager.AchievementGetState[i].Get1 == 1)
            {
                SingletonMono<PageClick>.Instance.ShowExclamationAchievement();
                return;
            }
            else if (PlayerPrefsManager.AchievementGetState[i].Get2 == 1)
            {
                SingletonMono<PageClick>.Instance.ShowExclamationAchievement();
                return;
            }
            else if (PlayerPrefsManager.AchievementGetState[i].Get3 == 1)
            {
                SingletonMono<PageClick>.Instance.ShowExclamationAchievement();
                return;
            }
            else if (PlayerPrefsManager.AchievementGetState[i].Get4 == 1)
            {
                SingletonMono<PageClick>.Instance.ShowExclamationAchievement();
                return;
            }
        }

        SingletonMono<PageClick>.Instance.HideExclamationAchievement();
    }
}
