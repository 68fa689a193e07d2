using UnityEngine;

public class TrackUtil 
{
    /// <summary>
    /// Stays null until InitDlog succeeds; every event method checks it, so calls made before init
    /// or off Android are dropped without error.
    /// </summary>
    private static AndroidJavaClass _DlogUtil = null;

    /// <summary>
    /// Call once before any event is sent. A missing bridge class is logged and the tracker remains
    /// disabled.
    /// </summary>
    public static void InitDlog()
    {
        try
        {
            _DlogUtil = new AndroidJavaClass("com.velnovan.bridge.DlogUtil");
        }
        catch (System.Exception)
        {
            Debug.LogError("Not found DlogUtil Class.");
        }
    }
                      
	public static void Login()
	{
		if (_DlogUtil != null)
		{
			_DlogUtil.CallStatic("Login");
		}
	}

	public static void Logout()
	{
		if (_DlogUtil != null)
		{
			_DlogUtil.CallStatic("Logout");
		}
	}

    /// <summary>
    /// All four strings go to the native "EventFlow" method in this order; callers pass
    /// empty strings for unused slots, the default of the last two.
    /// </summary>
    public static void CustomEvent(string id, string param, string value = "", string ext = "")
    {
        if (_DlogUtil != null)
        {
			_DlogUtil.CallStatic("EventFlow", id, param, value, ext);
        }
    }

    /// <summary>
    /// 游戏币流通
    /// </summary>
    /// <param name="level"></param>
    /// <param name="iMoneyType"></param>
    /// <param name="iMoney"></param>
    /// <param name="afterMoney"></param>
    /// <param name="addOrReduce"></param>
    /// <param name="reason"></param>
    /// <param name="subReason"></param>
    /// <param name="extStr1"></param>
    public static void MoneyFlow(int level, int iMoneyType, int iMoney, int afterMoney, int addOrReduce, int reason, int subReason, string extStr1)
    {
        // The eight arguments go across the JNI boundary in this order, so the native signature
        // must match in count and types.
        if (_DlogUtil != null)
        {
			_DlogUtil.CallStatic("MoneyFlow", level, iMoneyType, iMoney,
                afterMoney, addOrReduce, reason, subReason, extStr1);
        }
    }

    /// <summary>
    /// 游戏币和道具流通
    /// </summary>
    /// <param name="iGoodsType"></param>
    /// <param name="iGoodsId"></param>
    /// <param name="count"></param>
    /// <param name="iMoney"></param>
    /// <param name="level"></param>
    /// <param name="moneyType"></param>
    /// <param name="extStr1"></param>
    public static void ItemMoneyFlow(int iGoodsType, int iGoodsId, int count, int iMoney, int level, int moneyType, string extStr1)
    {
        // Argument order here differs from MoneyFlow: level and moneyType come after the goods
        // fields.
        if (_DlogUtil != null)
        {
			_DlogUtil.CallStatic("ItemMoneyFlow", iGoodsType, iGoodsId, count, iMoney, level, moneyType, extStr1);
        }
    }

    /// <summary>
    /// 道具流通
    /// </summary>
    /// <param name="iGoodsType"></param>
    /// <param name="iGoodsId"></param>
    /// <param name="afterCount"></param>
    /// <param name="count"></param>
    /// <param name="reason"></param>
    /// <param name="subReason"></param>
    /// <param name="isAdd"></param>
    /// <param name="extStr1"></param>
    public static void ItemFlow(int iGoodsType, int iGoodsId, int afterCount, int count, int reason, int subReason, int isAdd, string extStr1)
    {
        // isAdd is an int rather than a bool, so the values line up with the native method's
        // parameter types.
        if (_DlogUtil != null)
        {
            _DlogUtil.CallStatic("ItemFlow", iGoodsType, iGoodsId, afterCount, count, reason, subReason, isAdd, extStr1);
        }
    }

    /// <summary>
    /// flag true sends "PauseGame" and false sends "ResumeGame", both through the generic EventFlow
    /// channel.
    /// </summary>
    public static void OnApplicationPause(bool flag, string page)
    {
        if (_DlogUtil != null)
            _DlogUtil.CallStatic("EventFlow", flag ? "PauseGame" : "ResumeGame", page, string.Empty, string.Empty);
    }
}
