/*
 * Shows one row of the ornament book: a cat's icon and number, as many of its ornaments as there
 * are item slots, the ornament photos layered on the cat, and a ratio line from OrnamentManager.
 * UpdateContent sets the cat ID that the icon click handler later reads, so it must run before a
 * tap is handled. Owned ornaments show a rarity background and their photo; unowned ones are
 * greyed with the undiscovered material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable so the item's two images can be assigned in the inspector.
/// </summary>
[Serializable]
public class OrnamentItem
{
    public Image imgItemBG;
    public Image imgIcon;
}

public class OrnamentElement : MonoBehaviour
{
    [SerializeField]
    private Text _txtNum;

    [SerializeField]
    private Image _imgCatIcon;

    /// <summary>
    /// Indexed in step with _items, so it needs at least as many entries.
    /// </summary>
    [SerializeField]
    private Image[] _imgCatOrnaments;

    [SerializeField]
    private Text _txtAttribute;

    [SerializeField]
    private Image _imgAttribute;

    [SerializeField]
    private OrnamentItem[] _items;

    /// <summary>
    /// Needs three sprites: 0 for unowned, 1 for owned common, 2 for owned rare.
    /// </summary>
    [SerializeField]
    private Sprite[] _ornamentItemBGSprites;

    [SerializeField]
    private Material CatNotDiscoverMaterial;

    private int _catId;

    private void Start()
    {
        // Only the first two item icons get click handlers, matching the two cases in
        // OnClickEvent.
        EventTriggerListener.Get(_items[0].imgIcon.gameObject).onClick += OnClickEvent;
        EventTriggerListener.Get(_items[1].imgIcon.gameObject).onClick += OnClickEvent;
    }

    public void UpdateContent(int catId, int index)
    {
        _catId = catId;
        // Two-digit numbering: 7 shows "07", 12 shows "12".
        _txtNum.text = (index < 10) ? "0" + index : index.ToString();
        _imgCatIcon.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(_catId);
        // A cat counts as discovered once the highest level reached is at least its ID; otherwise
        // its icon uses the undiscovered material.
        if (PlayerPrefsManager.MaxLevel >= _catId)
        {
            _imgCatIcon.material = null;
        }
        else
        {
            _imgCatIcon.material = CatNotDiscoverMaterial;
        }
        List<int> catOrnament = Singleton<OrnamentManager>.Instance.GetCatOrnament(catId);
        if (catOrnament != null)
        {
            // Bounded by both the ornament list and the slot count, so a cat with three ornaments
            // and two slots shows the first two.
            for (int i = 0; i < Mathf.Min(catOrnament.Count, _items.Length); i++)
            {
                OrnamentData ornament = Singleton<OrnamentManager>.Instance.GetOrnament(catOrnament[i]);
                _UpdateOrnamentItem(ornament, _items[i], _imgCatOrnaments[i]);
            }
        }
        int ratioByCat = Singleton<OrnamentManager>.Instance.GetRatioByCat(_catId);
        // The attribute text and its image are shown only for a positive ratio.
        if (ratioByCat > 0)
        {
            _txtAttribute.text = HLocalizationManager.Localize(
                "ornament_ratio_content", SystemTools.PercentStr(ratioByCat, 10));
            _txtAttribute.enabled = true;
            _imgAttribute.enabled = true;
        }
        else
        {
            _txtAttribute.enabled = false;
            _imgAttribute.enabled = false;
        }
    }

    private void _UpdateOrnamentItem(OrnamentData data, OrnamentItem ornamentItem, Image imgCatOrnament)
    {
        ornamentItem.imgIcon.sprite = SingletonMono<AllCatSprite>.Instance.GetOrnamentIconSprite(data.icon);
        if (Singleton<OrnamentManager>.Instance.IsOwned(data.id))
        {
            ornamentItem.imgItemBG.sprite = ((data.rare > 0) ? _ornamentItemBGSprites[2] : _ornamentItemBGSprites[1]);
            ornamentItem.imgIcon.material = null;
            imgCatOrnament.sprite = SingletonMono<AllCatSprite>.Instance.GetOrnamentPhotoSprite(data.photo);
            // Sibling order sets draw order among the photos: a positive pos goes first and is
            // drawn behind the others, otherwise it goes last and is drawn in front.
            if (data.pos > 0)
            {
                imgCatOrnament.transform.SetAsFirstSibling();
            }
            else
            {
                imgCatOrnament.transform.SetAsLastSibling();
            }
            imgCatOrnament.enabled = true;
        }
        else
        {
            ornamentItem.imgItemBG.sprite = _ornamentItemBGSprites[0];
            ornamentItem.imgIcon.material = CatNotDiscoverMaterial;
            imgCatOrnament.enabled = false;
        }
    }

    private void OnClickEvent(GameObject gameObjectClick)
    {
        List<int> catOrnament = Singleton<OrnamentManager>.Instance.GetCatOrnament(_catId);
        // Only an owned ornament opens its info popup; taps on unowned ones, or on a slot the cat
        // has no ornament for, do nothing.
        if (gameObjectClick.Equals(_items[0].imgIcon.gameObject))
        {
            // The count checks keep a cat with fewer ornaments from indexing past the end of its
            // list.
            if (catOrnament != null && catOrnament.Count > 0 && Singleton<OrnamentManager>.Instance.IsOwned(catOrnament[0]))
            {
                SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
                SingletonMono<PopupManager>.Instance.ShowPopupOrnamentInfo(catOrnament[0]);
            }
        }
        else if (gameObjectClick.Equals(_items[1].imgIcon.gameObject) && catOrnament != null && catOrnament.Count > 1 && Singleton<OrnamentManager>.Instance.IsOwned(catOrnament[1]))
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            SingletonMono<PopupManager>.Instance.ShowPopupOrnamentInfo(catOrnament[1]);
        }
    }
}
