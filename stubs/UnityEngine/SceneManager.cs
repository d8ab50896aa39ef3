// A plain stand-in for the Unity engine, not the engine: the scene, its frame loop and a box physics
// just large enough for the game's scripts to run as they would in Unity.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>
		/// Unity keeps the fixed step in Time.fixedDeltaTime, 0.02 seconds by default and settable;
		/// in this stub it is a constant, and a frame and a fixed step are the same thing.
		/// </summary>
		public const float fixedDeltaTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> pending = new List<GameObject>();
		internal static readonly List<GameObject> destroyed = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();

		public static int frameCount { get; private set; }
		public static float time => frameCount * fixedDeltaTime;

		/// <summary>Empties the scene, its coroutines, contacts, ignored pairs and held axes.</summary>
		public static void Clear() {
			objects.Clear();
			pending.Clear();
			destroyed.Clear();
			routines.Clear();
			Physics.ignored.Clear();
			Physics.contacts.Clear();
			Input.axes.Clear();
			frameCount = 0;
		}

		/// <summary>One frame, one fixed step: Start, FixedUpdate, physics, Update, coroutines, then destroyed objects leave.</summary>
		public static void Step() {
			// Unity may run FixedUpdate zero or several times per rendered frame; this stub runs
			// it exactly once before each Update.
			frameCount++;
			foreach (var script in Scripts().Where(s => !s.started).ToList()) {
				script.started = true;
				Send(script, "Start");
			}
			foreach (var script in Scripts().Where(s => s.started).ToList()) {
				Send(script, "FixedUpdate");
			}
			Physics.Simulate(objects);
			foreach (var script in Scripts().Where(s => s.started).ToList()) {
				Send(script, "Update");
			}
			foreach (var routine in routines.ToList()) {
				if (routines.Contains(routine) && routine.wakeFrame <= frameCount) {
					Resume(routine);
				}
			}
			foreach (var gone in destroyed) {
				objects.Remove(gone);
				routines.RemoveAll(r => r.owner.gameObject == gone);
			}
			destroyed.Clear();
			objects.AddRange(pending);
			pending.Clear();
		}

		internal static void Resume(Routine routine) {
			if (!routine.steps.MoveNext()) {
				routines.Remove(routine);
				return;
			}
			var wait = routine.steps.Current as WaitForSeconds;
			// Unity resumes a coroutine once at least the given game time has passed; this stub
			// rounds the wait to whole steps, so 1 second is 50 frames.
			routine.wakeFrame = frameCount + (wait == null ? 1 : (int)System.Math.Round(wait.seconds / fixedDeltaTime));
		}

		static IEnumerable<MonoBehaviour> Scripts() {
			return objects.SelectMany(o => o.components).OfType<MonoBehaviour>();
		}

		/// <summary>Sends a message to the started scripts of an object.</summary>
		internal static void SendToObject(GameObject target, string message, object argument) {
			foreach (var script in target.components.OfType<MonoBehaviour>().Where(s => s.started).ToList()) {
				Send(script, message, argument);
			}
		}

		/// <summary>Calls a script's method by name, as Unity does; a script without it is skipped, and what it throws is logged.</summary>
		static void Send(MonoBehaviour script, string message, params object[] arguments) {
			var method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) {
				return;
			}
			try {
				method.Invoke(script, method.GetParameters().Length == 0 ? null : arguments);
			}
			catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
		}
	}
}

namespace UnityEngine {
	public static class Physics {
		const float gravity = -9.81f, friction = 0.6f, touching = 0.01f;
		internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) {
			if (ignore) {
				ignored.Add((collider1, collider2));
				ignored.Add((collider2, collider1));
			}
			else {
				ignored.Remove((collider1, collider2));
				ignored.Remove((collider2, collider1));
			}
		}

		static bool Overlap(Collider a, Collider b, float margin) {
			Vector3 p = a.transform.position, q = b.transform.position;
			return System.Math.Abs(p.x - q.x) < (a.size.x + b.size.x) / 2 + margin
				&& System.Math.Abs(p.y - q.y) < (a.size.y + b.size.y) / 2 + margin
				&& System.Math.Abs(p.z - q.z) < (a.size.z + b.size.z) / 2 + margin;
		}

		/// <summary>Moves the rigidbodies, sets them back on (or under) the solid colliders they sink into, then sends contact messages.</summary>
		internal static void Simulate(List<GameObject> objects) {
			float step = SceneManagement.SceneManager.fixedDeltaTime;
			var colliders = objects.Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToList();
			var floors = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody>() == null).ToList();
			foreach (var body in objects.Select(o => o.GetComponent<Rigidbody>()).Where(r => r != null)) {
				if (body.useGravity) {
					body.velocity.y += gravity * step;
				}
				body.transform.position = body.transform.position + body.velocity * step;
				var own = body.GetComponent<Collider>();
				if (own == null || own.isTrigger) {
					continue;
				}
				foreach (var floor in floors) {
					if (ignored.Contains((own, floor)) || !Overlap(own, floor, 0)) {
						continue;
					}
					float reach = (own.size.y + floor.size.y) / 2;
					body.transform.position.y = floor.transform.position.y + (body.velocity.y > 0 ? -reach : reach);
					float slowed = System.Math.Max(System.Math.Abs(body.velocity.x) - friction * -gravity * step, 0);
					body.velocity = new Vector3(System.Math.Sign(body.velocity.x) * slowed, 0, body.velocity.z);
				}
			}
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if ((a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null)
						|| (!trigger && ignored.Contains((a, b))) || !Overlap(a, b, touching)) {
						continue;
					}
					now.Add((a, b));
					bool first = !contacts.Contains((a, b));
					// Unity also sends OnTriggerExit, OnCollisionStay and OnCollisionExit; this
					// stub sends none of them.
					if (trigger) {
						SceneManagement.SceneManager.SendToObject(a.gameObject, first ? "OnTriggerEnter" : "OnTriggerStay", b);
						SceneManagement.SceneManager.SendToObject(b.gameObject, first ? "OnTriggerEnter" : "OnTriggerStay", a);
					}
					else if (first) {
						SceneManagement.SceneManager.SendToObject(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
						SceneManagement.SceneManager.SendToObject(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
					}
				}
			}
			contacts = now;
		}
	}
}
