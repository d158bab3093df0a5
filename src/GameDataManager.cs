/*
 * Holds the game's static tables and settings in a lazily created singleton filled from the
 * bundled JSON resource. LoadData first builds the string database, then reads the init section
 * into URLs, ad unit ids and coin amounts. It then reads one level table per ability type, the
 * shop items, achievements and leaderboards, and finally initializes SocialManager. The ability
 * accessors treat each table as levels 0 through Count-1 and clamp at the top level. Shop items
 * are looked up by store item id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Assets.Scripts.Util;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameDataManager
{
	private static GameDataManager _instance;

	/// <summary>
	/// 인터스필셜 광고 매치 수
	/// </summary>
	public int interstitialAdGameCount = 0;

	public int starterCoin = 0;
	public int freeCoin = 0;
	public int adRewardCoin = 0;

	/// <summary>
	/// One dictionary per AbilityType, indexed by the enum's int value and keyed by level. Slots
	/// stay null until LoadData fills them.
	/// </summary>
	public Dictionary<int, AbilityValueData>[] abilitysDatas = new Dictionary<int, AbilityValueData>[(int)AbilityType.Max];
	public Dictionary<int, ShopData> shopDatase = new Dictionary<int, ShopData>();
	public List<AchievementData> achievementDatase = new List<AchievementData>();
	public List<LeaderboardData> leaderboardDatase = new List<LeaderboardData>();

	public string marketUrl = string.Empty;

	public string moreGameURL = string.Empty;

	public string crossPromotionURL = string.Empty;

	public string admob_Android_Banner = string.Empty;
	public string admob_Android_Interstitial = string.Empty;
	public string admob_Android_Reward = string.Empty;
	public string admob_IOS_Banner = string.Empty;
	public string admob_IOS_Interstitial = string.Empty;
	public string admob_IOS_Reward = string.Empty;

	public string velrovoGameID = string.Empty;
	public string velrovoGameID_URL = string.Empty;

	#region Constructor & Destructor
	public GameDataManager()
	{
	}

	/// <summary>
	/// Created on first call. It is a plain class, so no scene object is needed.
	/// </summary>
	public static GameDataManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new GameDataManager();
		}

		return _instance;
	}
	#endregion

	#region Member Functions
	#region Data Functions
	/// <summary>
	/// Empties the loaded tables while keeping the containers; null ability slots, as before
	/// LoadData, are skipped.
	/// </summary>
	public void Initialize()
	{
		for (AbilityType i = AbilityType.RefrashCoin; i < AbilityType.Max; i++)
		{
			if(abilitysDatas[(int)i] != null)
				abilitysDatas[(int)i].Clear();
		}
		shopDatase.Clear();
		achievementDatase.Clear();
		leaderboardDatase.Clear();
	}

	public void InitializeStringData(JsonData jsonData)
	{
        // A failed string database only logs an error; LoadData still goes on to read the rest of
        // the file.
        if (StringDatabase.Initialize(jsonData) == false)
        {
			Debug.LogError("Faild init StringDatabase.");
			return;
        }

		Debug.Log("Complete load StringDatabase.");
	}

	public bool LoadData()
	{
		TextAsset loadFile = Common.ResourceLoad("Data/data", FileType.json, true) as TextAsset;
		// The resource is parsed once into jData, and every section below is read from it.
		JsonData jData = JsonMapper.ToObject(loadFile.text);

		// 문자열 로드
		InitializeStringData(jData);

		// 초기화
		marketUrl = (string)jData["init"]["googleStoreUrl"];
		// The base URL gets the device language code from Common.GetDeviceLangByAds and a fixed
		// screen parameter appended.
		crossPromotionURL = (string)jData["init"]["crossPromotionURL_AOS"] + Common.GetDeviceLangByAds() + "&screen=col";
		interstitialAdGameCount = (int)jData["init"]["interstitialAdGameCount"];
		moreGameURL = (string)jData["init"]["moreGameURL"];
		admob_Android_Banner = (string)jData["init"]["admob_Android_Banner"];
		admob_Android_Interstitial = (string)jData["init"]["admob_Android_Interstitial"];
		admob_Android_Reward = (string)jData["init"]["admob_Android_Reward"];
		admob_IOS_Banner = (string)jData["init"]["admob_IOS_Banner"];
		admob_IOS_Interstitial = (string)jData["init"]["admob_IOS_Interstitial"];
		admob_IOS_Reward = (string)jData["init"]["admob_IOS_Reward"];

		// Read as an int and stored as its decimal string, so 42 becomes "42".
		velrovoGameID = "" + (int)jData["init"]["velrovoGameID"];
		velrovoGameID_URL = (string)jData["init"]["velrovoGameID_URL"];

		starterCoin = (int)jData["init"]["starterCoin"];
		freeCoin = (int)jData["init"]["freeCoin"];
		adRewardCoin = (int)jData["init"]["adRewardCoin"];

		{ // Ability_Data 로드
			JsonData arrayData;

			// Each ability type reads the top-level array whose key is the enum member's name, so
			// the JSON keys must match those names.
			for (AbilityType i = AbilityType.RefrashCoin; i < AbilityType.Max; i++)
			{
				abilitysDatas[(int)i] = new Dictionary<int, AbilityValueData>();
				arrayData = jData[i.ToString()];
				Debug.Log(string.Format("Loading " + i + ". Total Count [{0}]", arrayData.Count));

				for (int count = 0; count < arrayData.Count; count++)
				{
					try
					{
						AbilityValueData abilityValueData = new AbilityValueData();

						abilityValueData.level = int.Parse(arrayData[count]["LV"].ToString());
						// Values are stored in thousandths: a Value of 1500 yields 1.5f.
						abilityValueData.value = int.Parse(arrayData[count]["Value"].ToString()) / 1000f;
						abilityValueData.upgradeCoin = int.Parse(arrayData[count]["Coin"].ToString());

						abilitysDatas[(int)i].Add(abilityValueData.level, abilityValueData);
					}
					catch (Exception)
					{
						// A row with a missing or non-numeric field, or a level already added, is
						// logged and skipped; the other rows still load.
						Debug.LogError("GameDataManager::Initialize failed! :: " + i);
						continue;
					}
				}

				Debug.Log(string.Format("Loaded " + i + ". Total Count [{0}]", arrayData.Count));
			}
		}


		Debug.Log("Load start. (SocialData)");
		{ // ShopData 로드
			JsonData arrayData = jData["ShopData"];

			for (int count = 0; count < arrayData.Count; count++)
			{
				ShopData shopData = new ShopData();

				JsonData arrData = arrayData[count];

				shopData.index = (int)arrData["index"];
				shopData.type = EnumUtil<ShopData.ChargeType>.Parse((string)arrData["type"]);
				shopData.value = (int)arrData["value"];
				shopData.bonus = (int)arrData["bonus"];
				shopData.price = (int)arrData["price"];
				shopData.localPrice = (string)arrData["localPrice"];
				// Only a show value of exactly 1 makes the item visible.
				shopData.isShow = (int)arrData["show"] == 1;
				shopData.itemId = (string)arrData["item_id"];

				// Items are keyed by index, and this loop has no try, so a duplicate index makes
				// Add throw out of LoadData.
				shopDatase.Add(shopData.index, shopData);
			}
			Debug.Log("Load complete. (ShopData)");


			// AchievementData 로드
			Debug.Log("Load start. (AchievementData)");
			JsonData achievementArrayData = jData["AchievementData"];

			for (int count = 0; count < achievementArrayData.Count; count++)
			{
				AchievementData achievementData = new AchievementData();

				JsonData arrData = achievementArrayData[count];

				achievementData.index = (int)arrData["index"];
				achievementData.name = (string)arrData["name"];
				achievementData.type = EnumUtil<SocialAchievementType>.Parse((string)arrData["type"]);
				achievementData.socialId = (string)arrData["socialId"];
				achievementData.iosCode = (string)arrData["iosCode"];
				achievementData.aosCode = (string)arrData["aosCode"];
				achievementData.completeValue = (int)arrData["completeValue"];
				// Achievements, like leaderboards, keep file order in their lists.
				achievementDatase.Add(achievementData);

			}
			Debug.Log("Load complete. (AchievementData)");


			// LeaderboardData 로드
			Debug.Log("Load start. (LeaderboardData)");
			JsonData lederboardArrayData = jData["LeaderboardData"];

			for (int count = 0; count < lederboardArrayData.Count; count++)
			{
				LeaderboardData leaderboardData = new LeaderboardData();

				JsonData arrData = lederboardArrayData[count];

				leaderboardData.index = (int)arrData["index"];
				leaderboardData.name = (string)arrData["name"];
				leaderboardData.iosCode = (string)arrData["iosCode"];
				leaderboardData.aosCode = (string)arrData["aosCode"];
				leaderboardDatase.Add(leaderboardData);
			}
			// SocialManager.Initialize runs only after the shop, achievement and leaderboard data
			// are loaded.
			Debug.Log("Load complete. (LeaderboardData)");

			// 소셜 초기화
			SocialManager.Instance.Initialize();


			Debug.Log(string.Format("Loaded stageData. Total Count [{0}]", arrayData.Count));
		}

		return true;
	}

	void Start()
	{

	}

	void Update()
	{

	}

	#endregion

	#region Ability Functions
	/// <summary>
	/// The cost of reaching a level sits on that level's row, so the cost from level 3 is row 4's
	/// Coin. At or past the top level, the top row's Coin is returned.
	/// </summary>
	public int GetUpgradeNeedCoin(AbilityType abilityType, int level)
	{
		if (level >= GetAbilityMaxLevel(abilityType))
		{
			return abilitysDatas[(int)abilityType][GetAbilityMaxLevel(abilityType)].upgradeCoin;
		}

		return abilitysDatas[(int)abilityType][level + 1].upgradeCoin;
	}

	/// <summary>
	/// 현재 레벨에서 다음 레벨로 올라갈 때 증가하는 능력치 값 반환.
	/// </summary>
	public float GetDiffUpgradeValue(AbilityType abilityType, int level)
	{
		// Returns -1 at or past the top level. Otherwise it returns row level+1 minus row level,
		// so values 1.5 and 1.2 give 0.3.
		if (level >= GetAbilityMaxLevel(abilityType))
		{
			return -1;
		}

		AbilityValueData nextValueData = abilitysDatas[(int)abilityType][level + 1];

		return nextValueData.value - (abilitysDatas[(int)abilityType][level].value);
	}

	public float GetAbilityValue(AbilityType abilityType, int level)
	{
		// Levels above the top are clamped to the top row.
		if (level >= GetAbilityMaxLevel(abilityType))
		{
			return abilitysDatas[(int)abilityType][GetAbilityMaxLevel(abilityType)].value;
		}

		return abilitysDatas[(int)abilityType][level].value;
	}

	public int GetAbilityMaxLevel(AbilityType abilityType)
	{
		// The top level is Count-1, which matches the keys only when rows run from 0 with no gaps;
		// 11 rows give a top level of 10.
		return abilitysDatas[(int)abilityType].Count - 1;
	}
	#endregion

	public ShopData GetShopDataByItemID(string itemId)
    {
		// Scans all shop items and returns the first match in the dictionary's enumeration order,
		// or null when none matches.
		foreach (ShopData shopData in shopDatase.Values)
        {
			if (shopData.itemId == itemId)
				return shopData;
        }

		return null;
    }

	#endregion
}
