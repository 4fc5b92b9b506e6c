// Stand-in for the engine's built-in components and art: Camera, SpriteRenderer, Animator,
// 2D physics bodies and boxes, AudioSource/AudioListener, and blank placeholder assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>The part of the screen it draws to, 0..1 in each axis.</summary>
		public Rect rect = new Rect(0, 0, 1, 1);
	}

	/// <summary>Placeholder art: a blank sprite with a name.</summary>
	public sealed class Sprite : Object
	{
		internal Sprite(string name) { this.name = name; }
	}

	/// <summary>Placeholder art: a blank texture with a size.</summary>
	public class Texture : Object
	{
		public int width = 64, height = 64;
		internal Texture(string name) { this.name = name; }
	}

	/// <summary>Placeholder sound: silent, but it lasts its length.</summary>
	public sealed class AudioClip : Object
	{
		public float length;
		internal AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public sealed class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>
	/// Animator parameters. The clips are engine content: a prefab may list events (parameter,
	/// seconds, method) that are sent to the object when that bool turns true or trigger is set
	/// (or, for a parameter written "!name", when that bool turns false), after those seconds at
	/// the Animator's speed, as a clip's animation event would be.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		[Serializable]
		public class ClipEvent
		{
			public string parameter;
			public float seconds;
			public string method;
		}

		public float speed = 1f;
		public List<ClipEvent> events = new List<ClipEvent>();
		readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		readonly HashSet<string> _triggers = new HashSet<string>();

		public void SetBool(string name, bool value)
		{
			bool old;
			_bools.TryGetValue(name, out old);
			_bools[name] = value;
			if (value != old) Animation.Play(this, value ? name : "!" + name);
		}
		public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }
		public void SetTrigger(string name) { _triggers.Add(name); Animation.Play(this, name); }
		public bool IsTriggered(string name) { return _triggers.Contains(name); }
	}

	public sealed class Rigidbody : Component { }

	public sealed class Rigidbody2D : Component
	{
		/// <summary>Moves its object each frame; there is no gravity.</summary>
		public Vector2 velocity;
		public void AddForce(Vector2 force) { velocity = velocity + force; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Collider2D : Behaviour { }

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 center;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public int priority = 128;
		internal float _endTime;
		bool _playing;

		/// <summary>Plays the clip until its length has passed; delay is in samples at 44.1 kHz.</summary>
		public void Play(ulong delay = 0)
		{
			_playing = true;
			_endTime = Time.time + delay / 44100f + (clip != null ? clip.length : 0f);
		}
		public void Pause() { _playing = false; }
		public void Stop() { _playing = false; }
		public bool isPlaying { get { return _playing && !_destroyed && Time.time < _endTime; } }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
