// A plain stand-in for the Unity engine, not the engine: the types and members that the game's
// scripts call, and what a host needs to build a scene. The frame loop is in SceneManager.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class Object {
		/// <summary>Clones the object and its components at the parent's position; the clone joins the scene next frame.</summary>
		public static GameObject Instantiate(GameObject original, Transform parent) {
			var clone = new GameObject(true) { tag = original.tag };
			clone.components.Clear();
			foreach (var c in original.components) {
				var copy = (Component)c.MemberwiseClone();
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			clone.transform.position = parent.position;
			SceneManager.pending.Add(clone);
			return clone;
		}

		/// <summary>Takes the object out of the scene at the end of the frame.</summary>
		public static void Destroy(Object obj) {
			SceneManager.destroyed.Add((GameObject)obj);
		}

		public static T[] FindObjectsOfType<T>() {
			return SceneManager.objects.SelectMany(o => o.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";

		/// <summary>A new object joins the scene at once; an asset (a prefab) stays out of it.</summary>
		public GameObject(bool asset = false) {
			AddComponent<Transform>();
			if (!asset) {
				SceneManager.objects.Add(this);
			}
		}

		public Transform transform => GetComponent<Transform>();

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public bool CompareTag(string tag) {
			return this.tag == tag;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return SceneManager.objects.FirstOrDefault(o => o.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		public Vector3 position;
	}

	public class MonoBehaviour : Component {
		internal bool started;

		/// <summary>Runs the named method of this script at once, up to its first yield.</summary>
		public void StartCoroutine(string methodName) {
			var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var routine = new Routine { owner = this, name = methodName, steps = (IEnumerator)method.Invoke(this, null) };
			SceneManager.routines.Add(routine);
			SceneManager.Resume(routine);
		}

		public void StopCoroutine(string methodName) {
			SceneManager.routines.RemoveAll(r => r.owner == this && r.name == methodName);
		}
	}

	internal class Routine {
		public MonoBehaviour owner;
		public string name;
		public IEnumerator steps;
		public int wakeFrame;
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Quaternion rotation = Quaternion.identity;
		public bool useGravity = true;

		/// <summary>Mass 1: a force acts for one fixed step, an impulse at once.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			velocity = velocity + (mode == ForceMode.Impulse ? force : force * SceneManager.fixedDeltaTime);
		}
	}

	/// <summary>A box centred on the object's position.</summary>
	public class Collider : Component {
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Collision {
		public GameObject gameObject { get; }

		internal Collision(GameObject gameObject) {
			this.gameObject = gameObject;
		}
	}

	public class Animator : Component {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) {
			bools[name] = value;
		}

		public bool GetBool(string name) {
			return bools.TryGetValue(name, out var value) && value;
		}
	}

	public static class Input {
		/// <summary>What the host holds on each axis; an axis not set reads 0.</summary>
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string axisName) {
			return axes.TryGetValue(axisName, out var value) ? value : 0;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			System.Console.WriteLine(message);
		}
	}

	public static class Random {
		static readonly System.Random generator = new System.Random();

		/// <summary>From min up to, but not including, max.</summary>
		public static int Range(int min, int max) {
			return generator.Next(min, max);
		}
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) {
			return value < min ? min : value > max ? max : value;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0, 1, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		/// <summary>Degrees about z, then x, then y.</summary>
		public static Quaternion Euler(float x, float y, float z) {
			double hx = x * System.Math.PI / 360, hy = y * System.Math.PI / 360, hz = z * System.Math.PI / 360;
			double cx = System.Math.Cos(hx), sx = System.Math.Sin(hx), cy = System.Math.Cos(hy), sy = System.Math.Sin(hy);
			double cz = System.Math.Cos(hz), sz = System.Math.Sin(hz);
			return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
		}

		/// <summary>True when the two rotations match within float error.</summary>
		public static bool operator ==(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
		public bool enabled = true;
	}
}
