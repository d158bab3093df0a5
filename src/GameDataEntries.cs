/*
 * Plain data records for shop items, achievements and leaderboards, filled by
 * GameDataManager.LoadData from the JSON tables; numbers and strings use the anti-cheat obscured
 * types.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


public class ShopData
{
    public enum ChargeType
    {
        _Dia = 0,
        _Gold = 1,
        _NoAd = 2,
        _Size = 3,
    }

    public ChargeType type;
    public ObscuredInt index = 0;
    public ObscuredInt value = 0;
    public ObscuredInt bonus = 0;
    public ObscuredInt price = 0;
    public ObscuredString localPrice = string.Empty;
    public ObscuredBool isShow = false;
    public ObscuredString itemId = string.Empty;

    /// <summary>
    /// The bonus is a whole percent applied with integer arithmetic before flooring. Value 1000
    /// with bonus 15 gives 150, for a total of 1150; value 333 with bonus 10 gives 3330/100 = 33,
    /// for a total of 366.
    /// </summary>
    public ObscuredInt totalValue
    {
        get { return value + Mathf.FloorToInt(value * bonus / 100); }
    }

    /// <summary>
    /// The bonus part alone, computed the same way totalValue adds it.
    /// </summary>
    public ObscuredInt bonusValue
    {
        get { return Mathf.FloorToInt(value * bonus / 100); }
    }
}

public class AchievementData
{
    public ObscuredInt index = 0;
    public ObscuredString name = string.Empty;
    public SocialAchievementType type = SocialAchievementType.Size;
    public ObscuredString socialId = string.Empty;
    public ObscuredString iosCode = string.Empty;
    public ObscuredString aosCode = string.Empty;
    public ObscuredInt completeValue = 0;
}

public class LeaderboardData
{
    public ObscuredInt index = 0;
    public ObscuredString name = string.Empty;
    public ObscuredString iosCode = string.Empty;
    public ObscuredString aosCode = string.Empty;
}
