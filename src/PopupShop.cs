/*
 * The shop. It lists a row for each furniture level below the top one (CatManager.Max); a row
 * shows once its level is unlocked, that is reached (MaxLevel) and neither 7 nor 11, the levels
 * Cat never unlocks. Buying a row pays its cost (half while the discount runs), counts the
 * purchase in BuyTimes and BuyCatsTimes and puts a box of that level on the first empty stand.
 * Three more rows hang on GameSystem's timers: the free gift (no ad, VideoGiftTime), the gift for a
 * GiftBox video (FreeGiftTime, the timer GameSystem keeps when that video closes) and the discount
 * for a CoinDiscount video (300 s of discount, then 7200 s until the next). The timers call the
 * setters from GameSystem.Start on, so nothing here waits for the shop's own Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupShop : Popup
{
	[SerializeField]
	private GameObject ButtonClose;

	/// <summary>
	/// Row template, cloned once a level under ElementParent; it needs the children Icon (Image),
	/// Name (Text) and Price (Text), and a tap on the row buys.
	/// </summary>
	[SerializeField]
	private GameObject ElementTemplate;

	[SerializeField]
	private Transform ElementParent;

	[SerializeField]
	private GameObject BoxPrefab;

	[SerializeField]
	private GameObject ButtonFreeGift;

	[SerializeField]
	private Text TextFreeGift;

	[SerializeField]
	private GameObject ButtonVideoGift;

	[SerializeField]
	private Text TextVideoGift;

	[SerializeField]
	private GameObject ButtonDiscount;

	[SerializeField]
	private Text TextDiscount;

	public static PopupShop Instance { get; private set; }

	private List<GameObject> _elements = new List<GameObject>();

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		AddClickEvent(ButtonClose, OnClickEvent);
		AddClickEvent(ButtonFreeGift, OnClickEvent);
		AddClickEvent(ButtonVideoGift, OnClickEvent);
		AddClickEvent(ButtonDiscount, OnClickEvent);
	}

	public void ShowShop()
	{
		MoveInScreen();
		_UpdateElements();
	}

	/// <summary>
	/// Cat calls this after a merge; which rows are unlocked follows MaxLevel, so the rows are
	/// refreshed.
	/// </summary>
	public void UnlockShopElement(int level)
	{
		_UpdateElements();
	}

	/// <summary>
	/// Seconds left before the free gift can be taken again.
	/// </summary>
	public void SetVideoGiftStatus(int time)
	{
		TextFreeGift.text = _TimeText(time);
	}

	/// <summary>
	/// Seconds left before the video gift can be taken again.
	/// </summary>
	public void SetFreeGiftText(int time)
	{
		TextVideoGift.text = _TimeText(time);
	}

	/// <summary>
	/// Both discount timers call this; the running discount is shown first, then the wait for the
	/// next one.
	/// </summary>
	public void SetDiscountTimeText(int time)
	{
		GameSystem gameSystem = SingletonMono<GameSystem>.Instance;
		TextDiscount.text = _TimeText(gameSystem.ShopDiscountTime > 0 ? gameSystem.ShopDiscountTime : gameSystem.ShopDiscountVideoTime);
	}

	public void OnShopDiscountTimeFinish()
	{
		_UpdateElements();
	}

	private void OnClickEvent(GameObject gameObjectClick)
	{
		if (gameObjectClick.Equals(ButtonClose))
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			MoveOutScreen();
		}
		else if (gameObjectClick.Equals(ButtonFreeGift) && PlayerPrefsManager.VideoGiftTime <= 0)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			_ReceiveGift(SingletonMono<GameSystem>.Instance.StartVideoGiftTime);
		}
		else if (gameObjectClick.Equals(ButtonVideoGift) && PlayerPrefsManager.FreeGiftTime <= 0)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			if (!SpawnBox.Instance.CheckStandHasEmpty(1))
			{
				SingletonMono<PopupManager>.Instance.ShowPopupNotEnoughLand();
				return;
			}
			PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.GiftBox, delegate
			{
				_ReceiveGift(SingletonMono<GameSystem>.Instance.StartFreeGiftTime);
			});
		}
		else if (gameObjectClick.Equals(ButtonDiscount) && PlayerPrefsManager.ShopDiscountTime <= 0 && PlayerPrefsManager.ShopDiscountVideoTime <= 0)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			PrironorAdController.GetInstance().CheckAndShowVideoAd(AD_BLOCKID_INDEX.CoinDiscount, delegate
			{
				SingletonMono<GameSystem>.Instance.StartShopDiscountTime();
				SingletonMono<GameSystem>.Instance.StartShopDiscountVideoTime();
				_UpdateElements();
			});
		}
	}

	/// <summary>
	/// A gift is an advanced box (type 1) on an empty stand; the gift's timer starts only when the
	/// box was placed.
	/// </summary>
	private void _ReceiveGift(BuyAfterDo buyAfterDo)
	{
		if (SpawnBox.Instance.CloneBox(1))
		{
			buyAfterDo();
		}
		else
		{
			SingletonMono<PopupManager>.Instance.ShowPopupNotEnoughLand();
		}
	}

	private void _OnClickElement(GameObject gameObjectClick)
	{
		int level = _elements.IndexOf(gameObjectClick) + 1;
		float price = _GetPrice(level);
		if (SingletonMono<GameInfo>.Instance.Money < price)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			PopupFloatingTips.ShowTips(HLocalizationManager.Localize("shop_money_not_enough"));
			return;
		}
		CatStand stand = SingletonMono<CatObjectGroup>.Instance.CatStandList.Find(it => it.CatSit.childCount <= 0 && it.BoxSit.childCount <= 0);
		if (stand == null)
		{
			SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Buttons);
			SingletonMono<PopupManager>.Instance.ShowPopupNotEnoughLand();
			return;
		}
		SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ShopButtons);
		SingletonMono<GameInfo>.Instance.Money -= price;
		// BuyTimes holds one count a level, level 1 at index 0.
		List<int> buyTimes = PlayerPrefsManager.BuyTimes;
		while (buyTimes.Count < level)
		{
			buyTimes.Add(0);
		}
		buyTimes[level - 1]++;
		PlayerPrefsManager.BuyTimes = buyTimes;
		PlayerPrefsManager.BuyCatsTimes++;
		PopupAchievement.Instance.AddBuyCats();
		Object.Instantiate(BoxPrefab).GetComponent<Box>().SetBoxData(0, level, stand.BoxSit, stand.CatSit);
		SingletonMono<CatObjectGroup>.Instance.SaveGroupState();
		_UpdateElements();
	}

	private float _GetPrice(int level)
	{
		float price = Singleton<CatManager>.Instance.Cost(level, SceneManager.GetActiveScene().buildIndex);
		return PlayerPrefsManager.ShopDiscountTime > 0 ? price * 0.5f : price;
	}

	private ShopElementState _GetState(int level)
	{
		if (level > PlayerPrefsManager.MaxLevel || level == 7 || level == 11)
		{
			return ShopElementState.Lock;
		}
		return SingletonMono<GameInfo>.Instance.Money < _GetPrice(level) ? ShopElementState.MoneyNotEnough : ShopElementState.CanBuy;
	}

	/// <summary>
	/// The rows are cloned on first use, so a merge before the shop was ever opened finds them too.
	/// </summary>
	private void _UpdateElements()
	{
		int stage = SceneManager.GetActiveScene().buildIndex;
		if (_elements.Count == 0)
		{
			ElementTemplate.SetActive(false);
			for (int level = 1; level <= Singleton<CatManager>.Instance.Max(stage); level++)
			{
				GameObject element = Object.Instantiate(ElementTemplate, ElementParent);
				element.name = "ShopElement_" + level;
				AddClickEvent(element, _OnClickElement);
				_elements.Add(element);
			}
		}
		for (int i = 0; i < _elements.Count; i++)
		{
			int level = i + 1;
			ShopElementState state = _GetState(level);
			_elements[i].SetActive(state != ShopElementState.Lock);
			if (state == ShopElementState.Lock)
			{
				continue;
			}
			_elements[i].transform.Find("Icon").GetComponent<Image>().sprite = SingletonMono<AllCatSprite>.Instance.GetCatSprite(level);
			_elements[i].transform.Find("Name").GetComponent<Text>().text = Singleton<CatManager>.Instance.Name(level, stage);
			Text textPrice = _elements[i].transform.Find("Price").GetComponent<Text>();
			textPrice.text = SystemTools.ToUnitString(_GetPrice(level));
			textPrice.color = state == ShopElementState.MoneyNotEnough ? Color.red : Color.white;
		}
	}

	private string _TimeText(int time)
	{
		return time > 0 ? SystemTools.TimeString(time) : string.Empty;
	}
}
