/// <summary>
/// Ad slot indices used by callers, plus their analytics ids in DlogID; the two numberings differ
/// and are joined only by ConvertToDlogParam.
/// </summary>
public class AD_BLOCKID_INDEX
{
    /// <summary>
    /// Analytics ids are not in slot order, and DailyVideo and HeartReward have no slot index.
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
    /// Maps a slot index to its analytics id, e.g. TravelUnlock 14 to 16; unknown indices return 0.
    /// New slots need a case here as well.
    /// </summary>
    public static int ConvertToDlogParam(int index)
    {
        int param = 0;
        switch (index)
        {
            case 0:
                param = DlogID.DoubleCoinOffline;
                break;
            case 1:
                param = DlogID.DoubleCoin;
                break;
            case 2:
                param = DlogID.GiftBox;
                break;
            case 3:
                param = DlogID.AdvanceBox;
                break;
            case 4:
                param = DlogID.Accelerate;
                break;
            case 5:
                param = DlogID.CoinDiscount;
                break;
            case 6:
                param = DlogID.ShopBox;
                break;
            case 7:
                param = DlogID.Lottery;
                break;
            case 8:
                param = DlogID.FloatingReward;
                break;
            case 9:
                param = DlogID.SummerBackground;
                break;
            case 10:
                param = DlogID.AutoCombine;
                break;
            case 11:
                param = DlogID.DoubleTaskReward;
                break;
            case 12:
                param = DlogID.DoubleAchievementReward;
                break;
            case 13:
                param = DlogID.Travel;
                break;
            case 14:
                param = DlogID.TravelUnlock;
                break;
            case 15:
                param = DlogID.GoldBox;
                break;
            case 16:
                param = DlogID.DoubleLottery;
                break;
            default:
                break;
        }
        return param;
    }
}
