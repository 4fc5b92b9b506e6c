/*
 * On start, sets a 60 fps target and waits for the SADataManager.Open coroutine to finish. Only
 * then does it set the static IsInit, which other code can poll.
 */
using UnityEngine;
using System.Collections;

namespace WeldaNex{
	public sealed class SASystemManager : SAManagerBase<SASystemManager>{

		#region member variables

		/// <summary> SALibが完全に初期化が終了したらtrue</summary>
		private static bool _isInit = false;
		public  static bool IsInit{
			get{
				return _isInit;
			}
		}
		#endregion

		#region unity life cycle

		private IEnumerator Start(){

			Application.targetFrameRate = 60;

			/// dbのダウンロード開始
			yield return Instance.StartCoroutine( SADataManager.Open() );
			_isInit = true;
		}


		#endregion
	}
}
