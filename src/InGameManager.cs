using System.Collections;
using UnityEngine;
using Assets.Scripts.Common;
using Assets.Scripts.Util;

/// <summary>
/// 인게임 씬 관리자. The whole game is set up once a run; the scene's own parts on every start of
/// the scene.
/// </summary>
public class InGameManager : MonoBehaviour
{
	public static InGameManager instance;

	/// <summary>
	/// Set up once a run: a scene reload after a cloud load must not set it up again.
	/// </summary>
	private static bool isGameInitialized = false;

	public GameObject loadingTopPanel;
	public GameObject shopGroups;
	public DialogManager dialogPopupManager;
	public UILabel coinLabel;
	public RoulletteDrumController roulletteDrumController;
	public WallController wallController;
	public GameObject[] ledObjects;

	/// <summary>
	/// 슬롯 드럼 한 줄의 그림 수.
	/// </summary>
	public int slotImageCount = 5;
	public float wallTime = 5f;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (!isGameInitialized)
		{
			isGameInitialized = true;
			InitializeGame();
		}

		roulletteDrumController.Initialize(0, slotImageCount);
		UpdateUserInfo();
	}

	private void InitializeGame()
	{
		LanguageType language;
		Common.defalutLanguage = System.Enum.TryParse(Application.systemLanguage.ToString(), out language) ? language : LanguageType.English;

		GameDataManager.GetInstance().LoadData();
		LocalStringDatabase.Initialize(Common.defalutLanguage);
		CountryCodeDatabase.Initialize();

		AdMobMediationManager.Instance.Initialize();
		if (!UserInfoManager.GetInstance().isNoAdPurchased)
		{
			AdMobMediationManager.Instance.LoadBanner();
			AdMobMediationManager.Instance.LoadInterstitial();
		}

		BillingManager.Instance.Initialize();
		GameCloudSaveManager.Instance.Initialize();
		ExtraSDKManager.Instance.Initialize();

		SoundManager.Instance.SetEnableBGM(Prefs.GetBoolean(PrefsKeys.SettingBGM, true));
		SoundManager.Instance.SetEnableSFX(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));
	}

	public void UpdateUserInfo()
	{
		coinLabel.text = FMUtil.FormatComma(UserInfoManager.GetInstance().userCoin);
	}

	/// <summary>
	/// 광고 보고 코인 받기.
	/// </summary>
	public void OnRewardADCoin()
	{
		AdMobMediationManager.Instance.ShowRewardBasedVideo((result, message) =>
		{
			if (result == AdMobMediationManager.AdsResult.Rewarded)
			{
				UserInfoManager.GetInstance().SetUserCoin(GameDataManager.GetInstance().adRewardCoin);
				UpdateUserInfo();
			}
		}, UpdateUserInfo);
	}

	public void OnClickMoreGame()
	{
		Application.OpenURL(GameDataManager.GetInstance().moreGameURL);
	}

	/// <summary>
	/// The slot drum's listener call on a hit: the wall goes up.
	/// </summary>
	public void OnEndRoulletteDrum(int atariIndex)
	{
		wallController.StartWall(wallTime);
	}

	#region LED
	public void ThreeDelayShineLED()
	{
		ShineLED(new LedShineData(LedShineType.ThreeDelay, 3, 0.1f, 0.3f));
	}

	public void AllSubRelayTweenkleShineLED(float durationTime)
	{
		ShineLED(new LedShineData(LedShineType.AllSubRelayTweenkle, durationTime / 0.1f, 0.1f, durationTime));
	}

	public void AllTweenkleShineLED(float durationTime)
	{
		ShineLED(new LedShineData(LedShineType.AllTweenkle, durationTime / 0.2f + 1, 0.2f, durationTime));
	}

	/// <summary>
	/// A new effect replaces the running one.
	/// </summary>
	private void ShineLED(LedShineData ledShineData)
	{
		StopCoroutine("_shineLED");
		StartCoroutine("_shineLED", ledShineData);
	}

	/// <summary>
	/// shineCount blinks, shineDelayTime apart, within durationTime; then all LEDs go off.
	/// </summary>
	private IEnumerator _shineLED(LedShineData ledShineData)
	{
		float shineTime = 0f;
		for (int shine = 0; shine < ledShineData.shineCount && shineTime <= ledShineData.durationTime; shine++)
		{
			for (int i = 0; i < ledObjects.Length; i++)
				ledObjects[i].SetActive(IsShineLED(ledShineData.type, i, shine));

			yield return new WaitForSeconds(ledShineData.shineDelayTime);
			shineTime += ledShineData.shineDelayTime;
		}

		for (int i = 0; i < ledObjects.Length; i++)
			ledObjects[i].SetActive(false);
	}

	private static bool IsShineLED(LedShineType type, int ledIndex, int shine)
	{
		switch (type)
		{
			case LedShineType.ThreeDelay:
				// 세 무리가 차례로 켜진다.
				return ledIndex % 3 <= shine;
			case LedShineType.AllSubRelayTweenkle:
				// 이웃한 LED 가 번갈아 켜진다.
				return (ledIndex + shine) % 2 == 0;
			default:
				// 모두 함께 깜빡인다.
				return shine % 2 == 0;
		}
	}
	#endregion
}
