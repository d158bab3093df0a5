/*
 * Reads settings from PlayerPrefs, where a bool is stored as the int 1 for true; PrefsKeys holds
 * the key names.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
	public static class PrefsKeys
	{
		public const string SettingBGM = "SettingBGM";
		public const string SettingSFX = "SettingSFX";
	}

	public static class Prefs
	{
		public static bool GetBoolean(string key, bool defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
		}
	}
}
