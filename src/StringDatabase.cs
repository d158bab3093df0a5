/*
 * Keeps default-language strings from a "languageData" array, read from a bundled JSON resource or
 * from JsonData passed in, and returns them by key with escaped newlines turned into real ones.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class StringDatabase : MonoBehaviour {
	public static string NOT_FOUND_STRING { get { return "[STRING]"; } }
	
	static Dictionary<string, string> languages;
	
	/////////////////////////////////////////////////////////////////////////////////////////////
	//! <b>Desc:</b> Initialize 처리 \n
	/*!
	 * @return 성공여부 bool \n
	 */
	/////////////////////////////////////////////////////////////////////////////////////////////
	public static bool Initialize() {
		// Each call replaces the whole table, and a repeated StrKey keeps its last value.
		languages = new Dictionary<string, string>();
		
		TextAsset file = (Common.ResourceLoad("Data/data", FileType.json) as TextAsset);
		JsonData resultData = JsonMapper.ToObject(file.text);
		resultData = resultData["languageData"];
		
		Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)", resultData.Count));
		for(int i=0; i<resultData.Count; i++) {
			// An absent column for Common.defalutLanguage throws, and the English column is used
			// instead; if that also throws, the exception leaves the method.
			try {

				languages[(string)resultData[i]["StrKey"]] = (string)resultData[i][Common.defalutLanguage.ToString()];			
			}
			catch (System.Exception) {
				languages[(string)resultData[i]["StrKey"]] = (string)resultData[i][LanguageType.English.ToString()];
			}
		}
		Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).", resultData.Count));
		return true;
	}
	
	/// <summary>
	/// Parses already-loaded data the same way as the parameterless overload, so the argument must
	/// hold a "languageData" array.
	/// </summary>
	public static bool Initialize(JsonData data) {
		languages = new Dictionary<string, string>();
		
		data = data["languageData"];
		
		Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)", data.Count));
		for(int i=0; i<data.Count; i++) {
			try {
				
				languages[(string)data[i]["StrKey"]] = (string)data[i][Common.defalutLanguage.ToString()];			
			}
			catch (System.Exception) {
				languages[(string)data[i]["StrKey"]] = (string)data[i][LanguageType.English.ToString()];
			}
		}
		Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).", data.Count));
		return true;
	}
	
	/////////////////////////////////////////////////////////////////////////////////////////////
	//! <b>Desc:</b> StringKey에 해당하는 지역화된 문자열 읽기 \n
	/*!
	 * @param  strKey   : SDTable에 등록된 StringKey
	 * @return 
	 */
	/////////////////////////////////////////////////////////////////////////////////////////////
	public static string GetString(string strKey) {
		// An unknown key, or any call before Initialize, gives the [STRING] placeholder.
		string returnString = NOT_FOUND_STRING;
		
		if (languages != null && languages.ContainsKey(strKey))
			returnString = languages[strKey];
		
		// escape 문자제거
		return returnString.Replace("\\n", "\n");
	}
	
	public static string GetStringOrOrgString(string strKey) {
		string returnString = NOT_FOUND_STRING;
		
		if (languages != null && languages.ContainsKey(strKey))
			returnString = languages[strKey];

		// Falls back to the key itself, also when a stored value literally equals the placeholder.
		if (returnString == NOT_FOUND_STRING)
			return strKey;

		// escape 문자제거
		return returnString.Replace("\\n", "\n");
	}
}
