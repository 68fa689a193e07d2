/*
 * Defines serializable structs, each holding one row of game data: achievements, cats, levels,
 * localized text, ornaments, places and prices. Each row type also has a wrapper struct whose only
 * field is an array of those rows. [System.Serializable] lets Unity serialize these structs
 * through their public fields by field name. Renaming a field therefore changes the name it is
 * serialized under.
 */
using UnityEngine;

[System.Serializable]
public struct AchievementData
{
    /// <summary>
    /// The suffixes 1 to 4 on Name, Times and Award line up, so each achievement holds four
    /// parallel sets of these values.
    /// </summary>
    public int ID;
    public uint Name1;
    public uint Name2;
    public uint Name3;
    public uint Name4;
    public uint Info;

    public int Times1;
    public int Times2;
    public int Times3;
    public int Times4;

    public int Award1;
    public int Award2;
    public int Award3;
    public int Award4;
}

[System.Serializable]
public struct AllAchievementData
{
    public AchievementData[] AchievementData;
}

[System.Serializable]
public struct AllCatData
{
    public CatData[] CatData;
}

[System.Serializable]
public struct AllLevelData
{
    public LevelData[] LevelData;
}

[System.Serializable]
public struct AllLocaliztion
{
    public Localiztion[] LocaliztionData;
}

[System.Serializable]
public struct AllOrnamentData
{
    /// <summary>
    /// Unlike the other wrappers, this array field is named all rather than after its element type.
    /// </summary>
    public OrnamentData[] all;
}

[System.Serializable]
public struct AllPlaceData
{
    public PlaceData[] PlaceData;
}

[System.Serializable]
public struct AllPriceData
{
    public PriceData[] PriceData;
}

[System.Serializable]
public struct CatData
{
    public int ID;
    public uint Name;
    public float Earn;
    public float Cost;
}

[System.Serializable]
public struct LevelData
{
    public int Level;
    public int Exp;
}

[System.Serializable]
public struct Localiztion
{
    /// <summary>
    /// ID is uint, the same type as the Name and Info fields of AchievementData and CatData.
    /// </summary>
    public uint ID;

    /// <summary>
    /// There is one string per Language member, with names that match.
    /// </summary>
    public string EN;
    public string ES;
    public string ZH_TW;
    public string ZH_CH;
    public string JA;
    public string KO;
    public string DE;
    public string FR;
    public string IT;
}

[System.Serializable]
public struct OrnamentData
{
    /// <summary>
    /// This struct uses lowercase field names, unlike the other row structs.
    /// </summary>
    public int id;
    public string name;
    public string desc;
    public int rare;
    public int ratio;
    public int catId;
    public int pos;
    public string icon;
    public string photo;
}

[System.Serializable]
public struct PlaceData
{
    public string ID;
    public int Type;
    public int SetX;
    public int SetY;
    public string UnderID;
    public float BoardWidth;
    public float CameraSize;
    public float MovePosX;
    public float MovePosY;

    /// <summary>
    /// Fields ending in an extra X repeat the set above them (Type, SetX, SetY, UnderID,
    /// BoardWidth, CameraSize, MovePosX, MovePosY) as a second set of values.
    /// </summary>
    public int TypeX;
    public int SetXX;
    public int SetYX;
    public string UnderIDX;
    public float BoardWidthX;
    public float CameraSizeX;
    public float MovePosXX;
    public float MovePosYX;

    public bool ActiveBallBlue;
    public bool ActiveBallYellow;
    public bool ActiveBell;
    public bool ActiveStairL;
    public bool ActiveStairR;
    public bool ActiveWoolGreen;
    public bool ActiveWoolPurple;
}

[System.Serializable]
public struct PriceData
{
    public int Level;
    public float UpgradeBox;
    public float SpawnTime;
}
