/*
 * Shows one cat choice in a travel cat list. UpdateContent records the cat id, draws the cat's
 * icon and owned ornaments, and switches between the normal and selected backgrounds. It also
 * prints the cat's tour and heart buffs from HApartmentManager. catId returns the id from the most
 * recent UpdateContent call.
 */
using UnityEngine;
using UnityEngine.UI;

public class HTravelSelectCatItem : MonoBehaviour
{
    [SerializeField] private Image _imgBG;
    [SerializeField] private Image _imgBGSelected;
    [SerializeField] private Image _imgCatIcon;
    [SerializeField] private Image[] _imgCatOrnaments = new Image[0];
    [SerializeField] private Image _imgSelected;
    [SerializeField] private Text _txtTourBuff;
    [SerializeField] private Text _txtHeartBuff;

    private int _catId;
    public int catId { get { return _catId; } }

    public void UpdateContent(int catId, bool isSelected)
    {
        _catId = catId;
        _imgCatIcon.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(_catId);
        var lst = Singleton<OrnamentManager>.Instance.GetCatOrnament(catId);

        // Slots past the list length are cleared of the last cat's ornaments.
        for (int i = 0; i < _imgCatOrnaments.Length; i++)
        {
            _imgCatOrnaments[i].enabled = false;
        }

        if (lst != null)
        {
            // Ornaments beyond the available image slots are dropped.
            for (int i = 0; i < Mathf.Min(lst.Count, _imgCatOrnaments.Length); i++)
            {
                _UpdateOrnamentItem(Singleton<OrnamentManager>.Instance.GetOrnament(lst[i]), _imgCatOrnaments[i]);
            }
        }

        // A selected item swaps the plain background for the selected one and shows the selection
        // image.
        _imgSelected.enabled = isSelected;
        _imgBGSelected.enabled = isSelected;
        _imgBG.enabled = !isSelected;

        var catData = Singleton<HApartmentManager>.Instance.GetApartmentCatData(_catId);
        // The tour buff is shown with a minus sign and the heart buff with a plus, both formatted
        // by SystemTools.PercentStr with 10 as the second argument.
        _txtTourBuff.text = "-" + SystemTools.PercentStr(catData.tourBuff, 10);
        _txtHeartBuff.text = "+" + SystemTools.PercentStr(catData.heartBuff, 10);
    }

    /// <summary>
    /// Shows an ornament only if OrnamentManager reports it owned; otherwise the slot stays hidden.
    /// A pos above 0 moves the image to first sibling, drawn behind its siblings, and any other pos
    /// moves it to last sibling, drawn on top.
    /// </summary>
    private void _UpdateOrnamentItem(OrnamentData data, Image imgCatOrnament)
    {
        if (Singleton<OrnamentManager>.Instance.IsOwned(data.id))
        {
            imgCatOrnament.sprite = SingletonMono<AllCatSprite>.Instance.GetOrnamentPhotoSprite(data.photo);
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
            imgCatOrnament.enabled = false;
        }
    }
}
