using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown once every piece of furniture is owned: more is still to come.
/// </summary>
public class PopupToBeContinue : HPopup
{
    public const string NAME = "PopupToBeContinue";

    [SerializeField] private Text _txtContent = null;

    public override void Show(object data)
    {
        MoveInScreen();
        _txtContent.text = HLocalizationManager.Localize("apartment_to_be_continue");
    }

    public void OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        MoveOutScreen();
    }
}
