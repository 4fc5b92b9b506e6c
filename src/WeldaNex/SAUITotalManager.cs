/*
 * Drives screen changes for the UI stack. Start waits for system init, creates the two prefab
 * objects if missing, and destroys any SAUIContentBase under this object. It then requests the
 * boot screen. setScreenChange only records one pending request. Update calls updateScreenChange
 * each frame after init. When the stack manager is idle, that call opens the page, records it as
 * current and clears the request. Requests therefore take effect on a later frame, and only one
 * can wait at a time.
 */
using UnityEngine;
using System.Collections;

namespace WeldaNex
{
[RequireComponent(typeof(SAUIStackManager))]
public sealed class SAUITotalManager : SAManagerBase<SAUITotalManager>
{
	[Tooltip("BootScreenのResID"), PopupResIDUIScreenAttribute(""), SerializeField]
	private string _BootSceneName = string.Empty;
	private bool _bootRollbackEnable;
	
	[PopupResIDUIScreenAttribute(""), SerializeField, Tooltip("初期表示するScreenのResID")]
	private string _TargetSceneName = string.Empty;

	[Tooltip("現在のScreenのResID"), SerializeField, Disable]
	private string _CurrentSceneName = string.Empty;
	private string _requestSceneName = string.Empty;
	
	private string _requestSubPage = string.Empty;

	private SAUIStackManager _cachedStackManager;
	/// <summary>
	/// Looks up SAUIStackManager on first access and caches it; RequireComponent keeps one on this
	/// object.
	/// </summary>
	public SAUIStackManager CacheStackManager
	{
		get
		{
			return (_cachedStackManager == null) ? (_cachedStackManager = GetComponent<SAUIStackManager>()) : _cachedStackManager;
		}
	}
	
	
	/// <summary>
	/// True while the stack manager reports it is not idle.
	/// </summary>
	public static bool IsExecOpenReqest
	{
		get
		{
			return !SAUITotalManager.Instance.CacheStackManager.IsStateIdle;
		}
	}
	private bool _isEnterBackground = false;

	[SerializeField]
	private GameObject fellPref;
	private GameObject felloObj;

	[SerializeField]
	private GameObject nendPref;
	private GameObject nendObj;

	
	private IEnumerator Start()
	{
		while (!SASystemManager.IsInit)
			yield return 0;
		
		if (nendObj == null)
		{
			nendObj = Instantiate(nendPref) as GameObject;
		}
		
		if (felloObj == null)
		{
			felloObj = Instantiate(fellPref) as GameObject;
		}
		
		// Child content is removed before the boot screen is requested, so none of it remains
		// under this object when the first page opens.
		var contents = this.GetComponentsInChildren<SAUIContentBase>();
		foreach (var content in contents)
		{
			Destroy(content.gameObject);
		}
		
		// Only a request; the boot page opens on a later Update through updateScreenChange.
		setScreenChange(_BootSceneName, string.Empty);
	}
	

	/// <summary>
	/// Ignored when a request is pending, the stack is busy, or sceneName is current with an empty
	/// subPage. Example: with current "A", ("A") is dropped but ("A", "x") is accepted and reopens
	/// A.
	/// </summary>
	public static void setScreenChange(string sceneName, string subPage = "")
	{
		if (!string.IsNullOrEmpty(SAUITotalManager.Instance._requestSceneName))
			return;
		
		if(SAUITotalManager.Instance.CacheStackManager != null 
			&& !SAUITotalManager.Instance.CacheStackManager.IsStateIdle)
			return;
		
		if (sceneName == SAUITotalManager.Instance._CurrentSceneName
			&& subPage == string.Empty)
			return;
		
		Debug.Log("Request scene:" + sceneName);
		SAUITotalManager.Instance._requestSceneName = sceneName;
		SAUITotalManager.Instance._requestSubPage = subPage;
	}
	
	/// <summary>
	/// Retried every frame until the stack is idle. Clearing the request afterwards lets
	/// setScreenChange accept the next one.
	/// </summary>
	public static void updateScreenChange()
	{
		if (string.IsNullOrEmpty(SAUITotalManager.Instance._requestSceneName))
			return;
		
		if(SAUITotalManager.Instance.CacheStackManager != null 
			&& !SAUITotalManager.Instance.CacheStackManager.IsStateIdle)
			return;
		
		Debug.Log("call scene:" + SAUITotalManager.Instance._requestSceneName);
		SAUITotalManager.Instance.CacheStackManager.PageOpen(SAUITotalManager.Instance._requestSceneName, false, SAUITotalManager.Instance._requestSubPage, SHOW_TYPE_INFO.DEFAULT);
		SAUITotalManager.Instance._CurrentSceneName = SAUITotalManager.Instance._requestSceneName;
		SAUITotalManager.Instance._requestSceneName = string.Empty;
		SAUITotalManager.Instance._requestSubPage = string.Empty;
	}

	
	/// <summary>
	/// No pending request is applied before system init.
	/// </summary>
	void Update()
	{
		if (!SASystemManager.IsInit)
			return;
		
		updateScreenChange();
	}
}
}
