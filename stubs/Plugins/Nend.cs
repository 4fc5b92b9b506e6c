// Stand-in for the nend banner ad plugin. There is no ad server, so once a callback is set the
// banner reports to it that no ad was received.
using UnityEngine;

public enum NendErrorCode
{
	FailedAdRequest,
}

public interface NendAdBannerCallback
{
	void OnFinishLoadBanner();
	void OnClickBannerAd();
	void OnReceiveBannerAd();
	void OnDismissScreen();
	void OnFailToReceiveBannerAd(NendErrorCode errorCode, string message);
}

public class NendAdBanner : MonoBehaviour
{
	public NendAdBannerCallback Callback { get; set; }
	bool _reported;

	void Update()
	{
		if (Callback == null || _reported) return;
		_reported = true;
		Callback.OnFailToReceiveBannerAd(NendErrorCode.FailedAdRequest, "no ad server");
	}
}
