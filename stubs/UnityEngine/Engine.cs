// Stand-in for the engine's player loop: the live objects, Instantiate's copy of serialized fields,
// the messages (Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy), coroutines and
// destruction at frame end. The host (example/, tests) steps it a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		/// <summary>While true, new GameObjects are assets (prefabs): never live.</summary>
		internal static bool AssetMode;
		internal static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<Object> _pendingDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		/// <summary>Exceptions thrown by scripts, logged and counted as Unity's console would.</summary>
		internal static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Forgets the whole scene and its coroutines (tests start from an empty world).</summary>
		internal static void Reset()
		{
			foreach (GameObject go in _objects)
			{
				go._destroyed = true;
				foreach (Component c in go._components) c._destroyed = true;
			}
			_objects.Clear(); _coroutines.Clear(); Animation.Reset(); Physics2D.Reset(); _pendingDestroy.Clear(); Exceptions.Clear();
			AssetMode = false;
			Time.time = 0; Time.frameCount = 0;
		}

		/// <summary>Makes a hierarchy built in AssetMode live, as the loading of a scene does.</summary>
		internal static GameObject LoadScene(GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				t.gameObject._live = true;
				_objects.Add(t.gameObject);
			}
			AwakeTree(root);
			return root;
		}

		/// <summary>Runs one frame: Start, the engine's systems, Update, coroutines, OnGUI, destruction.</summary>
		internal static void Step()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				if (mb._awoken && !mb._started && mb.enabled && !mb._destroyed)
				{
					mb._started = true;
					object r = Call(mb, "Start", new object[0]);
					if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
				}
			Physics2D.Step();
			// No FixedUpdate or LateUpdate message is sent anywhere in this loop, unlike Unity,
			// which sends LateUpdate after Update every frame and FixedUpdate on its fixed
			// timestep.
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				if (mb._started && mb.enabled && !mb._destroyed) Send(mb, "Update");
			foreach (Coroutine co in _coroutines.ToList())
				if (!co._done && Ready(co)) Advance(co);
			Animation.Step();
			// OnGUI goes out once per frame, after the coroutines and animations, unlike Unity,
			// which calls it once for each GUI event, so at least a layout pass and a repaint pass
			// per frame.
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				if (mb._started && mb.enabled && !mb._destroyed) Send(mb, "OnGUI");
			DestroyPending();
		}

		/// <summary>Sends a message (OnApplicationPause, OnApplicationQuit ...) to every live behaviour.</summary>
		internal static void Broadcast(string method, params object[] args)
		{
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				if (mb._awoken && !mb._destroyed) Send(mb, method, args);
		}

		/// <summary>The components of that type on live objects, in the order the objects were made.</summary>
		internal static List<T> Live<T>() where T : Component
		{
			return _objects.Where(o => !o._destroyed).SelectMany(o => o._components.OfType<T>()).Where(c => !c._destroyed).ToList();
		}

		internal static Object Find(Type type)
		{
			foreach (GameObject go in _objects)
			{
				if (go._destroyed) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go._components)
					if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		#region messages
		static MethodInfo Lookup(Type type, string name, int argc)
		{
			string key = type.FullName + "." + name + "/" + argc;
			MethodInfo m;
			if (_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argc);
			_methods[key] = m;
			return m;
		}

		/// <summary>Calls the method of that name if the object has one; false if it has none.</summary>
		internal static bool Send(object target, string name, params object[] args)
		{
			if (Lookup(target.GetType(), name, args.Length) == null) return false;
			Call(target, name, args);
			return true;
		}

		/// <summary>Invokes a method found by name; an exception is logged and counted, not thrown.</summary>
		internal static object Call(object target, string name, object[] args)
		{
			MethodInfo m = Lookup(target.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
		}

		internal static void LogException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Awake(Component c)
		{
			c._awoken = true;
			if (!(c is MonoBehaviour)) return;
			Send(c, "Awake");
			if (((Behaviour)c).enabled && !c._destroyed) Send(c, "OnEnable");
		}

		static void AwakeTree(GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
				foreach (Component c in t.gameObject._components.ToList())
					if (!c._awoken) Awake(c);
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { _owner = owner, _routine = routine };
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in _coroutines.Where(c => c._routine == routine).ToList())
			{
				co._done = true;
				_coroutines.Remove(co);
			}
		}

		static bool Ready(Coroutine co)
		{
			if (co._owner._destroyed) { co._done = true; _coroutines.Remove(co); return false; }
			if (co._waitCoroutine != null) return co._waitCoroutine._done;
			if (co._waitWWW != null) return co._waitWWW.isDone;
			return Time.frameCount >= co._resumeFrame && Time.time >= co._resumeTime;
		}

		/// <summary>Runs the coroutine to its next yield and decides what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			if (co._done) return;
			bool more;
			try { more = co._routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more)
			{
				co._done = true;
				_coroutines.Remove(co);
				// A coroutine that waits on this one goes on at once, as in Unity.
				foreach (Coroutine w in co._waiters.ToList())
					if (!w._done && w._waitCoroutine == co) { w._waitCoroutine = null; Advance(w); }
				return;
			}
			object y = co._routine.Current;
			co._waitCoroutine = null; co._waitWWW = null;
			co._resumeFrame = Time.frameCount + 1;
			co._resumeTime = 0;
			if (y is WaitForSeconds) { co._resumeTime = Time.time + ((WaitForSeconds)y)._seconds; co._resumeFrame = 0; }
			else if (y is Coroutine) { co._waitCoroutine = (Coroutine)y; co._waitCoroutine._waiters.Add(co); }
			else if (y is WWW) co._waitWWW = (WWW)y;
		}
		#endregion

		#region destruction
		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj._destroyed || _pendingDestroy.Contains(obj)) return;
			_pendingDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			while (_pendingDestroy.Count > 0)
			{
				Object obj = _pendingDestroy[0];
				_pendingDestroy.RemoveAt(0);
				if (obj._destroyed) continue;
				if (obj is GameObject) DestroyTree((GameObject)obj);
				else if (obj is Component) DestroyComponent((Component)obj);
				else obj._destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform._children.ToList()) DestroyTree(child.gameObject);
			foreach (Component c in go._components.ToList()) DestroyComponent(c);
			go.transform.SetParentKeepLocal(null);
			go._destroyed = true;
			_objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c._destroyed) return;
			if (c._awoken && c is MonoBehaviour)
			{
				if (((Behaviour)c).enabled) Send(c, "OnDisable");
				Send(c, "OnDestroy");
			}
			c._destroyed = true;
			if (!(c is Transform)) c._gameObject._components.Remove(c);
		}
		#endregion

		#region Instantiate
		/// <summary>
		/// Clones a whole hierarchy: each component through its constructor, then the fields Unity
		/// serializes, with references inside the hierarchy pointed at the clone's own objects.
		/// </summary>
		internal static Object Clone(Object original)
		{
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject root = (GameObject)Clone(c.gameObject);
				return root._components[c.gameObject._components.IndexOf(c)];
			}
			// Any other Object, such as a ScriptableObject or a placeholder asset, comes back as
			// the same instance, unlike Unity's Instantiate, which returns a new copy.
			if (!(original is GameObject)) return original;
			GameObject src = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
			GameObject clone = CloneTree(src, map);
			clone.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			if (clone._live) AwakeTree(clone);
			return clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src._components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n._gameObject = dst;
				dst._components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform._children)
				CloneTree(child.gameObject, map).transform.SetParentKeepLocal(dst.transform);
			return dst;
		}

		static readonly object Skip = new object();

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						yield return f;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				object v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t))
			{
				Object mapped;
				return v != null && map.TryGetValue((Object)v, out mapped) ? mapped : v;
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return v;
			// Delegates, and values nested more than seven array, list or class levels below a
			// component's own field, give Skip, so the clone keeps what its constructor set;
			// Unity's serializer instead stops at a depth limit of 10.
			if (typeof(Delegate).IsAssignableFrom(t) || depth > 7) return Skip;
			if (t.IsArray)
			{
				if (v == null) return null;
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1);
					if (e != Skip) n.SetValue(e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (v == null) return null;
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object c = CopyValue(e, t.GetGenericArguments()[0], map, depth + 1);
					if (c != Skip) n.Add(c);
				}
				return n;
			}
			// A struct is copied whole, non-public and unmarked fields too, whether or not its
			// type is marked Serializable, unlike Unity, which copies only the serialized fields
			// of a Serializable struct and no others.
			if (t.IsValueType) return v;
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && t != typeof(object))
			{
				// A null stays null here, where Unity's serializer gives the clone a new instance
				// with default fields; the copy also takes the value's runtime type, where Unity,
				// without SerializeReference, builds the field's declared type.
				if (v == null) return null;
				object n = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return Skip;
		}

		sealed class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
		#endregion
	}
}
