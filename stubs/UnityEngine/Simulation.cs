// Stand-in for the engine's 2D physics step and the animation events of its clips.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Moves each Rigidbody2D by its velocity, then sends OnTriggerEnter2D/OnTriggerExit2D to both
	/// objects when two boxes start or stop overlapping and one of them has a Rigidbody2D.
	/// </summary>
	internal static class Physics2D
	{
		static readonly HashSet<(BoxCollider2D, BoxCollider2D)> _touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		internal static void Reset() { _touching.Clear(); }

		internal static void Step()
		{
			foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
				body.transform.position = body.transform.position + (Vector3)(body.velocity * Time.deltaTime);
			List<BoxCollider2D> boxes = Engine.Live<BoxCollider2D>().Where(b => b.enabled).ToList();
			HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
					if (boxes[i].gameObject != boxes[j].gameObject && (boxes[i].rigidbody2D != null || boxes[j].rigidbody2D != null) && Overlap(boxes[i], boxes[j]))
						now.Add((boxes[i], boxes[j]));
			foreach ((BoxCollider2D a, BoxCollider2D b) in now.Where(p => !_touching.Contains(p)).ToList()) Notify(a, b, "OnTriggerEnter2D");
			foreach ((BoxCollider2D a, BoxCollider2D b) in _touching.Where(p => !now.Contains(p)).ToList())
				if (!a._destroyed && !b._destroyed) Notify(a, b, "OnTriggerExit2D");
			_touching.Clear();
			_touching.UnionWith(now);
		}

		static bool Overlap(BoxCollider2D a, BoxCollider2D b)
		{
			Vector2 pa = (Vector2)a.transform.position + a.center, pb = (Vector2)b.transform.position + b.center;
			return System.Math.Abs(pa.x - pb.x) * 2 < a.size.x + b.size.x && System.Math.Abs(pa.y - pb.y) * 2 < a.size.y + b.size.y;
		}

		static void Notify(BoxCollider2D a, BoxCollider2D b, string message)
		{
			foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>()) if (!mb._destroyed) Engine.Send(mb, message, b);
			foreach (MonoBehaviour mb in b.GetComponents<MonoBehaviour>()) if (!mb._destroyed) Engine.Send(mb, message, a);
		}
	}

	/// <summary>
	/// Runs an Animator's clip events: once its parameter is set, the method is sent to the
	/// Animator's object after the event's seconds, counted at the Animator's speed.
	/// </summary>
	internal static class Animation
	{
		sealed class Pending { public Animator animator; public Animator.ClipEvent clipEvent; public float left; }
		static readonly List<Pending> _pending = new List<Pending>();

		internal static void Reset() { _pending.Clear(); }

		internal static void Play(Animator animator, string parameter)
		{
			foreach (Animator.ClipEvent e in animator.events.Where(e => e.parameter == parameter))
				_pending.Add(new Pending { animator = animator, clipEvent = e, left = e.seconds });
		}

		internal static void Step()
		{
			foreach (Pending p in _pending.ToList())
			{
				if (p.animator._destroyed || !p.animator._awoken) { _pending.Remove(p); continue; }
				p.left -= Time.deltaTime * p.animator.speed;
				if (p.left > 0) continue;
				_pending.Remove(p);
				foreach (MonoBehaviour mb in p.animator.GetComponents<MonoBehaviour>())
					if (!mb._destroyed) Engine.Send(mb, p.clipEvent.method);
			}
		}
	}
}
