/*
 * Holds a fader's fill mode and idle flag: setFaderModeFill starts a fade by clearing the idle
 * flag and enabling the collider.
 */
using UnityEngine;

namespace WeldaNex {
	public class SAUIFaderObjectBase : SACustomBehaviour {
		protected bool _faderIsIdle = true;
		protected bool _faderModeFill = true;

		public void setFaderModeFill(bool mode) {
			_faderModeFill = mode;
			// Nothing in this class sets this back to true; the stack manager polls isIdle until
			// it is.
			_faderIsIdle = false;
			if (collider) {
				collider.enabled = true;
			}
		}

		public bool isIdle() {
			return _faderIsIdle;
		}

	}
}
