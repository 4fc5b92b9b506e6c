/*
 * Runs page transitions for one screen. PageOpen, SwapPage and BackPage each mark a change in
 * progress and move the current page to the stack or the removal list. They request a new prefab
 * if needed, then start the show coroutine. That coroutine hides removed pages, instances and
 * initialises the new page, shows it, enables its root, clears the pending state and counts the
 * transition. Update destroys removed pages once they stop showing, which lets the hide step
 * finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WeldaNex {
	/// <summary>
	/// ページ切り替え、フェードの管理を行う
	/// </summary>
	public class SAUIStackManager : SACustomBehaviour {
		private enum STATE_ID {
			EMPTY,          //現在のページがhiddenになる前に次のページがcallされた・Emptyで待機している状態
			CHANGE_CALLED,  //ページを切り替える指示がだされ、まだ表示されていない
			IDLE_SHOW       //安定
		}

		[Serializable]
		protected class PageInstanceInfo {
			public string _resIDName;
			public SHOW_TYPE_INFO _showType;
			public string _subTarget;
			/// <summary>
			/// The new page's layer is the stack size plus one, so stacked pages draw above the
			/// pages beneath them.
			/// </summary>
			public int _layer;

			public PageInstanceInfo(SHOW_TYPE_INFO show, string res, string subTarget, int layer) {
				_showType = show;
				_resIDName = res;
				_subTarget = subTarget;
				_layer = layer;
			}
		}
		[SerializeField]
		private SAUIFaderObjectBase _faderObject;
		[SerializeField]
		private Transform _transParent;
		[SerializeField][Disable]
		private STATE_ID _state = STATE_ID.EMPTY;
		/// <summary>
		/// Counts completed transitions, not live pages; SAUIScreenBase waits for it to leave zero.
		/// </summary>
		[SerializeField][Disable]
		private int _pageCount = 0;

		public  bool IsStateIdle {
			get {
				if (_state == STATE_ID.EMPTY)
					return true;
				if (_state == STATE_ID.IDLE_SHOW)
					return true;

				return false;
			}
		}
		public int getPageCount {
			get { return _pageCount; }
		}
		public int getStackPageCount {
			get { return _stackPageList.Count; }
		}


		/// <summary>
		/// Pages kept under the current one, oldest first; BackPage restores from the end, or from
		/// the start when backAll is set.
		/// </summary>
		private List<SAUIContentBase> _stackPageList = new List<SAUIContentBase>();
		/// <summary>
		/// Pages waiting to hide and be destroyed; StackHideWait blocks until Update has emptied
		/// this list.
		/// </summary>
		private List<SAUIContentBase> _removePageList = new List<SAUIContentBase>();
		private SAUIContentBase _currentPage = null;
		/// <summary>
		/// The loaded prefab handed over by the resource callback; it is null until the load
		/// finishes and is reset after each transition.
		/// </summary>
		private object _newPageInstancePrefab = null;
		private PageInstanceInfo _newPageInstanceInfo = null;


		#region --Override methods--
		private void Start() {
			if (_transParent == null) {
				_transParent = this.transform;
			}
		}
		protected void Update() {
			UpdateBackgroundPageList();
		}
		#endregion

		public void setCurrentActive(bool flag) {
			if (_currentPage == null) {
				return;
			}
		}
		/// <summary>
		/// Page開く。
		/// </summary>
		public bool PageOpen(string ResIDName, bool isStack = false, string subTarget = "", SHOW_TYPE_INFO showType = SHOW_TYPE_INFO.DEFAULT) {

			if (!isPageChangeEnable()) {
				OutLog("PageOpenFailed:page=" + ResIDName);
				return false;
			}

			// Set before anything else, so a second request before this transition ends is
			// refused.
			_state = STATE_ID.CHANGE_CALLED;
			OutLog("PageOpen:page=" + ResIDName);
			//現在のページに対しHide命令（カレントページを保存リストへ移動）																					
			if (_currentPage != null) {
				_currentPage.setRootUIEnable(false);
				if (isStack) {
					_stackPageList.Add(_currentPage);
				} else {
					// An unstacked open discards the current page and the whole stack; each page
					// is root-disabled before it is queued for removal.
					_removePageList.Add(_currentPage);
					foreach (var work in _stackPageList) {
						work.setRootUIEnable(false);
						_removePageList.Add(work);
					}
					_stackPageList = new List<SAUIContentBase>();
				}
			}
			_currentPage = null;
			// Opening the first page gives layer 1; stacking another over it gives layer 2, so its
			// panel depths rise by 2000.
			_newPageInstanceInfo = new PageInstanceInfo(showType, ResIDName, subTarget, _stackPageList.Count + 1);//新インスタンス情報を作成
			// The callback only stores the prefab, and CurrentInstanceWait polls for it, so the
			// load can complete whenever the resource manager finishes.
			SAResourceManager.GetObject(ResIDName, typeof(GameObject), CallBackPageLoaded);//新インスタンス生成

			if (isStack) {
				StartCoroutine(stateShowWait());                                        //page表示ステート
			} else {
				// Only unstacked opens fill the fader first; stacked ones go straight to the show
				// sequence.
				StartCoroutine(stateFaderWait());                                       //フェード全体ステート
			}
			return true;
		}
		public void BackPage(bool backAll = false, SHOW_TYPE_INFO showType = SHOW_TYPE_INFO.DEFAULT) {
			if (!isPageChangeEnable()) {
				OutLog("BackPage:Called failed");
				return;
			}

			_state = STATE_ID.CHANGE_CALLED;
			OutLog("BackPage:Called");
			//現在のページに対しHide命令（カレントページを保存リストへ移動）

			if (_currentPage != null && _stackPageList.Count != 0) {
				_currentPage.setRootUIEnable(false);
				_removePageList.Add(_currentPage);
			}
			//現在のページを削除。rootページなら何もしない
			if (_stackPageList.Count == 0) {             
				// With an empty stack, the root page stays shown and the manager is idle again.
				_state = STATE_ID.IDLE_SHOW;
				return;
			} else if (backAll) {
				//保存リストから再アクティベート
				_currentPage = _stackPageList.First();                //保存リスト(0)からページのアクティベート
				// backAll restores the oldest stacked page and queues every other stacked page for
				// removal.
				_stackPageList.Remove(_currentPage);
				foreach (var work in _stackPageList) {
					_removePageList.Add(work);
				}
				_stackPageList = new List<SAUIContentBase>();
			} else {
				_currentPage = _stackPageList.Last();                       //保存リスト(last)からページのアクティベート
				_stackPageList.Remove(_currentPage);
			}
			if (_currentPage) {
				OutLog("current=:" + _currentPage.name + " state:" + _state);
			}
			// Because _newPageInstanceInfo stays null, CurrentInstanceWait does nothing and
			// CurrentInitWait calls ShowUIRequest with the default type on the restored page.
			StartCoroutine(stateShowWait());
		}
		public void SwapPage(string ResIDName, string subTarget = "", SHOW_TYPE_INFO showType = SHOW_TYPE_INFO.DEFAULT) {
			if (!isPageChangeEnable()) {
				OutLog("SwapPage:Called failed");
				return;
			}

			_state = STATE_ID.CHANGE_CALLED;
			OutLog("SwapPage:Called");
			//現在のページに対しHide命令（カレントページを保存リストへ移動）
			if (_currentPage != null) {
				_currentPage.setRootUIEnable(false);
				_removePageList.Add(_currentPage);
			}
			_currentPage = null;
			// The stack is untouched, so the new page gets the layer for the current stack depth,
			// by the same formula PageOpen uses.
			_newPageInstanceInfo = new PageInstanceInfo(showType, ResIDName, subTarget, _stackPageList.Count + 1);//新インスタンス情報を作成
			SAResourceManager.GetObject(ResIDName, typeof(GameObject), CallBackPageLoaded);//新インスタンス生成
			
			StartCoroutine(stateShowWait());				//page表示ステート
		}



		private bool isPageChangeEnable() {
			// Non-null pending info means a transition is still running; it is cleared only at the
			// end of stateShowWait.
			if (_newPageInstanceInfo != null) {
				OutLog("PageChangeFailed:_newPageInstanceInfo");
				return false;
			}
			if (_state != STATE_ID.EMPTY && _state != STATE_ID.IDLE_SHOW) {
				OutLog("PageChangeFailed:_state != STATE_ID.IDLE_SHOW");
				return false;
			}
			return true;
		}

		private void CallBackPageLoaded(string resIdName, System.Object newObj) {
			_newPageInstancePrefab = newObj;
		}

		private void InstanceNewPage() {
			if (_newPageInstancePrefab == null) {
				return;
			}
			var obj = Instantiate(_newPageInstancePrefab as UnityEngine.Object) as GameObject;
			if (obj == null){
				OutLog("インスタンス化に失敗");
				return;
			}
			obj.name = obj.name.Substring(0,obj.name.IndexOf("(Clone)"));
			var tr = obj.transform;
			tr.parent = _transParent;
			tr.position = Vector3.zero;
			tr.localScale = Vector3.one;
			_currentPage = obj.GetComponent<SAUIContentBase>();
			if (_currentPage != null) {
				// These are set before the page's Start runs, so its layer offset and sub target
				// are in place when its init coroutine starts.
				_currentPage._ownerScreenManager = this;
				_currentPage.setPageTarget(_newPageInstanceInfo._subTarget);
				_currentPage._layerLevel = _newPageInstanceInfo._layer;
			}
		}
		private IEnumerator stateFaderWait() {
			//全体フェードしてからすべての処理開始
			if (_faderObject != null) {
				// Waits until the fader reports idle again after entering fill mode, before any
				// page changes.
				_faderObject.setFaderModeFill(true);
				while (!_faderObject.isIdle()) {
					yield return 0;
				}
			}
			StartCoroutine(stateShowWait());
		}
		private IEnumerator stateShowWait() {
			// With a fader, old pages are removed first and the fader clears only after the new
			// page is shown. Without one, the new page is loaded and initialised before old pages
			// are removed.
			if (_faderObject != null) {
				yield return StartCoroutine(StackHideWait());
				yield return StartCoroutine(CurrentInstanceWait());
				yield return StartCoroutine(CurrentInitWait());
				yield return StartCoroutine(CurrentShowWait());

				//フェードアウト
				_faderObject.setFaderModeFill(false);
				while (!_faderObject.isIdle()) {
					yield return 0;
				}
			} else {
				yield return StartCoroutine(CurrentInstanceWait());
				yield return StartCoroutine(CurrentInitWait());
				yield return StartCoroutine(StackHideWait());
				yield return StartCoroutine(CurrentShowWait());
			}
			_state = STATE_ID.IDLE_SHOW;
			// Clearing the pending info is what lets isPageChangeEnable accept the next change.
			_newPageInstanceInfo = null;
			_newPageInstancePrefab = null;
			if (_currentPage) {
				// Until this call the page's root is disabled, so its state machine can drop from
				// SHOW_IDLE to HIDE_IDLE; enabling it sends the page back through SHOW_WAIT into
				// SHOW_IDLE.
				_currentPage.setRootUIEnable(true);
			}
			_pageCount++;
		}

		private IEnumerator CurrentInstanceWait() {
			// Only transitions that requested a prefab create an instance; BackPage skips this
			// step.
			if (_currentPage == null && _newPageInstanceInfo != null) {
				while (_newPageInstancePrefab == null) {
					yield return 0;
				}
				InstanceNewPage();
			} 
		}

		private IEnumerator CurrentInitWait() {
			if (_currentPage != null) {
				while (!_currentPage.IsInit) {
					yield return 0;
				}
				if (_newPageInstanceInfo != null) {
					// The request only marks the page to show; IsShow is set later, in
					// CurrentShowWait.
					_currentPage.ShowUIRequest(_newPageInstanceInfo._showType);
				} else {
					_currentPage.ShowUIRequest();
				}
			}
		}
		private IEnumerator CurrentShowWait() {
			if (_currentPage != null) {
				// With an Animator, only the SHOW trigger is set here and the wait depends on
				// ShowAnimationEnd being called elsewhere; without one, it is called at once.
				if (_currentPage.CacheAnimator) {
					_currentPage.CacheAnimator.SetTrigger("SHOW");
				} else {
					_currentPage.ShowAnimationEnd();
				}
				while (!_currentPage.IsShow) {
					yield return 0;
				}
			}
		}
		private IEnumerator StackHideWait() {
			foreach (var work in _removePageList) {
				// HideUIRequest comes first, so each page's state machine moves to DELETE_WAIT and
				// then waits for _isShow to fall.
				work.HideUIRequest();
				if (work.CacheAnimator) {
					work.CacheAnimator.SetTrigger("HIDE");
				} else {
					work.HideAnimationEnd();
				}
			}
			// Ends only after UpdateBackgroundPageList has destroyed every queued page, which
			// requires each one's IsShow to be false.
			while (_removePageList.Count != 0) {
				yield return 0;
			}
		}

		private void UpdateBackgroundPageList() {
			if (_removePageList.Count > 0) {
				// Deletions are collected and removed after the loop because the list cannot
				// change while it is being enumerated.
				var tempList = new List<SAUIContentBase>();
				foreach (var work in _removePageList) {
					if (work.IsShow) {
					} else {
						work.DeleteUI();
						tempList.Add(work);
					}
				}
				foreach (var work in tempList) {
					_removePageList.Remove(work);
				}
			}
		}
		private void OutLog(string log) {
			Debug.Log(log);
		}
	}
}
