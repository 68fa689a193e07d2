/*
 * Shows the summary for a travel whose every story has been seen, taken from the HTravelData
 * passed to Show. It shows the travel's photo and name, a tip text for that travel, and the last
 * speaker of its last story. Share sends that speaker's icon, and Close returns to the travel list
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPopupTravelComplete : HPopup
{
    public const string NAME = "PopupTravelComplete";

    [SerializeField] private Image _imgName;
    [SerializeField] private Image _imgPhoto;
    [SerializeField] private Text _txtProgress;
    [SerializeField] private Slider _slider;
    [SerializeField] private Text _txtContent;
    [SerializeField] private Image _imgVisitor;

    private HTravelData _data;

    public override void Show(object data)
    {
        _data = data as HTravelData;
        MoveInScreen();
        _UpdateContent();
    }

    private void _UpdateContent()
    {
        // The progress text and slider are filled in and then hidden at the end of this method.
        var progress = Singleton<HTravelManager>.Instance.GetCompleteTravelStoryCount(_data.id);
        var maxProgress = Singleton<HTravelManager>.Instance.GetTravelStory(_data.id).Count;
        _txtProgress.text = HLocalizationManager.Localize("travel_main_progress", progress, maxProgress);
        _slider.value = (float)progress / maxProgress;
        _imgPhoto.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(_data.photo);
        _imgName.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(_data.imgName);
        _imgName.SetNativeSize();
        var story = Singleton<HTravelManager>.Instance.GetTravelStory(_data.id);
        // The visitor is the last speaker in the travel's final story. This needs at least one
        // story, and that story needs at least one talk.
        var talks = Singleton<HTravelManager>.Instance.GetStoryTalk(story[story.Count - 1]);
        _imgVisitor.sprite = SingletonMono<AllOtherSprite>.Instance.GetTravelSprite(talks[talks.Length - 1].talkerIcon);
        _txtContent.text = HLocalizationManager.Localize("travel_complete_tip_" + _data.id);
        _txtProgress.enabled = false;
        _slider.gameObject.SetActive(false);
    }

    public void OnClickBtnShare()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        var story = Singleton<HTravelManager>.Instance.GetTravelStory(_data.id);
        var talks = Singleton<HTravelManager>.Instance.GetStoryTalk(story[story.Count - 1]);
        HCanvasShare.Show(HCanvasShare.Type.Travel, 0, "33", "travel_share_" + _data.id, talks[talks.Length - 1].talkerIcon);
    }

    public void OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
        // Goes back to the travel list by name; the name equals HPopupTravelMain.NAME.
        SingletonMono<PopupManager>.Instance.ShowHPopup("PopupTravelMain", null);
    }
}
