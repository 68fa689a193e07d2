/*
 * Shows one cell of the cat photo album. SetElementData clamps the id into the game's level range
 * and shows a two-digit number and the cat sprite, greyed with a material while the cat is
 * undiscovered. Clicking a discovered cell opens the share-photo popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoElement : MonoBehaviour
{
	[SerializeField]
	private GameObject ElementBack;

	[SerializeField]
	private Text TextNum;

	[SerializeField]
	private Image ImageCatIcon;

	[SerializeField]
	private Material CatNotDiscoverMaterial;

	private int ID;

	private void Start()
	{
		EventTriggerListener.Get(ElementBack).onClick += OnClickEvent;
	}

	public void SetElementData(int id)
	{
		// Clamps the id, e.g. 0 becomes 1 and anything above the game's max level becomes that
		// max.
		ID = id;
		if (ID < 1)
		{
			ID = 1;
		}
		if (ID > SingletonMono<GameInfo>.Instance.GetGameMaxLevel())
		{
			ID = SingletonMono<GameInfo>.Instance.GetGameMaxLevel();
		}
		// Pads single digits, e.g. 7 shows as "07".
		TextNum.text = ((ID >= 10) ? ID.ToString() : ("0" + ID));
		ImageCatIcon.sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(ID);
		// A cat counts as discovered when the player's max level has reached its id; a null
		// material restores normal drawing.
		if (PlayerPrefsManager.MaxLevel >= ID)
		{
			ImageCatIcon.material = null;
		}
		else
		{
			ImageCatIcon.material = CatNotDiscoverMaterial;
		}
	}

	private void OnClickEvent(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals(ElementBack) && PlayerPrefsManager.MaxLevel >= ID)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			SingletonMono<PopupManager>.Instance.ShowPopupSharePhoto(ID);
		}
	}
}
