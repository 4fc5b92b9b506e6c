/*
 * Gives static access to an SAUIGNaviBase in the scene, found with FindObjectOfType on first use
 * and searched again whenever the cached one has been destroyed, since Unity's object test then
 * reads false.
 */
using UnityEngine;

namespace WeldaNex {
	public abstract class SAUIGNaviBase : SACustomBehaviour {
		private static SAUIGNaviBase baseInstanse;

		public static SAUIGNaviBase BaseInstance {
			get {
				if (!baseInstanse) {
					baseInstanse = GameObject.FindObjectOfType<SAUIGNaviBase>();
				}
				return baseInstanse;
			}
		}

		public void Show() {
			
		}
		public void Hide() {

		}

		public void Active() {

		}
		public void Deactive() {

		}

	}
}
