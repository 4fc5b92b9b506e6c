/*
 * Base MonoBehaviour that caches its GameObject, Transform, Collider and Rigidbody on first
 * access, and on first use of ManagerRoot finds or creates a scene object named "ManagerRoot".
 * Unity's OnEnable, OnDisable and OnDestroy are private here and forward to the virtual
 * OnEnableSafety, OnDisableSafety and OnDestroySafety hooks. They forward only in play mode and
 * only until OnApplicationQuit sets a static flag shared by every subclass. Subclasses override
 * the hooks, not the callbacks.
 */
using UnityEngine;

namespace WeldaNex
{
    public abstract class SACustomBehaviour : MonoBehaviour 
    {

		#region key prop

		private static Transform _managerRoot = null;
		/// <summary>
		/// The first call searches the scene by name and creates the object only if none exists.
		/// Later calls return the cached Transform until Unity reports it destroyed, which makes
		/// the field compare equal to null.
		/// </summary>
		protected static Transform ManagerRoot{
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
		
		#region instance variables

		/// <summary> キャッシュされたゲームオブジェクトへの参照 </summary>
		protected GameObject _cachedGameObject;
		/// <summary> キャッシュされたトランスフォームへの参照 </summary>
		protected Transform _cachedTransform;
		/// <summary> キャッシュされたcolliderへの参照 </summary>
		protected Collider _cachedCollider;
		/// <summary> キャッシュされたrigidbodyへの参照</summary>
		protected Rigidbody _cachedRigidbody;

		#endregion
				
		#region cache properties

		/// <summary>キャッシュされたゲームオブジェクトにアクセスします </summary>
		public GameObject CacheGameObject
		{
			// Each cache getter looks the value up on first use and reuses it. A missing component
			// gives null, so it is looked up again on every later call.
			get { return _cachedGameObject == null ? _cachedGameObject = this.gameObject : _cachedGameObject; }
		}

		/// <summary>キャッシュされたトランスフォームにアクセスします </summary>
		public Transform CacheTransform
		{
			get { return _cachedTransform == null ? _cachedTransform = GetComponent<Transform>( ) : _cachedTransform; }
		}
		
		/// <summary>キャッシュされたコライダにアクセスします </summary>
		public Collider CacheCollider
		{
			
			get { return _cachedCollider == null ? _cachedCollider = GetComponent<Collider>() : _cachedCollider; }
		}
		
		/// <summary>キャッシュされたRigidbodyにアクセスします</summary>
		public Rigidbody CacheRigidbody
		{
			
			get { return _cachedRigidbody == null ? _cachedRigidbody = GetComponent<Rigidbody>() : _cachedRigidbody; }
		}
		
		#endregion

		#region protected method

		protected SACustomBehaviour(){ }

		/// <summary>
		/// Static, so one quit notice on any instance stops the hooks of all instances. Nothing
		/// resets it.
		/// </summary>
		private static bool isApplicationQuitting;

		#endregion

		#region unity life cycle

		/// <summary>
		/// 終了時にフラグを立てる
		/// </summary>
		private void OnApplicationQuit()
		{
			if (!isApplicationQuitting)
			{
				isApplicationQuitting = true;
			}
		}
		
		/// <summary>
		/// 再開時に呼ばれるやつ
		/// アプリが終了した後に発動されないようにします
		/// </summary>
		private void OnEnable()
		{
			// Application.isPlaying is false in edit mode, so editor-time enable and disable calls
			// never reach the hooks.
			if (!isApplicationQuitting && Application.isPlaying)
			{
				OnEnableSafety();
			}
		}


		/// <summary>
		/// 中断時に呼ばれるやつ
		/// アプリが終了した後に発動されないようにします
		/// </summary>
		private void OnDisable()
		{
			if (!isApplicationQuitting && Application.isPlaying)
			{
				OnDisableSafety();
			}
		}


		/// <summary>
		/// 破棄されたときに呼ばれるやつ
		/// アプリが終了した後に発動されないようにします
		/// </summary>
		private void OnDestroy()
		{
			if (!isApplicationQuitting && Application.isPlaying)
			{
				OnDestroySafety();
			}
		}
		
		#endregion

		#region virtual method
		/// <summary>
		/// OnEnableの制約を守ってつくるよ
		/// </summary>
		protected virtual void OnEnableSafety()
		{
        }

		/// <summary>
		/// OnDisableの制約を守ってつくるよ
		/// </summary>
        protected virtual void OnDisableSafety()
		{
        }

		/// <summary>
		/// OnDestroyの制約を守ってつくるよ
		/// </summary>
        protected virtual void OnDestroySafety()
		{
        }
		#endregion
	}

}
