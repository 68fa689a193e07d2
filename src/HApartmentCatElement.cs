/*
 * One row in the cat list for a furniture slot. It shows the cat's number, picture and buffs, and
 * marks whether the cat is already housed. A click checks the cat into that furniture, or out of
 * it, through HApartmentManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class HApartmentCatElement : MonoBehaviour
{
    [SerializeField]
    private GameObject _btnItem = null;

    [SerializeField]
    private Text _txtNum = null;

    [SerializeField]
    private Image _imgCat = null;

    [SerializeField]
    private Image _imgInApartment = null;

    [SerializeField]
    private Text _txtTourBuff = null;

    [SerializeField]
    private Text _txtHeartBuff = null;

    [SerializeField]
    private Image _imgRedPoint = null;

    [SerializeField]
    private Material CatNotDiscoverMaterial = null;

    private int _furnitureId = 0;
    private int _catId = 0;

    void Start()
    {
        EventTriggerListener.Get(_btnItem).onClick += _OnClickEvent;
    }

    public void UpdateContent(int furnitureId, HApartmentCatData data, int index, bool isRedPointEnable)
    {
        _furnitureId = furnitureId;
        _catId = data.id;
        // Numbers are padded to two digits: 7 shows as "07" and 12 stays "12".
        _txtNum.text = index < 10 ? "0" + index.ToString() : index.ToString();
        _imgCat.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(_catId);
        // Cats with ids above MaxLevel are undiscovered and are drawn with the locked material.
        if (PlayerPrefsManager.MaxLevel >= _catId)
        {
            _imgCat.material = null;
        }
        else
        {
            _imgCat.material = CatNotDiscoverMaterial;
        }
        _txtTourBuff.text = "-" + SystemTools.PercentStr(data.tourBuff, 10);
        _txtHeartBuff.text = "+" + SystemTools.PercentStr(data.heartBuff, 10);
        _imgInApartment.enabled = Singleton<HApartmentManager>.Instance.GetFurnitureStateByCat(_catId) != null;
        // The red point marks only the highest unlocked cat, and only when the caller enables it.
        _imgRedPoint.enabled = isRedPointEnable && _catId == PlayerPrefsManager.MaxLevel;
    }

    private void _OnClickEvent(GameObject gameObjectClick)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        if (PlayerPrefsManager.MaxLevel < _catId)
        {
            PopupFloatingTips.ShowTips(HLocalizationManager.Localize("apartment_cat_locked_tip"));
        }
        else
        {
            HFurnitureStateItem fs = Singleton<HApartmentManager>.Instance.GetFurnitureState(_furnitureId);
            // Nothing happens when the furniture has no state entry.
            if (fs != null)
            {
                // While the furniture's current cat is traveling, its occupant cannot be changed.
                if (fs.catId > 0 && fs.catId == Singleton<HTravelManager>.Instance.states.catId)
                {
                    PopupFloatingTips.ShowTips(HLocalizationManager.Localize("apartment_cat_traveling_tip"));
                }
                else
                {
                    // Clicking the cat already in this furniture calls CheckIn with cat 0. Any
                    // other cat is passed by its own id.
                    if (fs.catId == _catId)
                    {
                        Singleton<HApartmentManager>.Instance.CheckIn(_furnitureId, 0);
                    }
                    else
                    {
                        Singleton<HApartmentManager>.Instance.CheckIn(_furnitureId, _catId);
                        TrackUtil.CustomEvent("cats_picked", _catId.ToString(), _furnitureId.ToString(), string.Empty);
                    }
                }
            }
        }
        // Any click clears the red point, including clicks on locked cats.
        _imgRedPoint.enabled = false;
    }
}
