/*
 * This page base wires every child UIButton after loading ends. Each button gets a handler named
 * after it, a sound picked by its sprite name, and an entry in _buttonList. A button is enabled
 * only when its own flag, the screen flag, the root flag and the active state are all true.
 * ActiveUI, DeActiveUI, setRootUIEnable and ScreenButtonEnable each reapply that rule to every
 * recorded button.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace WeldaNex {
	public abstract class SAUIPageBase : SAUIContentBase {
		[Serializable]
		protected class ButtonInfo {
			public UIButton _btnComponent;
			public bool _localActive;
		}
		[SerializeField]
		protected Dictionary<string, ButtonInfo> _buttonList;
		private bool _screenButtonEnable;

		/// <summary>
		/// Maps a button's sprite name to the name of a sound method; unlisted sprites fall back to
		/// seOpen1.
		/// </summary>
		private Dictionary<string, string> btSeFuncList;

		protected SAUIPageBase() {
			_buttonList = new Dictionary<string, ButtonInfo>();
			_screenButtonEnable = true;
			btSeFuncList = new Dictionary<string, string>() {
				{"ui_bt_bg_blue","seOpen1"},
				{"ui_bt_bg_green","seOpen1"},
				{"ui_bt_bg_red","seClose1"},
				{"ui_bt_back","seClose1"},
				{"ui_bt_close","seClose1"},
				{"ui_icon_stmn_minus","seClose1"},
			};
		}
		public bool ScreenButtonEnable {
			set {
				_screenButtonEnable = value;
				updateButtonListActive();
			}
		}
		protected bool isButtonEnable {
			get {
				return _screenButtonEnable && _rootUIEnable && IsActive;
			}
		}

		protected override void UIBaseInit() {

		}
		protected virtual void updateButtonListActive() {
			foreach (var work in _buttonList.Values) {
				work._btnComponent.isEnabled = isButtonEnable && work._localActive;
			}
		}
		protected virtual void setButtonActive(string name, bool flag) {
			// Unknown names are logged and ignored rather than added.
			if (!_buttonList.ContainsKey(name)) {
				Debug.Log("ボタンアクティブ変更:失敗 " + name);
				return;
			}
			var work = _buttonList[name];
			work._localActive = flag;
			work._btnComponent.isEnabled = isButtonEnable && work._localActive;
			Debug.Log("ボタンアクティブ変更:" + name + "->" + work._btnComponent.isEnabled);
		}

		protected override void ActiveUI() {
			base.ActiveUI();
			updateButtonListActive();
		}

		protected override void DeActiveUI() {
			base.DeActiveUI();
			updateButtonListActive();
		}

		public override void setRootUIEnable(bool flag) {
			// A subclass that returns true from isPopPageOnStartPage keeps the root disabled
			// whatever the caller asks.
			if (flag && isPopPageOnStartPage()) {
				flag = false;
			}
			base.setRootUIEnable(flag);
			updateButtonListActive();
		}

		protected virtual bool isPopPageOnStartPage() {
			return false;
		}

		/// <summary>
		/// This runs after all async child loads finish, so buttons created by those loads are
		/// included.
		/// </summary>
		protected override void UIInitEnd() {
			var btList = GetComponentsInChildren<UIButton>();
			SetButton(btList);
		}

		private void SetButton(UIButton[] btList) {
			foreach (var bt in btList) {

				// For a button named Ok, the target is the method OkClicked on this component.
				var bEvent = new EventDelegate(this, bt.name + "Clicked");
				// The check keeps a repeated call from adding the handler and its sound twice to
				// the same button.
				if (!bt.onClick.Contains(bEvent)) {
					bt.onClick.Add(bEvent);
					var sprt = bt.GetComponent<UISprite>();
					string funcName = "seOpen1";
					if (sprt && btSeFuncList.ContainsKey(sprt.spriteName)) {
						funcName = btSeFuncList[sprt.spriteName];
					}
					bt.onClick.Add(new EventDelegate(this, funcName));
					Debug.Log("ButtonName:" + bt.name);
				}
				if (!_buttonList.ContainsKey(bt.name)) {
					var btInfo = new ButtonInfo();
					btInfo._btnComponent = bt;
					btInfo._localActive = true;
					// When two buttons share a name, only the first is recorded, so
					// setButtonActive reaches just that one.
					_buttonList.Add(bt.name, btInfo);
				}

			}
		}
		private void seOpen1() {
			SAAudioManager.Play("RES_ID_SE_BUTTON_1_OPEN", false, SAAudioManager.DefaultFadeTime);
		}
		private void seClose1() {
			SAAudioManager.Play("RES_ID_SE_BUTTON_1_CLOSE", false, SAAudioManager.DefaultFadeTime);
		}
		private void seClose2() {
			SAAudioManager.Play("RES_ID_SE_BUTTON_2_CLOSE", false, SAAudioManager.DefaultFadeTime);
		}
		private void seOpen2() {
			SAAudioManager.Play("RES_ID_SE_BUTTON_2_OPEN", false, SAAudioManager.DefaultFadeTime);
		}
		protected void playButtonSeSub(string sprtName) {
			string funcName = "seOpen1";
			if (btSeFuncList.ContainsKey(sprtName)) {
				funcName = btSeFuncList[sprtName];
			}
			// SendMessage resolves the name on this GameObject, which reaches the private sound
			// methods here.
			SendMessage(funcName);
		}
		private void DRButtonClicked(string name) {
			Debug.Log("DRUIButton 押された:" + name);
		}
	}
}
