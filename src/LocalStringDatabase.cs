/*
 * Holds one language's strings, loaded from a JSON resource and keyed by string key, and returns
 * them with escaped newlines turned into real ones.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class LocalStringDatabase : MonoBehaviour {
	public static string NOT_FOUND_STRING { get { return "[STRING]"; } }
	
	static Dictionary<string, string> languages;
	
	/*------------------------------------------------------------------------------------------*/
	/*!
	 \brief  initialize
	 */
	/*------------------------------------------------------------------------------------------*/
	public static bool Initialize(LanguageType langType) {
		// Each call replaces the whole table, and a StrKey repeated in the file keeps its last
		// value.
		languages = new Dictionary<string, string>();
		
		TextAsset file = (Common.ResourceLoad("Data/localString", FileType.json) as TextAsset);
		JsonData resultData = JsonMapper.ToObject(file.text);
		resultData = resultData["locallanguageData"];
		
		Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/locallanguageData)", resultData.Count));
		for(int i=0; i<resultData.Count; i++) {
			// Reading an absent language column throws, so that entry falls back to its English
			// column; if English is missing too, the exception leaves Initialize.
			try {
				languages[(string)resultData[i]["StrKey"]] = (string)resultData[i][langType.ToString()];
			}
			catch (System.Exception) {
				languages[(string)resultData[i]["StrKey"]] = (string)resultData[i][LanguageType.English.ToString()];
			}
		}
		Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/locallanguageData).", resultData.Count));
		return true;
	}
	
	/// <summary>
	/// Before Initialize, or for an unknown key, this yields the [STRING] placeholder.
	/// </summary>
	public static string GetString(string strKey) {
		string returnString = NOT_FOUND_STRING;
		
		if (languages != null && languages.ContainsKey(strKey))
			returnString = languages[strKey];
		
		// escape 문자
		return returnString.Replace("\\n", "\n");
	}
	
	public static string GetStringOrOrgString(string strKey) {
		string returnString = NOT_FOUND_STRING;
		
		if (languages != null && languages.ContainsKey(strKey))
			returnString = languages[strKey];
		
		// Returns the key itself when nothing was found, and also when a stored value literally
		// equals the placeholder.
		if (returnString == NOT_FOUND_STRING)
			return strKey;
		
		// escape 문자
		return returnString.Replace("\\n", "\n");
	}
}
