/// <summary>
/// Maps seventeen ad slot indexes, numbered 0 to 16 by the outer constants, to ids in the nested
/// DlogID class, which numbers the same slots differently. ConvertToDlogParam is the only link
/// between the two sets: it switches on an index and returns the DlogID constant with the same
/// name. A caller can therefore keep slot indexes and convert one only when it needs the DlogID
/// number.
/// </summary>
public class AD_BLOCKID_INDEX
{
    /// <summary>
    /// Ids for the same slots in a second numbering that ranges over 1 to 21 and does not follow
    /// slot order; for example, AdvanceBox is 14 here but 3 as an index. DailyVideo and HeartReward
    /// have no index constant, so ConvertToDlogParam never returns them.
    /// </summary>
    public class DlogID
    {
        public const int DoubleCoinOffline = 1;
        public const int DoubleCoin = 3;
        public const int GiftBox = 4;
        public const int AdvanceBox = 14;
        public const int Accelerate = 2;
        public const int CoinDiscount = 5;
        public const int ShopBox = 15;
        public const int Lottery = 6;
        public const int FloatingReward = 11;
        public const int SummerBackground = 10;
        public const int AutoCombine = 13;
        public const int DoubleTaskReward = 9;
        public const int DoubleAchievementReward = 7;
        public const int Travel = 19;
        public const int TravelUnlock = 16;
        public const int GoldBox = 17;
        public const int DoubleLottery = 18;
        public const int DailyVideo = 20;
        public const int HeartReward = 21;
    }

    /// <summary>
    /// Slot indexes run contiguously from 0 to 16 and must stay distinct, because each one is a
    /// constant case label in ConvertToDlogParam and duplicate labels would not compile.
    /// </summary>
    public const int DoubleCoinOffline = 0;
    public const int DoubleCoin = 1;
    public const int GiftBox = 2;
    public const int AdvanceBox = 3;
    public const int Accelerate = 4;
    public const int CoinDiscount = 5;
    public const int ShopBox = 6;
    public const int Lottery = 7;
    public const int FloatingReward = 8;
    public const int SummerBackground = 9;
    public const int AutoCombine = 10;
    public const int DoubleTaskReward = 11;
    public const int DoubleAchievementReward = 12;
    public const int Travel = 13;
    public const int TravelUnlock = 14;
    public const int GoldBox = 15;
    public const int DoubleLottery = 16;

    /// <summary>
    /// Returns the DlogID value that shares the index's name; for example, Travel (13) gives 19 and
    /// TravelUnlock (14) gives 16.
    /// </summary>
    public static int ConvertToDlogParam(int index)
    {
        int param = 0;
        switch (index)
        {
            case DoubleCoinOffline:
                param = DlogID.DoubleCoinOffline;
                break;
            case DoubleCoin:
                param = DlogID.DoubleCoin;
                break;
            case GiftBox:
                param = DlogID.GiftBox;
                break;
            case AdvanceBox:
                param = DlogID.AdvanceBox;
                break;
            case Accelerate:
                param = DlogID.Accelerate;
                break;
            case CoinDiscount:
                param = DlogID.CoinDiscount;
                break;
            case ShopBox:
                param = DlogID.ShopBox;
                break;
            case Lottery:
                param = DlogID.Lottery;
                break;
            case FloatingReward:
                param = DlogID.FloatingReward;
                break;
            case SummerBackground:
                param = DlogID.SummerBackground;
                break;
            case AutoCombine:
                param = DlogID.AutoCombine;
                break;
            case DoubleTaskReward:
                param = DlogID.DoubleTaskReward;
                break;
            case DoubleAchievementReward:
                param = DlogID.DoubleAchievementReward;
                break;
            case Travel:
                param = DlogID.Travel;
                break;
            case TravelUnlock:
                param = DlogID.TravelUnlock;
                break;
            case GoldBox:
                param = DlogID.GoldBox;
                break;
            case DoubleLottery:
                param = DlogID.DoubleLottery;
                break;
            // An index outside 0 to 16 lands here, and the method returns the initial 0, a value
            // that no DlogID constant uses.
            default:
                break;
        }
        return param;
    }
}
