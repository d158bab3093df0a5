/*
 * Loads an ISO 3166-1 country table from a JSON resource into a static list and answers lookups by
 * two-letter code. Initialize must run before any lookup, because both lookups scan the list and a
 * null list would throw. Calling Initialize again replaces the list wholesale.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class CountryCodeData {
    public int nCode         = 0;
    public string name       = string.Empty;
    public string a2Code     = string.Empty;
    public string spriteName = string.Empty;
}

public class CountryCodeDatabase : MonoBehaviour {
    private static List<CountryCodeData> countryCodeDatas;

    public static bool Initialize() {
        try {
            TextAsset file = (Common.ResourceLoad("Data/iso3166-1", FileType.json) as TextAsset);
            JsonData resultData = JsonMapper.ToObject(file.text);
            return Initialize(resultData);
        }
        catch {
            throw;
        }
    }

    /// <summary>
    /// Builds a fresh list from the "countryCode" array. A missing key or a wrongly typed field
    /// makes a LitJson cast throw, which is rethrown and leaves the list holding only the entries
    /// read so far. Returns true whenever no exception escapes.
    /// </summary>
    public static bool Initialize(JsonData jsData) {
        try {
            //Data Initialize
            countryCodeDatas = new List<CountryCodeData>();

            JsonData resultData = jsData["countryCode"];
            Debug.Log(string.Format("Start CountryCodeData. Total Count [{0}] (Data/countryCode)", resultData.Count));

            for (int i = 0; i < resultData.Count; i++) {
                CountryCodeData codeData = new CountryCodeData();
                codeData.nCode         = (int)resultData[i]["nCode"];
                codeData.name          = (string)resultData[i]["name"];
                codeData.a2Code        = (string)resultData[i]["a2Code"];
                codeData.spriteName    = (string)resultData[i]["spriteName"];

                countryCodeDatas.Add(codeData);
            }

            Debug.Log(string.Format("Complete CountryCodeData. Total Count [{0}] (Data/countryCode).", resultData.Count));
        }
        catch {
            throw;
        }

        return true;
    }

    /// <summary>
    /// Linear scan in file order, so with duplicate codes the first entry wins; an unknown code
    /// returns null.
    /// </summary>
    public static CountryCodeData GetCountryCodeData(string a2Code) {
        for (int i = 0; i < countryCodeDatas.Count; i++) {
            if (countryCodeDatas[i].a2Code == a2Code)
                return countryCodeDatas[i];
        }
        return null;
    }

    /// <summary>
    /// Same scan, but yields the sprite name, or the literal "none" when the code is absent.
    /// </summary>
    public static string GetNationalFlagName(string a2Code) {
        for (int i = 0; i < countryCodeDatas.Count; i++) {
            if (countryCodeDatas[i].a2Code == a2Code)
                return countryCodeDatas[i].spriteName;
        }
        return "none";
    }
}
