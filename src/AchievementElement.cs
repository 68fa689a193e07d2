using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// One row of PopupAchievement. It shows the first of the four tiers not yet claimed (2 in the
/// saved state): its name, the goal's info, the progress and the ornament it awards. The reward
/// button shows while that tier is ready (1); once all four are claimed the row shows the last
/// tier with the finished mark.
/// </summary>
public class AchievementElement : MonoBehaviour
{
    [SerializeField]
    Text TextName = null;

    [SerializeField]
    Text TextInfo = null;

    [SerializeField]
    Text TextProgress = null;

    [SerializeField]
    Image ImageAward = null;

    [SerializeField]
    GameObject ButtonReward = null;

    [SerializeField]
    GameObject ImageFinish = null;

    public GameObject GetButtonReward()
    {
        return ButtonReward;
    }

    /// <summary>
    /// id is the goal index 0–5; AchievementManager takes it 1-based with the active scene's build
    /// index, as PopupAchievement does.
    /// </summary>
    public void SetState(int id, int now)
    {
        int stage = SceneManager.GetActiveScene().buildIndex;
        PlayerPrefsManager.AchievementGetStateStruct state = PlayerPrefsManager.AchievementGetState[id];
        AchievementManager manager = Singleton<AchievementManager>.Instance;

        string name;
        int times;
        int award;
        int get;
        if (state.Get1 != 2)
        {
            name = manager.Name1(id + 1, stage);
            times = manager.Times1(id + 1, stage);
            award = manager.Award1(id + 1, stage);
            get = state.Get1;
        }
        else if (state.Get2 != 2)
        {
            name = manager.Name2(id + 1, stage);
            times = manager.Times2(id + 1, stage);
            award = manager.Award2(id + 1, stage);
            get = state.Get2;
        }
        else if (state.Get3 != 2)
        {
            name = manager.Name3(id + 1, stage);
            times = manager.Times3(id + 1, stage);
            award = manager.Award3(id + 1, stage);
            get = state.Get3;
        }
        else
        {
            name = manager.Name4(id + 1, stage);
            times = manager.Times4(id + 1, stage);
            award = manager.Award4(id + 1, stage);
            get = state.Get4;
        }

        TextName.text = name;
        TextInfo.text = manager.Info(id + 1, stage);
        // Progress stops at the goal, e.g. 60 of 50 shows as 50/50.
        TextProgress.text = Mathf.Min(now, times) + "/" + times;
        ImageAward.sprite = SingletonMono<AllCatSprite>.Instance.GetOrnamentIconSprite(Singleton<OrnamentManager>.Instance.GetOrnament(award).icon);
        ButtonReward.SetActive(get == 1);
        ImageFinish.SetActive(get == 2);
    }
}
