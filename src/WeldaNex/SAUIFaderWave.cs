using UnityEngine;

namespace WeldaNex{
	/// <summary>
	/// パネルフェードのアニメーションを設定したアニメータークラス
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class SAUIFaderWave : SAUIFaderObjectBase{
		
		#region member variables

		/// <summary> パネルフェードのアニメーションを設定したアニメーターコンポーネント </summary>
		private Animator	_animator;
		/// <summary> 現在のモードを格納していくフィールド　現在の挙動の変更が発生したら切り替える</summary>
		[SerializeField]
		private bool        _faderModeNow;

		#endregion
		
		
		#region unity life cycle
		
		/// <summary>
		/// アニメータークラスが持っているBoolパラメータ"bShow"値を
		/// フェードの伝達によって変更する。
		/// </summary>
		private void Start(){

			/// アニメータークラス取得
			_animator = GetComponent<Animator>();
			// Starting with the opposite value forces the first Update to push the current mode to
			// the Animator.
			_faderModeNow = !_faderModeFill;
		}
		
		/// <summary>
		/// 伝達したフェード値とフェードの現在値が違ったら
		/// アニメーションの状態を切り替えに行く。
		/// アニメータークラスからアニメーションイベントで終了時に"setFaderCompleteByAnimator"が呼ばれる。
		/// </summary>
		private void Update(){

			if( _animator != null ){

				/// フェードの指定があったかどうか
				if (_faderModeFill != _faderModeNow) {

					/// アニメータークラス側の値を更新
					_animator.SetBool ("bShow", _faderModeFill);
					// The Animator is updated only when the requested mode changes. Completion is
					// reported by the animation event calling setFaderCompleteByAnimator.
					_faderModeNow = _faderModeFill;
				}
			} else {
				_faderIsIdle = true;
			}
		}
		
		#endregion

		#region custom method

		/// <summary>
		/// 待たせたい処理を指定アニメーションの最終フレームで
		/// 強制的に呼び出すためのメソッド
		/// </summary>
		private void		setFaderCompleteByAnimator	(){
			/// ロジック待ち　完了
			_faderIsIdle = true;

		}
		#endregion
		

	}
	
}
