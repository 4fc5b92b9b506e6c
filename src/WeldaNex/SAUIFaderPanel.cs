using UnityEngine;

namespace WeldaNex{
	/// <summary>
	/// Fades the UIPanel in or out by changing its alpha in steps, and reports when the fade has
	/// finished through _faderIsIdle.
	/// </summary>
	public class SAUIFaderPanel : SAUIFaderObjectBase{

		#region member variables

		[SerializeField]
		private UIPanel				_faderObjectPanel;

		#endregion


		#region unity life cycle

		/// <summary>
		/// Uses this for initialization.
		/// </summary>
		private void Start(){
			_faderObjectPanel = GetComponent<UIPanel>();
		}

		/// <summary>
		/// Update is called once per frame.
		/// </summary>
		private void Update( ){

			if( _faderObjectPanel != null ){

				/// ロジック中なのでfalse
				_faderIsIdle = false;

				if (_faderModeFill) {
					/// FillMode

					/// 非表示から固定表示までアルファ値を増やす
					_faderObjectPanel.alpha += 8 * 0.01f;

					/// 表示したら処理終了のフラグを立てる
					if (_faderObjectPanel.alpha >= 1) {
						_faderObjectPanel.alpha = 1;
						_faderIsIdle = true;

					}
				} else {
					/// !FillMode

					/// 固定表示から非表示までアルファ値を減らす
					_faderObjectPanel.alpha -= 8 * 0.01f;

					/// 非表示にしたら処理終了のフラグを立てて
					/// レイで拾われないようにする
					if (_faderObjectPanel.alpha <= 0) {
						_faderObjectPanel.alpha = 0;
						_faderIsIdle = true;
						// Turning off the collider at zero alpha stops the hidden panel from
						// catching raycasts.
						if (collider) {
							collider.enabled = false;
						}
					}
				}
			} else {
				_faderIsIdle = true;
			}
		}

		#endregion

	}

}
