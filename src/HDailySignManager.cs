/*
 * Data shapes for daily sign-in: reward rows per day, a JsonUtility wrapper array, and the saved
 * day and time.
 */
using UnityEngine;

[System.Serializable]
public class HDailySignData {
    public int day;
    public int reward;
    public string title;
}

[System.Serializable]
public class HAllDailySignData
{
    public HDailySignData[] all;
}

[System.Serializable]
public class HDailySignState {
    public int day;
    public int time;
}
