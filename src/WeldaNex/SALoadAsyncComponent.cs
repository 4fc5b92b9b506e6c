/*
 * Holds a flag that starts false and stays true once LoadComplete is called; IsLoaded lets other
 * code poll it.
 */
using UnityEngine;

namespace WeldaNex{
	public sealed class SALoadAsyncComponent : SACustomBehaviour {
		
		#region member variables

		[SerializeField]
		private bool isLoaded;

		#endregion

		#region custom property

		public bool IsLoaded {
			get {
				return isLoaded;
			}
		}

		#endregion

		#region custom method

		public void LoadComplete(){
			isLoaded = true;
		}

		#endregion

	}
}
