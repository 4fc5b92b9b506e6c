// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, ScriptableObject): only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name = string.Empty;
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		// A destroyed object compares equal to null, as in Unity.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		/// <summary>There is one scene and it is never unloaded, so nothing needs keeping.</summary>
		public static void DontDestroyOnLoad(Object obj) { }
		public static Object FindObjectOfType(Type type) { return Engine.Find(type); }
		public static T FindObjectOfType<T>() where T : Object { return (T)Engine.Find(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		/// <summary>False for assets (prefabs): they get no messages and are not found.</summary>
		internal bool _live;
		public string tag = "Untagged";
		readonly Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_live = !Engine.AssetMode;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (_live) Engine._objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		public static GameObject Find(string name)
		{
			return Engine._objects.FirstOrDefault(o => !o._destroyed && o.name == name);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), false))
					if (GetComponent(req.requiredType) == null) AddComponent(req.requiredType);
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			if (_live) Engine.Awake(c);
			return c;
		}

		public Component GetComponent(Type type) { return _components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return _components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list) where T : Component
		{
			list.AddRange(go._components.OfType<T>());
			foreach (Transform child in go._transform._children.ToList()) Collect(child.gameObject, list);
		}

		/// <summary>Calls the method of that name, private ones too, on every behaviour here.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool found = false;
			foreach (Component c in _components.ToList())
				if (c is MonoBehaviour && Engine.Send(c, methodName, value == null ? new object[0] : new[] { value })) found = true;
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken, _started;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return _gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { _gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (_awoken && !_destroyed && this is MonoBehaviour) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		/// <summary>
		/// Stops every coroutine running that enumerator, whichever behaviour started it, unlike
		/// Unity, which stops only the ones started on this behaviour.
		/// </summary>
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(routine); }
	}

	public class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position, as Unity does.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 world = position;
				SetParentKeepLocal(value);
				position = world;
			}
		}
		internal void SetParentKeepLocal(Transform value)
		{
			if (_parent != null) _parent._children.Remove(this);
			_parent = value;
			if (value != null) value._children.Add(this);
		}

		/// <summary>World position: the parents' positions added up (no rotation is modelled).</summary>
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs and no Awake or OnEnable is sent, unlike Unity, where a newly
		/// created ScriptableObject gets both.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal bool _done;
		internal int _resumeFrame;
		internal float _resumeTime;
		internal Coroutine _waitCoroutine;
		internal WWW _waitWWW;
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}
}
