/// <summary>
/// Declares shared delegate signatures and enums. Several enums set None to 0, so a field left at
/// its default value reads as None.
/// </summary>
public delegate void BFCallback(LitJson.JsonData data);

public enum BGMName
{
    None = 0,
    Stage1,
    Stage2,
}
public delegate void BuyAfterDo();
public enum HSpecialTutorialStep
{
    None = 0,
    Lottery,
    Book,
    Apartment,
    Apartment_FurnitureAce,
    Apartment_FurnitureAceOK,
    Apartment_Book,
    Apartment_Tour,
}

public enum HSpecialTutorialType
{
    None = 0,
    Apartment,
    DailySign,
    DailyVideo,
}

/// <summary>
/// The member names match the per-language string fields of Localiztion, in the same order.
/// </summary>
public enum Language
{
    EN, // English
    ES, // Spanish
    ZH_TW, // Chinese (Traditional)
    ZH_CH, // Chinese (Simplified)
    JA, // Japanese
    KO, // Korean
    DE, // German
    FR, // French
    IT, // Italian
}
public delegate void RequestDelegate(int status, string msg);
/// <summary>
/// Lock is 0, so a default or unassigned state is Lock.
/// </summary>
public enum ShopElementState
{
    Lock = 0,
    CanBuy,
    MoneyNotEnough
}

public enum SoundName
{
    None = 0,
    TapBox,
    BoxShow,
    FuseCat,
    NewCat,
    NewStand,
    CatEarnMoney,
    Confetti,
    Buttons,
    ShopButtons,
    SpinStart,
    SpinStop,
    OpenBox,
    DragCat1,
    DragCat2,
    DragCat3,
}

public delegate void MirotoRequestDelegate(string dataString);
