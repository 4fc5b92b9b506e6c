/*
 * Screen-level content that plays its BGM at start and opens its default page through its own
 * SAUIStackManager once loading ends. It shows itself only after that manager completes its first
 * page transition. Root enable changes are pushed down as the button flag of every child page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WeldaNex {
	[RequireComponent(typeof(SAUIStackManager))]
	public  abstract class SAUIScreenBase : SAUIContentBase {
		[Tooltip("このScreenでのBGM")]
		[PopupResIDAttribute("RES_ID_.*BGM")]
		public string _bgmResID = string.Empty;
		[SerializeField]
		[PopupResIDUIPage("")]
		protected string _defaultPageResourceID = string.Empty;

		[Tooltip("Gnaviを表示するか")]
		public bool _isUseGNavi = true;

		[SerializeField]
		private UIPanel _rootPanel;
		protected SAUIStackManager _cachedStackManager = null;
		public SAUIStackManager CacheStackManager {
			get {
				if (_cachedStackManager == null) {
					_cachedStackManager = GetComponent<SAUIStackManager>();
				}
				return _cachedStackManager;
			}
		}




		protected override void UIBaseInit() {
			SAAudioManager.Play(_bgmResID,false, SAAudioManager.DefaultFadeTime);
		}

		/// <summary>
		/// The default page opens unstacked, which goes through the fader if one is set.
		/// </summary>
		protected override void UIInitEnd() {
			if (_defaultPageResourceID.Length > 0) {
				CacheStackManager.PageOpen(_defaultPageResourceID, false, string.Empty, SHOW_TYPE_INFO.DEFAULT);
			}
			_rootPanel = GetComponent<UIPanel>();
			if (_rootPanel) {
				// Start has already offset this panel by the screen's own layer; the root panel is
				// reset to depth 0 here.
				_rootPanel.depth = 0;
			}
		}

		#region -- activeに関する関数 --
		/// <summary>
		/// activeフラグを更新します
		/// </summary>
		/// <param name="flag"></param>
		public override void setRootUIEnable(bool flag) {
			base.setRootUIEnable(flag);

			SAUIPageBase[] pList = GetComponentsInChildren<SAUIPageBase>();
			foreach (var page in pList) {
				page.ScreenButtonEnable = flag;
			}
		}

		#endregion


		public override void ShowUIRequest(SHOW_TYPE_INFO type = SHOW_TYPE_INFO.DEFAULT) {
			base.ShowUIRequest(type);
			StartCoroutine(childPageLoadWait());
		}

		private IEnumerator childPageLoadWait() {
			if (_defaultPageResourceID.Length > 0) {
				// getPageCount rises only when a transition completes, so the screen shows once
				// its first page is shown; with no default page it shows on the request frame.
				while (CacheStackManager.getPageCount == 0) {
					yield return 0;
				}
			}
			ShowUI();
			yield return 0;
		}

		public override void HideUIRequest() {
			base.HideUIRequest();
			// Clearing _isShow at once lets the state machine pass DELETE_WAIT without any hide
			// animation.
			HideUI();
		}

		public override void setPageTarget(string target) {
			// The stack manager passes its sub target here before Start, so a non-empty target
			// replaces the page that UIInitEnd opens.
			if (!string.IsNullOrEmpty(target)) {
				_defaultPageResourceID = target;
			}
		}
	}
}
