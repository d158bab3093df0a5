using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 게임 전역에서 쓰는 값과 도우미 함수.
/// </summary>
public static class Common
{
	public const string GameSceneName = "InGame";

	/// <summary>
	/// 문자열 테이블의 언어. 시작할 때 기기 언어로 정해진다.
	/// </summary>
	public static LanguageType defalutLanguage = LanguageType.English;

	public static int showedInterstitialAdCount = 0;

	public static InGameManager InGmaeManager
	{
		get { return InGameManager.instance; }
	}

	/// <summary>
	/// Loads the resource of the asset type that fileType names, or null where it is missing; with
	/// isLogError the miss is logged as an error.
	/// </summary>
	public static Object ResourceLoad(string path, FileType fileType, bool isLogError = false)
	{
		System.Type assetType = null;
		if (fileType == FileType.json)
			assetType = typeof(TextAsset);

		Object resource = Resources.Load(path, assetType);
		if (resource == null && isLogError)
			Debug.LogError("Resource not found: " + path);

		return resource;
	}

	/// <summary>
	/// 광고용 기기 언어 코드 (두 글자).
	/// </summary>
	public static string GetDeviceLangByAds()
	{
		return defalutLanguage == LanguageType.Korean ? "ko" : "en";
	}

	public static void GameRestart()
	{
		SceneManager.LoadScene(GameSceneName);
	}
}
