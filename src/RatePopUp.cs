/*
 * Decides when to show a native review request and stores the player's answer in PlayerPrefs. A
 * "later" record holds either a Unix time (when LaterIsSec is set) or a remaining call count. The
 * record is created on the first Start and again when the player picks remind. CraeteRateUsPopUp
 * checks that record, then the reviewed flag, and only then builds the dialog. OnRatePopUpClose
 * stores the outcome, and both rating and declining mark the app as reviewed.
 */
using UnityEngine;
using System;

public class RatePopUp : MonoBehaviour {

	public bool LaterIsSec = false;
	public int LaterTime = 10;
	public string MessageTitle = "レビューのお願い";
	public string MessageText  = "レビューをお願いします";
	public string AppleAppID = string.Empty;
	public string AndroidAppUrl = string.Empty;
	public string TextYes = string.Empty;
	public string TextLater = string.Empty;
	public string TextNo = string.Empty;


	public static readonly DateTime dtUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	static string KeyReviewed    = "Reviewed";
	static string KeyReviewLater = "ReviewLater";

	// Use this for initialization
	void Start () {
		string remindDate = PlayerPrefs.GetString(KeyReviewLater);
		// Creates the reminder record on the first run, so the wait starts from then.
		if(remindDate == null || remindDate == string.Empty) SetReviewLater();
	}


	/// <summary>
	///レビューデータを初期化
	/// </summary>
	/// <remarks>
	/// inspectorから実行
	/// </remarks>
	public void RemoveData()
	{
		PlayerPrefs.DeleteKey(KeyReviewed);
		PlayerPrefs.DeleteKey(KeyReviewLater);
	}


	/// <summary>
	///レビュー・ポップアップ作る
	/// </summary>
	/// <remarks>
	/// レビューしていない＋指定時間が経過
	/// </remarks>
	public void CraeteRateUsPopUp(){
		// Nothing is shown without an Android URL, on any platform.
		if(AndroidAppUrl == string.Empty){
			Debug.Log("レビューURLが不明");
			return;
		}

		//記録を先に見て判断する
		string ReviewLater = PlayerPrefs.GetString(KeyReviewLater);
		if(ReviewLater != null && ReviewLater != string.Empty){

			if(LaterIsSec == true){
				// In seconds mode, a record of 1000 with LaterTime 10 makes every call before time
				// 1010 return early.
				long preSec = Convert.ToInt64(ReviewLater);
				
				//表示条件をみたしていない場合
				if(getNowUnixTime() < preSec + LaterTime){
					Debug.Log("remainSec:" + ((preSec + LaterTime) - getNowUnixTime()));
					return;
				}
			}else{
				// In count mode, each call decrements and saves the count, so with LaterTime 10
				// the tenth call reaches 0 and goes on.
				long preDecCount = Convert.ToInt64(ReviewLater);
				--preDecCount;
				PlayerPrefs.SetString(KeyReviewLater,preDecCount.ToString());
				
				if(0 < preDecCount){
					Debug.Log("remainNum:" + preDecCount);
					return;
				}
			}
			
			//記録済みならリセット
			PlayerPrefs.DeleteKey(KeyReviewLater);
		}

		//過去にレビュー済みだったらここで終了
		if(0 < PlayerPrefs.GetInt(KeyReviewed)){
			Debug.Log("Reviewed");
			return;
		}

		MobileNativeRateUs rateUs = new MobileNativeRateUs (MessageTitle, MessageText);
		rateUs.SetAppleId(AppleAppID);
		rateUs.SetAndroidAppUrl(AndroidAppUrl);
		rateUs.OnComplete += OnRatePopUpClose;
		rateUs.yes = TextYes;
		rateUs.later = TextLater;
		rateUs.no  = TextNo;
		rateUs.Start ();
	}
	
	/// <summary>
	///ポップアップ閉じた後どうする
	/// </summary>
	void OnRatePopUpClose (MNDialogResult result) {
		
		switch (result)
		{
			case MNDialogResult.RATED:
			{
				Debug.Log("Rate Option pickied");
				PlayerPrefs.SetInt(KeyReviewed,1);
				PlayerPrefs.DeleteKey(KeyReviewLater);
			break;
			}
			case MNDialogResult.REMIND:
			{
				Debug.Log("Remind Option pickied");
				SetReviewLater();
				break;
			}
			case MNDialogResult.DECLINED:
			{
				Debug.Log("Declined Option pickied");
				PlayerPrefs.SetInt(KeyReviewed,1);
				PlayerPrefs.DeleteKey(KeyReviewLater);
				break;
			}
		}
	}


	/// <summary>
	///記録をセット
	/// </summary>
	void SetReviewLater(){
		
		//次を見るまでに時間を使う
		if(LaterIsSec == true){
			long now = getNowUnixTime();
			PlayerPrefs.SetString(KeyReviewLater,now.ToString());
			Debug.Log("Unix時間を記録");
		}else{
			//回数制
			PlayerPrefs.SetString(KeyReviewLater,LaterTime.ToString());
			Debug.Log("回数指定で記録");
		}
	}

	/// <summary>
	///Unix時間を取得
	/// </summary>
	public static long getNowUnixTime()
	{
		DateTime now = DateTime.Now;
		now = now.ToUniversalTime ();        // deviceの時刻をUTCに変換
		// Whole seconds since the Unix epoch, truncated toward zero.
		return (long)(now.Subtract(dtUnixEpoch).TotalSeconds) ;
	}
}
