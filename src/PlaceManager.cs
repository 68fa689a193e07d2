/*
 * Reads place rows from "Table/PlaceData" and precomputes a world position for each grid cell.
 * Every query chooses between two column sets by the screen's height-to-width ratio, rounded to
 * two decimals. Below 2 it uses the plain fields; at 2 or above it uses the fields ending in X.
 * Each position stacks a place on the chain its UnderID names, adding a height for each support's
 * type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlaceManager : Singleton<PlaceManager>
{
    AllPlaceData AllPlaceData;
    Dictionary<string, PlaceData> PlaceDataTable = new Dictionary<string, PlaceData> ();
    /// <summary>
    /// Indexed by a row's SetX and SetY (or SetXX and SetYX), so both indices must be 0 to 9.
    /// </summary>
    Vector2[,] Vector2Array = new Vector2[10, 10];
    float Proportion;

    public PlaceManager()
    {
        // For example, a 1920 by 1080 screen gives 1.78 and uses the plain fields, while 2340 by
        // 1080 gives 2.17 and uses the X fields.
        Proportion = (float)System.Math.Round((float)Screen.height / Screen.width,2);
        var asset = Resources.Load("Table/PlaceData") as TextAsset;
        if (asset != null)
        {
            AllPlaceData = JsonUtility.FromJson<AllPlaceData>(asset.text);
            // The whole table is filled first, so a support listed after the place it holds still
            // counts in AddHeight.
            for (int i = 0; i < AllPlaceData.PlaceData.Length; i++)
            {
                PlaceDataTable.Add(AllPlaceData.PlaceData[i].ID, AllPlaceData.PlaceData[i]);
            }
            for (int i = 0; i < AllPlaceData.PlaceData.Length; i++)
            {
                if (Proportion < 2)
                {
                    // x starts at -7.26 and steps 3.58 per column, so column 1 sits at -3.68. y is
                    // 0.84 plus the stacked height below. SetY only chooses the cell and does not
                    // enter the position.
                    Vector2Array[AllPlaceData.PlaceData[i].SetX, AllPlaceData.PlaceData[i].SetY] = Vector2.right * -7.26f + Vector2.right * AllPlaceData.PlaceData[i].SetX * 3.58f + Vector2.up * 0.84f + Vector2.up * AddHeight(AllPlaceData.PlaceData[i].UnderID);
                }
                else
                {
                    Vector2Array[AllPlaceData.PlaceData[i].SetXX, AllPlaceData.PlaceData[i].SetYX] = Vector2.right * -7.26f + Vector2.right * AllPlaceData.PlaceData[i].SetXX * 3.58f + Vector2.up * 0.84f + Vector2.up * AddHeight(AllPlaceData.PlaceData[i].UnderIDX);
                }
            }
        }
    }

    /// <summary>
    /// Sums one height per support down the chain until "None", an ID not in the table, or a type
    /// outside 0 to 8 ends it. Types 0-1 add 0.71, 2-4 add 3.55, 5-6 add 6.74 and 7-8 add 0.36. For
    /// example, a place whose support is type 2, resting on a type 0 place over "None", is raised
    /// by 3.55 + 0.71 = 4.26. The chain must not loop back on itself.
    /// </summary>
    float AddHeight(string underID)
    {
        if (underID == "None")
        {
            return 0;
        }
        if (!PlaceDataTable.ContainsKey(underID))
        {
            return 0;
        }
        switch (Proportion < 2 ? PlaceDataTable[underID].Type : PlaceDataTable[underID].TypeX)
        {
            case 0:
            case 1:
                return 0.71f + AddHeight(Proportion < 2 ? PlaceDataTable[underID].UnderID : PlaceDataTable[underID].UnderIDX);
            case 2:
            case 3:
            case 4:
                return 3.55f + AddHeight(Proportion < 2 ? PlaceDataTable[underID].UnderID : PlaceDataTable[underID].UnderIDX);
            case 5:
            case 6:
                return 6.74f + AddHeight(Proportion < 2 ? PlaceDataTable[underID].UnderID : PlaceDataTable[underID].UnderIDX);
            case 7:
            case 8:
                return 0.36f + AddHeight(Proportion < 2 ? PlaceDataTable[underID].UnderID : PlaceDataTable[underID].UnderIDX);
            default:
                return 0;
        }
    }

    /// <summary>
    /// An unknown ID gives 0, which is also a real type value, so callers cannot tell the two
    /// apart.
    /// </summary>
    public int Type(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return 0;
        }
        return Proportion < 2 ? PlaceDataTable[id].Type : PlaceDataTable[id].TypeX;
    }

    public Vector2 SetPosition(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return Vector2.zero;
        }
        return Vector2Array[Proportion < 2 ? PlaceDataTable[id].SetX : PlaceDataTable[id].SetXX, Proportion < 2 ? PlaceDataTable[id].SetY : PlaceDataTable[id].SetYX];
    }

    public float BoardWidth(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return 0;
        }
        return Proportion < 2 ? PlaceDataTable[id].BoardWidth : PlaceDataTable[id].BoardWidthX;
    }

    public float CameraSize(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return 0;
        }
        return Proportion < 2 ? PlaceDataTable[id].CameraSize : PlaceDataTable[id].CameraSizeX;
    }

    public Vector2 MoveTarget(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return Vector2.zero;
        }
        return Vector2.right * (Proportion < 2 ? PlaceDataTable[id].MovePosX : PlaceDataTable[id].MovePosXX) + Vector2.up * (Proportion < 2 ? PlaceDataTable[id].MovePosY : PlaceDataTable[id].MovePosYX);
    }

    /// <summary>
    /// Each Active flag is read from the row alone, with no ratio-dependent X variant, and an
    /// unknown ID gives false.
    /// </summary>
    public bool ActiveBallBlue(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return false;
        }
        return PlaceDataTable[id].ActiveBallBlue;
    }

    public bool ActiveBallYellow(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return false;
        }
        return PlaceDataTable[id].ActiveBallYellow;
    }

    public bool ActiveBell(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return false;
        }
        return PlaceDataTable[id].ActiveBell;
    }

    public bool ActiveStairL(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return false;
        }
        return PlaceDataTable[id].ActiveStairL;
    }

    public bool ActiveStairR(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return false;
        }
        return PlaceDataTable[id].ActiveStairR;
    }

    public bool ActiveWoolGreen(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return false;
        }
        return PlaceDataTable[id].ActiveWoolGreen;
    }

    public bool ActiveWoolPurple(string id)
    {
        if (!PlaceDataTable.ContainsKey(id))
        {
            return false;
        }
        return PlaceDataTable[id].ActiveWoolPurple;
    }
}
