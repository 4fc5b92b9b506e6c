/*
 * Creates WWW requests and starts a watchdog coroutine for each one. The watchdog polls once a
 * second. It ends quietly when the request is done, and sends errors to the static global handler.
 * If progress stays unchanged for wwwTimeOutLimit checks, it reports "timeout". The dictionary
 * form of PostForm adds the stored token, user ID and password to every post.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WeldaNex
{
public class SAWWWManager : SAManagerBase<SAWWWManager>
{
	public delegate void DisorderDownloadCallBack( WWW www, string message );
	public delegate void DisorderFormCallBack( WWWForm wwwForm, WWW www, string message );

	/// <summary>
	/// Global handlers are called for errors and timeouts of every request; per-request callbacks
	/// only hear of timeouts.
	/// </summary>
	public static DisorderDownloadCallBack downloadErrorCallBack;
	public static DisorderFormCallBack formErrorCallBack;

	public static WWW Download(string url, DisorderDownloadCallBack errorCallback = null)
	{
		var www = new WWW(url);
		Instance.StartCoroutine(Instance.CheackDisorderDownload(www, errorCallback));
		return www;
	}
	
	public static WWW LoadCacheOrDownload(string url, int version, DisorderDownloadCallBack errorCallback = null)
	{
		var www = WWW.LoadFromCacheOrDownload(url, version);
		Instance.StartCoroutine(Instance.CheackDisorderDownload(www, errorCallback));
		return www;
	}
	
	/// <summary>
	/// Caller fields go in first, then token, uid and pass read from the stored user info.
	/// </summary>
	public static WWW PostForm(string url, Dictionary<string, string> postData = null, DisorderFormCallBack errorCallback = null)
	{
		WWWForm form = new WWWForm ();
		
		// Mandatory fields
		if (postData != null)
		{
			foreach(KeyValuePair<string, string> pair in postData)
			{
				form.AddField(pair.Key, pair.Value);
			}
		}
		
		//remote ckeck login
		form.AddField ("token", SACommonAPIManager.GetRequestToken ());
		form.AddField ("uid", SACommonAPIManager.GetUserID ());
		form.AddField ("pass", SACommonAPIManager.GetPassword ());
		
		return PostForm( url, form, errorCallback );
	}

	public static WWW PostForm(string url, WWWForm form, DisorderFormCallBack errorCallback = null)
	{
		var www = new WWW(url, form);
		Instance.StartCoroutine(Instance.CheackDisorderUpload(form, www, errorCallback));
		return www;
	}

	/// <summary>
	/// progressTime counts consecutive seconds without a progress change, so this is a stall limit,
	/// not a total one. Example: limit 10, progress frozen at 0.3; ten unchanged checks end the
	/// loop. Any change resets the count to zero.
	/// </summary>
	private IEnumerator CheackDisorderDownload(WWW www, DisorderDownloadCallBack errorCallback )
	{
		float progressTime = 0;
		float timeout = SAGameSettings.Instance.wwwTimeOutLimit;
		float progress = 0;
		while(progressTime < timeout)
		{
			yield return new WaitForSeconds(1);

			// An error ends the watch and reaches only the global handler, not errorCallback.
			if (!string.IsNullOrEmpty(www.error)) {
				if( downloadErrorCallBack != null )
					downloadErrorCallBack( www, "error : " + www.error);
				yield break;
			}
			if (www.isDone) {
				yield break;
			}
			if(www.progress == progress){
				progressTime++;
			}else{
				progressTime = 0;
				progress = www.progress;
			}
		}
		// A timeout goes to the per-request callback first, then the global one; nothing here
		// stops the request.
		if( errorCallback != null )
			errorCallback( www, "timeout" );

		if( downloadErrorCallBack != null )
			downloadErrorCallBack( www, "timeout" );
	}

	/// <summary>
	/// Same watch as CheackDisorderDownload, but it reports to formErrorCallBack and passes the
	/// form along.
	/// </summary>
	private IEnumerator CheackDisorderUpload(WWWForm form, WWW www, DisorderFormCallBack errorCallback )
	{
		float progressTime = 0;
		float timeout = SAGameSettings.Instance.wwwTimeOutLimit;
		float progress = 0;
		while(progressTime < timeout)
		{
			yield return new WaitForSeconds(1);
		
			if (!string.IsNullOrEmpty(www.error)) {
				if( formErrorCallBack != null )
					formErrorCallBack( form, www, "error : " + www.error);
				yield break;
			}
			if (www.isDone) {
				yield break;
			}
			if(www.progress == progress){
				progressTime++;
			}else{
				progressTime = 0;
				progress = www.progress;
			}
		}

		if( errorCallback != null )
			errorCallback( form, www, "timeout" );
		
		if( formErrorCallBack != null )
			formErrorCallBack( form, www, "timeout" );
	}
}
}
