/*
 * Fills one daily-task row from HDailyTaskManager's state and data for a task type, and turns a
 * claim tap into a double-reward popup whose callback hands the reward back to the manager.
 * UpdateContent must run before OnClickBtnReceive, because the click handler and the popup
 * callback both use the type that UpdateContent stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskElement : MonoBehaviour
{
    [SerializeField]
    private Text _txtContent;

    [SerializeField]
    private Text _txtProgress;

    [SerializeField]
    private Slider _slider;

    [SerializeField]
    private Text _txtReceive;

    [SerializeField]
    private Image _imgReceived;

    [SerializeField]
    private Button _btnReceive;

    [SerializeField]
    private Text _txtReward;

    /// <summary>
    /// Set by UpdateContent; read by the claim tap and by the popup callback.
    /// </summary>
    private HDailyTaskManager.Type _type;
    
    public void UpdateContent(HDailyTaskManager.Type type)
    {
        _type = type;
        HDailyTaskState state = Singleton<HDailyTaskManager>.Instance.GetState(type);
        HDailyTaskData data = Singleton<HDailyTaskManager>.Instance.GetData(type, state.level);
        // A limited task with no progress yet is hidden once the player is already at or past its
        // limit. Board tasks check the current level and advanced-cat tasks check the highest
        // level reached; the hidden row keeps its old texts.
        if (data.limit > 0 && state.conditionValue == 0)
        {
            if ((type == HDailyTaskManager.Type.UnlockBoard && SingletonMono<GameInfo>.Instance.Level >= data.limit)
                || (type == HDailyTaskManager.Type.UnlockAdvanceCat && PlayerPrefsManager.MaxLevel >= data.limit))
            {
                gameObject.SetActive(false);
                return;
            }
        }

        // Clamped so the display never passes the target: conditionValue 7 with condition 5 shows
        // "5/5" and a full slider.
        int value = Mathf.Min(state.conditionValue, data.condition);

        if (type == HDailyTaskManager.Type.UnlockAdvanceCat)
        {
            // format for new cat id 
            string catname = Singleton<CatManager>.Instance.Name(state.conditionExt, 1);
            _txtContent.text = string.Format(data.content, catname);
        }
        else
        {
            _txtContent.text = string.Format(data.content, data.condition);
        }

        _txtProgress.text = value + "/" + data.condition;
        _slider.value = value / (float)data.condition;
        _txtReceive.enabled = !state.isComplete;
        _imgReceived.enabled = state.isComplete;
        // Claiming is possible only while the task is not marked complete and progress has reached
        // the target; a completed task shows the received image in place of the receive text.
        _btnReceive.interactable = !state.isComplete && value >= data.condition;
        _txtReward.text = SystemTools.ToUnitString(state.reward);
        gameObject.SetActive(true);
    }

    public void OnClickBtnReceive()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        HDailyTaskState state = Singleton<HDailyTaskManager>.Instance.GetState(_type);
        SingletonMono<PopupManager>.Instance.ShowHPopup("PopupDoubleReward", new PopupDoubleReward.Data()
        {
            callback = _OnDoubleRewardCallback,
            adIndex = AD_BLOCKID_INDEX.DoubleTaskReward,
            sharePicture = null,
            shareDlogParam = null,
            content = SystemTools.ToUnitString(state.reward) + " x2",
            txtVideo = HLocalizationManager.Localize("double_reward_btn_video"),
            title = HLocalizationManager.Localize("double_reward_title_double")
        });
        // Analysis
        TrackUtil.CustomEvent("Carnival_claim", string.Empty, string.Empty, string.Empty);
    }

    private void _OnDoubleRewardCallback(bool flag)
    {
        // The popup reports true for the doubled path, giving a multiplier of 2; otherwise the
        // base reward is granted with 1.
        Singleton<HDailyTaskManager>.Instance.ReceiveReward(_type, flag ? 2f : 1f);
    }
}
