/*
 * Drives a UI element through a one-way lifecycle. The Start coroutine runs both init hooks, waits
 * for _isInit, shifts child panel depths by layer, waits for child async loads and then calls
 * UIInitEnd. Each frame, Update runs the UIUpdate hook and then the state machine, which reacts to
 * _isInit, _showRequest, _rootUIEnable and _isShow. The stack manager sets those flags through the
 * request, animation-end and root-enable methods, typically in the order ShowUIRequest,
 * ShowAnimationEnd, setRootUIEnable(true), then later HideUIRequest and HideAnimationEnd.
 */
using System.Collections;
using UnityEngine;

namespace WeldaNex {
	/// <summary>
	/// SA UI独自基底クラス.
	/// </summary>
	public abstract class SAUIContentBase : SACustomBehaviour {
		public enum EventButtonMethodName {
			onHoverOver,                // 指が_enterされたときに呼び出される
			onHoverOut,                 // 指が離れたときに呼び出される
			onPress,                    // 押されたかどうかに拘らず、指が下りた・離れた時に呼び出される
			onRelease,                  // 指が離れた時に呼び出される
			onSelect,                   // 最後に選択されたオブジェクトが変更されたときに呼び出される
			onDeselect,                 // オブジェクトを選択解除できる時に呼び出される
			onClick,                    // 指でオブジェクトを押して押すボタンを放した時に呼び出される
			onDoubleClick,              // オブジェクトがダブルクリックされた時に、呼び出される
		}
		public enum UIState {
			WAKE,
			SHOW,
			HIDE,
			DELETE,
		}

		// *************************************
		//
		// 状態遷移
		//
		// *************************************
		private enum UI_STATE_ID {
			INIT_WAIT,
			SHOW_WAIT,
			SHOW_IDLE,
			HIDE_IDLE,
			DELETE_WAIT,
			SHOW_REQUEST_WAIT,
			DELETE,
		}
		/// <summary>
		/// SAUIStackManager sets this right after instancing, together with _layerLevel, which
		/// Start then reads to offset panel depths.
		/// </summary>
		public SAUIStackManager _ownerScreenManager;
		public int _layerLevel = 0;

		[SerializeField]
		protected bool _isInit = false;
		[SerializeField]
		protected bool _isShow = false;
		[SerializeField]
		protected bool _isActive = false;
		[SerializeField]
		protected bool _showRequest = false;
		[SerializeField]
		protected bool _rootUIEnable = false;
		[SerializeField]
		protected bool _deleteRequest = false;
		[SerializeField]
		protected SHOW_TYPE_INFO _showTypeRequest;

		/// <summary>
		/// This state moves forward except that HIDE_IDLE can return to SHOW_WAIT; DELETE is final
		/// and does nothing further.
		/// </summary>
		[SerializeField]
		private UI_STATE_ID _state = UI_STATE_ID.INIT_WAIT;
		protected abstract void UIBaseInit();
		protected abstract void UIInit();

		public bool IsInit {
			get { return _isInit; }
		}

		public bool IsShow {
			get { return _isShow; }
		}

		public bool IsActive {
			get { return _isActive; }
		}

		public bool IsShowRequest {
			get { return _showRequest; }
		}

		private Animator cacheAnimator = null;
		/// <summary>
		/// This is null when the object has no Animator, and the stack manager then calls
		/// ShowAnimationEnd or HideAnimationEnd directly.
		/// </summary>
		public Animator CacheAnimator {
			get {
				if (cacheAnimator == null) {
					cacheAnimator = GetComponent<Animator>();
				}
				return cacheAnimator;
			}
		}

		// *************************************
		//
		// SA UI基本初期化
		//
		// *************************************
		private IEnumerator Start() {

			//基底クラスの初期化
			UIBaseInit();

			// 継承先クラスの初期化
			UIInit();

			// Nothing in this class sets _isInit, so Start waits here until other code does.
			while (!_isInit) {
				yield return 0;
			}

			UIPanel[] panelList = GetComponentsInChildren<UIPanel>();
			foreach (UIPanel panel in panelList) {
				// Each layer adds 1000, so stacked pages draw above earlier ones; for example, a
				// panel at depth 5 on layer 2 becomes 2005.
				panel.depth = panel.depth + _layerLevel * 1000;
			}

			//ロードの終わりが確定してるやつらを待つ
			SALoadAsyncComponent[] list = GetComponentsInChildren<SALoadAsyncComponent>();
			int completeCount = 0;
			// The count is rebuilt on each pass and a frame is yielded after each one, so
			// UIInitEnd runs one frame after the last load finishes; with no such children the
			// loop is skipped.
			while (completeCount < list.Length) {
				completeCount = 0;
				foreach (var cm in list) {
					if (cm.IsLoaded) {
						completeCount++;
					}
				}
				yield return 0;
			}

			UIInitEnd();
		}

		/// <summary>
		/// This runs once, after init and after every child async load has finished.
		/// </summary>
		protected virtual void UIInitEnd() {
		}

		// *************************************
		//
		// SA UI基本アップデート
		//
		// *************************************
		private void Update() {
			// The hook runs before the state step, so flags a subclass changes in UIUpdate are
			// seen in the same frame.
			UIUpdate();
			updateUIState();
		}

		protected virtual void UIUpdate() {

		}

		/// <summary>
		/// The stack manager calls this with the page's sub target before Start runs; it does
		/// nothing here.
		/// </summary>
		public virtual void setPageTarget(string target) {

		}

		// *************************************
		//
		// タスク
		//
		// *************************************
		protected virtual void ShowUI() {
			_isShow = true;
		}

		protected virtual void HideUI() {
			_isShow = false;
		}

		protected virtual void ActiveUI() {
			_isActive = true;
		}

		protected virtual void DeActiveUI() {
			_isActive = false;
		}

		public virtual void DeleteUI() {
			Destroy(gameObject);
		}

		/// <summary>
		/// The stack manager calls this directly when there is no Animator; setting _isShow lets
		/// SHOW_WAIT advance.
		/// </summary>
		public virtual void ShowAnimationEnd() {
			ShowUI();
		}

		public virtual void HideAnimationEnd() {
			Debug.Log("HideAnimationEnd");
			HideUI();
		}

		/// <summary>
		/// The show type is only stored, and this class never reads it; only the flag drives the
		/// state machine.
		/// </summary>
		public virtual void ShowUIRequest(SHOW_TYPE_INFO type = SHOW_TYPE_INFO.DEFAULT) {
			_showRequest = true;
			_showTypeRequest = type;
		}

		public virtual void HideUIRequest() {
			_showRequest = false;
		}

		public virtual void setRootUIEnable(bool flg) {
			_rootUIEnable = flg;
		}

		protected virtual void ShowIdleEnter() {
		}

		// *************************************
		//
		// 状態遷移
		//
		// *************************************
		protected void updateUIState() {
			// Advances at most one state per frame. On the normal path: init done goes to
			// SHOW_REQUEST_WAIT; a show request goes to SHOW_WAIT; _isShow runs ActiveUI and goes
			// to SHOW_IDLE; a cleared request runs DeActiveUI and goes to DELETE_WAIT; a cleared
			// _isShow goes to DELETE.
			switch (_state) {
			case UI_STATE_ID.INIT_WAIT:
				if (IsInit)
					_state = UI_STATE_ID.SHOW_REQUEST_WAIT;
				break;
			case UI_STATE_ID.SHOW_REQUEST_WAIT:
				if (_showRequest)
					_state = UI_STATE_ID.SHOW_WAIT;
				break;
			case UI_STATE_ID.SHOW_WAIT:
				if (IsShow) {
					ActiveUI();
					_state = UI_STATE_ID.SHOW_IDLE;
				}
				break;
			case UI_STATE_ID.SHOW_IDLE:
				// A cleared request is checked before a disabled root, so a page being removed
				// reaches DELETE_WAIT even while its root is disabled.
				if (!_showRequest) {
					DeActiveUI();
					_state = UI_STATE_ID.DELETE_WAIT;
				} else if (!_rootUIEnable) {
					DeActiveUI();
					_state = UI_STATE_ID.HIDE_IDLE;
				}
				break;
			case UI_STATE_ID.HIDE_IDLE:
				if (!_showRequest) {
					DeActiveUI();
					_state = UI_STATE_ID.DELETE_WAIT;
				} else if (_rootUIEnable) {
					_state = UI_STATE_ID.SHOW_WAIT;
				}
				break;
			case UI_STATE_ID.DELETE_WAIT:
				// This waits for HideUI, reached through HideAnimationEnd or a subclass, to clear
				// _isShow.
				if (!IsShow)
					_state = UI_STATE_ID.DELETE;
				break;
			case UI_STATE_ID.DELETE:
				break;
			}
		}
	}


}
