// Stand-in for the ad-wall plugin: ShowAppliPromotionWall prints the wall and its settings.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class APUnityPluginSetting
{
	public const string iOSAppkey = "iOSAppkey";
	public const string AndroidAppKey = "AndroidAppKey";
	public const string onStatusArea = "onStatusArea";
	public const string orientation = "orientation";
	public const string isClose = "isClose";

	internal readonly Dictionary<string, object> _params = new Dictionary<string, object>();

	public void setParam(string key, object value) { _params[key] = value; }
}

public static class APUnityPlugin
{
	public static void ShowAppliPromotionWall(APUnityPluginSetting setting)
	{
		Debug.Log("[ad wall] shown: " + string.Join(", ", setting._params.Select(p => p.Key + "=" + p.Value)));
	}
}
