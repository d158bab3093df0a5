/*
 * Checks the game data, string and country lookups against the tables loaded at game start.
 * Upgrade lookups past the top level return the top level's values and a diff of -1. Shop lookups
 * find items by ID even when there is no entry at index 0. Missing strings return either a marker
 * or the key itself, depending on the call.
 */
using Xunit;

public class GameDataTests : GameTest
{
    static GameDataManager Data
    {
        get { return GameDataManager.GetInstance(); }
    }

    [Fact]
    public void LookupsReadTheLoadedTables()
    {
        Assert.Equal(3, Data.GetAbilityMaxLevel(AbilityType.RefrashCoin));
        Assert.Equal(100, Data.GetUpgradeNeedCoin(AbilityType.RefrashCoin, 0));
        // Float results are compared to three decimal places.
        Assert.Equal(0.75f, Data.GetDiffUpgradeValue(AbilityType.RefrashCoin, 1), 3);
        Assert.Equal(2.25f, Data.GetAbilityValue(AbilityType.RefrashCoin, 2), 3);
        ShopData shopData = Data.GetShopDataByItemID("com.example.coin5000");
        // The total of 5750 less the bonus of 750 leaves 5000, so the total is the base plus the
        // bonus.
        Assert.Equal(5750, (int)shopData.totalValue);
        Assert.Equal(750, (int)shopData.bonusValue);
        Assert.Null(Data.GetShopDataByItemID("com.example.none"));
    }

    [Fact]
    public void PastTheTopLevelTheTopLevelAnswers()
    {
        // Level 10 is past the top level of 3. The top level's cost of 900 and value of 3 come
        // back, and the diff is -1 because there is no next level.
        Assert.Equal(900, Data.GetUpgradeNeedCoin(AbilityType.RefrashCoin, 10));
        Assert.Equal(3f, Data.GetAbilityValue(AbilityType.RefrashCoin, 10), 3);
        Assert.Equal(-1f, Data.GetDiffUpgradeValue(AbilityType.RefrashCoin, 10));
    }

    [Fact]
    public void ShopLookupNeedsNoIndexZero()
    {
        // The no-ad item is still found, at its own index 3, with the index-0 entry removed.
        WithoutShopIndexZero(() => Assert.Equal(3, (int)Item("com.example.noad").index));
    }

    [Fact]
    public void ShopBonusIsTruncated()
    {
        // The bonus comes out as a whole 9, and the total of 108 is 99 plus that truncated bonus.
        ShopData shopData = Data.GetShopDataByItemID("com.example.coin99");
        Assert.Equal(9, (int)shopData.bonusValue);
        Assert.Equal(108, (int)shopData.totalValue);
    }
}

public class StringTests : GameTest
{
    [Fact]
    public void TablesGiveTheAskedLanguageAndEnglishWhereItIsMissing()
    {
        LanguageType before = Common.defalutLanguage;
        try
        {
            // Both the default language and the tables are switched, and all are restored in
            // finally, because every test shares the loaded tables.
            Common.defalutLanguage = LanguageType.Korean;
            StringDatabase.Initialize();
            LocalStringDatabase.Initialize(LanguageType.Korean);
            Assert.Equal("확인", StringDatabase.GetString("UI_DialogBox_Confirm"));
            // This key has no Korean text, so the English text is returned.
            Assert.Equal("There is no saved game.", StringDatabase.GetString("UI_CloudGameLoadFailedDesc1"));
            Assert.Equal("불러오는 중...", LocalStringDatabase.GetString("LOCAL_Loading"));
            Assert.Equal("Retry", LocalStringDatabase.GetString("LOCAL_Retry"));
        }
        finally
        {
            Common.defalutLanguage = before;
            StringDatabase.Initialize();
            LocalStringDatabase.Initialize(before);
        }
    }

    [Fact]
    public void MissingKeyGivesTheMarkerOrTheKey()
    {
        // GetString returns the marker for a missing key, while GetStringOrOrgString returns the
        // key itself. Both databases behave the same way.
        Assert.Equal("[STRING]", StringDatabase.GetString("UI_Missing"));
        Assert.Equal("UI_Missing", StringDatabase.GetStringOrOrgString("UI_Missing"));
        Assert.Equal("[STRING]", LocalStringDatabase.GetString("LOCAL_Missing"));
        Assert.Equal("LOCAL_Missing", LocalStringDatabase.GetStringOrOrgString("LOCAL_Missing"));
    }
}

public class CountryTests : GameTest
{
    [Fact]
    public void LookupByTwoLetterCode()
    {
        Assert.Equal(410, CountryCodeDatabase.GetCountryCodeData("KR").nCode);
        Assert.Equal("flag_us", CountryCodeDatabase.GetNationalFlagName("US"));
        // An unknown code gives null data and the flag name none.
        Assert.Null(CountryCodeDatabase.GetCountryCodeData("ZZ"));
        Assert.Equal("none", CountryCodeDatabase.GetNationalFlagName("ZZ"));
    }
}
