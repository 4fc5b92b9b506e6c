// Stand-in for the Google Analytics plugin: each hit is printed.
using UnityEngine;

public class GoogleAnalyticsTracker
{
	public void TrackScreenview(string screenName) { Debug.Log("[analytics] screen view: " + screenName); }
	public void TrackSession(bool start) { Debug.Log("[analytics] session: " + (start ? "start" : "end") + " (" + start + ")"); }
}

public class CGoogleAnalytics : MonoBehaviour
{
	public GoogleAnalyticsTracker analytics = new GoogleAnalyticsTracker();
}
