using UnityEngine;

/// <summary>
/// バナーのコールバック通知のサンプル
/// <Br>
/// このクラスはUI/nend/Prefabs/nend ad Bannerに紐づいたゲームオブジェクト(BannerController)にアタッチされています
/// </summary>
public class nendBannerCallback : MonoBehaviour
{
	#region UnityEngine.MonoBehaviour methods

	/// <summary>
	/// The callback is attached only when this GameObject carries a NendAdBanner; otherwise nothing
	/// is registered.
	/// </summary>
	void
	Start()
	{
		// nendAdBanner
		var nendAdBanner = gameObject.GetComponent<NendAdBanner>();

		if( nendAdBanner != null )
		{
			// 広告の表示・読み込みの結果通知
			nendAdBanner.Callback = new NendAdBannerCallbackImpl();
		}
	}

	#endregion

	#region class NendAdBannerCallback implements methods

	/// <summary>
	/// バナー広告表示・読み込みの結果通知
	/// </summary>
	private class
	NendAdBannerCallbackImpl : NendAdBannerCallback
	{
		/// <summary>
		/// 広告枠を読込が完了し、広告枠が正常表示された時点で通知されます
		/// </summary>
		public void
		OnFinishLoadBanner()
		{
			Debug.Log("+++++ OnFinishLoadBanner");
		}
		
		/// <summary>
		/// 広告がクリックされた時点で通知されます
		/// </summary>
		public void
		OnClickBannerAd()
		{
			Debug.Log("+++++ OnClickBannerAd");
		}

		/// <summary>
		/// 広告の取得に成功した時点で通知されます
		/// </summary>
		public void
		OnReceiveBannerAd()
		{
			Debug.Log("+++++ OnReceiveBannerAd");
		}

		/// <summary>
		/// 取得した広告でモーダル画面"i"リンクを押下し閉じた時点で通知されます
		/// </summary>
		public void
		OnDismissScreen()
		{
			Debug.Log("+++++ OnDismissScreen");
		}

		/// <summary>
		/// 広告の取得に失敗すると通知されます
		/// </summary>
		/// <param name='errorCode'>
		/// エラーコード
		/// </param>
		/// <param name='message'>
		/// エラーメッセージ
		/// </param>
		public void
		OnFailToReceiveBannerAd( NendErrorCode errorCode, string message)
		{
			// A failed load is only logged; no retry is made here.
			Debug.Log("+++++OnFailToReceiveBannerAd:" + errorCode + ", " + message);
		}

	}

	#endregion

}
