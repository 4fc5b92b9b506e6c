/*
 * Static helpers for the common API. URLs are built from the current base URL in SAGameSettings,
 * and the token, user ID and password come from the first stored user info record. A response
 * carrying "token" replaces the stored token. GetAppInformation posts through
 * SAWWWManager.PostForm, which adds those credentials. It then stores any new token, builds an
 * SAApiAppInfo and hands it to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WeldaNex
{
public class SACommonAPIManager : SAManagerBase<SACommonAPIManager>
{
	//get BASE URL
	public static string APIBaseURL { get { return SAGameSettings.Instance.GetCurrentApiBaseURL(); } }
	
	/// <summary>
	/// Plain concatenation, so no separator is inserted between the base URL and apiPath.
	/// </summary>
	public static string CreateApiUrl(string apiPath)
	{
		return APIBaseURL + apiPath;
	}
	
	public static void CheckRegenerateToken(Dictionary<string, string> parsedJSON)
	{
		// A response that carries a new token replaces the stored one.
		if (parsedJSON.ContainsKey("token"))
			UpdateRequestToken(parsedJSON["token"]);
	}
	
	/// <summary>
	/// Writes the token into the first user info record and saves it with UpdateDB, so later
	/// GetRequestToken calls return the new value.
	/// </summary>
	public static void UpdateRequestToken(string newToken)
	{
		SAParsedInfo_CommonUserInfo userInfo = SADataParser_CommonUserInfo.Instance.ParseFirst();
		userInfo._token = newToken;
		userInfo.UpdateDB();
	}
	
	//リクエスト用トークンを取得
	public static string GetRequestToken()
	{
		return SADataParser_CommonUserInfo.Instance.ParseFirst()._token;
	}
	
	//リクエスト用のユーザーIDを取得
	public static string GetUserID()
	{
		return SADataParser_CommonUserInfo.Instance.ParseFirst()._user_id;
	}
	
	//リクエスト用のパスワード
	public static string GetPassword()
	{
		return SADataParser_CommonUserInfo.Instance.ParseFirst()._passward;
	}
	
	public static string GetUUID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
	
	//アプリのバージョン情報を得る
	public static IEnumerator GetAppInformation(System.Action< SAApiAppInfo, bool > callback)
	{
		// Must run as a coroutine; the path is looked up in apiList under GET_APP_INFO.
		string url = CreateApiUrl (SAGameSettings.Instance.apiList [COMMON_API_KIND.GET_APP_INFO]);
		bool isErr = false;
		
		WWW www = SAWWWManager.PostForm (url);
		yield return www;
		
		SAApiAppInfo ans = null;
		// Success needs no error and a non-empty body; the token is stored before SAApiAppInfo is
		// built from the same text.
		if (string.IsNullOrEmpty (www.error) && !string.IsNullOrEmpty(www.text)) {
			CheckRegenerateToken(SAUtility.ParseJSONtoDictionary(www.text));
			ans = new SAApiAppInfo (www.text);
		} else {
			// On failure the callback gets null info and isErr set to true.
			Debug.LogError("get AppInformation error : " + url);
			isErr = true;
		}
		
		//返す
		if (callback != null)
			callback (ans, isErr);
	}
}
}
