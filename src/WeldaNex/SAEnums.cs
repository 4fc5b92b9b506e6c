namespace WeldaNex
{
	/// <summary>音の種別</summary>
	public enum AUDIO_TYPE
	{
		BGM,
		SE,
		VOICE,
	}

	/// <summary>
	/// 再生状態. STOP comes first, so a player that has never played counts as stopped.
	/// </summary>
	public enum AUDIO_STATAS
	{
		STOP,
		PLAY,
		PAUSE,
		FADEIN,
		FADEOUT,
	}

	/// <summary>ページの表示方法</summary>
	public enum SHOW_TYPE_INFO
	{
		DEFAULT,
	}

	/// <summary>共通APIの種類 (SACommonAPITextTableの添字)</summary>
	public enum COMMON_API_KIND
	{
		GET_APP_INFO,
	}

	/// <summary>接続先の環境 (SAEnvironmentTextTableの添字)</summary>
	public enum ENVIRONMENT_KIND
	{
		SANDBOX,
	}

	/// <summary>SAFolderManagerが扱うフォルダ</summary>
	public enum DIRECTORY_ENUM
	{
		WELDANEX,
		APPLICATION_ROOT,
		WELDANEX_ROOT,
		PLUGINS,
		APP_RESOURCES,
		WELDANEX_RESOURCES,
		RELEASE,
		PACKAGE,
		SOURCE,
		TEMP,
		SETTINGS,
	}
}
