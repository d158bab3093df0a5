using System;
using UnityEngine;

/// <summary>
/// The user's data: coins, the no-ad purchase and the date of the last cloud save.
/// </summary>
public class UserInfoManager
{
	private const string PrefsKey = "UserInfo";

	private static UserInfoManager _instance;

	public int userCoin = 0;
	public bool isNoAdPurchased = false;
	public string saveDate = string.Empty;

	/// <summary>
	/// 클라우드 저장이 실패하면 되돌릴 이전 저장 날짜.
	/// </summary>
	private string prevSaveDate = string.Empty;

	public static UserInfoManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new UserInfoManager();
		}

		return _instance;
	}

	/// <summary>
	/// 주어진 코인을 더해준다.
	/// </summary>
	public void SetUserCoin(int coin)
	{
		userCoin += coin;
	}

	public void SetNoAdPurchased()
	{
		isNoAdPurchased = true;
	}

	public void SetSaveDate()
	{
		prevSaveDate = saveDate;
		saveDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
	}

	public void CloudSaveFailRecoverySaveDate()
	{
		saveDate = prevSaveDate;
	}

	/// <summary>
	/// The data loaded from the cloud becomes the user's data.
	/// </summary>
	public void CloudLoadDataString(string loadData)
	{
		_instance = Serializer.StringToObjectDeserialize<UserInfoManager>(loadData);
	}

	public void CloudLoadDataByte(byte[] loadData)
	{
		_instance = Serializer.ByteArrayToObjectDeserialize<UserInfoManager>(loadData);
	}

	public void SaveData()
	{
		PlayerPrefs.SetString(PrefsKey, Serializer.ObjectToStringSerialize(this));
		PlayerPrefs.Save();
	}
}
