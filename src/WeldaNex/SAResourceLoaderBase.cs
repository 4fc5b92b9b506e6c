/*
 * Base for components that load the asset named by resourceID. Awake calls the subclass's Load
 * unless loadOnAwake is turned off, and Unity adds a SALoadAsyncComponent alongside.
 */
using UnityEngine;

namespace WeldaNex
{
	[RequireComponent(typeof(SALoadAsyncComponent))]
	public abstract class SAResourceLoaderBase : SACustomBehaviour
	{
		[Tooltip("参照されていたアセットのResID")]
		public string resourceID;

		[SerializeField]
		[Tooltip("TrueでAwake時にLoadを自動的に呼ぶ")]
		private bool loadOnAwake = true;

		// 起動時
		private void Awake()
		{
			if(loadOnAwake == true)
			{
				Load();
			}
		}
		
		public abstract void Load();
	}
}
