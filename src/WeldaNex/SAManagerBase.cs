/*
 * Generic singleton base. Instance finds an existing T in the scene on first use and caches it per
 * closed type T. CreateInstance builds a GameObject named after T only when none is found, and
 * parents it under a ManagerRoot kept across scene loads. This class's ManagerRoot hides the base
 * one and uses its own static cache.
 */
using UnityEngine;

namespace WeldaNex
{
	public abstract class SAManagerBase<T> : SACustomBehaviour where T : SACustomBehaviour
	{
		#region key prop
		private static T _instance;

		/// <summary>
		/// ManagerBaseのInstanceプロパティ
		/// </summary>
		public static T Instance{
			get{
				if( _instance == null ){
					// FindObjectOfType gives null when no T is loaded; the search is then repeated
					// on the next access.
					_instance = (T)FindObjectOfType(typeof( T ));
				}
				return _instance;
			}
		}


		/// <summary>
		/// インスタンスが無ければ生成する
		/// </summary>
		public static void CreateInstance(){
			if( Instance == null ){
				// ManagerRoot is kept across scene loads, and with it the new object put under it.
				_instance =	new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad( ManagerRoot.gameObject );
				/// ManagerRootを参照するので後に持ってる
				_instance.CacheTransform.parent = ManagerRoot;
			}
		}

		private static Transform _managerRoot;
		protected static new Transform ManagerRoot{
			get{
				if( _managerRoot == null){
					GameObject root = GameObject.Find("ManagerRoot");
					if( root == null ){
						_managerRoot = new GameObject("ManagerRoot").transform;
						Debug.Log ( _managerRoot );
					} else {
						_managerRoot = root.transform;
					}
				}
				return _managerRoot;
			}
		}
		#endregion

		#region constructor

		protected SAManagerBase(){}

		#endregion
		
	}
}
