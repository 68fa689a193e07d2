/*
 * Drives the furniture purchase dialog from the manager's pending purchase id, where an id above 0
 * means a purchase is pending. UpdateContent fills in the name and price for that id. Buying or
 * closing clears the id with PrepareBuyFurniture(0), and a buy that the heart balance covers
 * equips the piece, pays its price and records the purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class HBuyFurniture : MonoBehaviour
{
    [SerializeField]
    private Text _txtContent;
    [SerializeField]
    private Text _txtPrice;
    public void UpdateContent()
    {
        if (Singleton<HApartmentManager>.Instance.currentPrepareBuyFurnitureId > 0)
        {
            HFurnitureData data = Singleton<HApartmentManager>.Instance.GetFurnitureData(Singleton<HApartmentManager>.Instance.currentPrepareBuyFurnitureId);
            _txtContent.text = HLocalizationManager.Localize("apartment_buy_furniture_content", data.name);
            _txtPrice.text = data.price.ToString();
        }
    }

    public void OnClickBtnBuy()
    {
        // The id is copied first because the pending id is cleared below, before the heart check,
        // so it is gone whether or not the purchase succeeds.
        int furnitureId = Singleton<HApartmentManager>.Instance.currentPrepareBuyFurnitureId;
        if (furnitureId > 0)
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
            Singleton<HApartmentManager>.Instance.PrepareBuyFurniture(0);
            HFurnitureData data = Singleton<HApartmentManager>.Instance.GetFurnitureData(furnitureId);
            if (Singleton<HApartmentManager>.Instance.heart >= data.price)
            {
                Singleton<HApartmentManager>.Instance.EquipFurniture(furnitureId, 0, data.price);
				Singleton<HApartmentManager>.Instance.TryFurnitureAce(furnitureId, 0);
				TrackUtil.CustomEvent("purchase_furniture", furnitureId.ToString(), string.Empty, string.Empty);
                // Once the count of owned pieces reaches the total furniture count, every piece is
                // bought and the continuation popup is shown.
                if (Singleton<HApartmentManager>.Instance.furnituresState.Count >= Singleton<HApartmentManager>.Instance.furnitures.Length)
                {
                    SingletonMono<PopupManager>.Instance.ShowHPopup("PopupToBeContinue");
                }
            }
            else
            {
                PopupFloatingTips.ShowTips(HLocalizationManager.Localize("heart_not_enough"));
            }
        }
    }

    public void OnClickBtnClose()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
        Singleton<HApartmentManager>.Instance.PrepareBuyFurniture(0);
    }
}
