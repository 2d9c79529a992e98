// Stand-in for the Unity engine (UnityEngine): time, input, screen, saved settings, scene loading,
// and the player's part (Host) that builds scenes and runs frames as Unity runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime => Host.step * timeScale;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		// Set by the host from the device.
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	/// <summary>Ints kept by key, 0 when unset, saved to a file so they last between runs.</summary>
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		/// <summary>The host's: the file the settings live in.</summary>
		public static void Open(string path)
		{
			file = path;
			ints = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		}

		public static int GetInt(string key) => ints.TryGetValue(key, out var v) ? v : 0;

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
			if (file != null)
				File.WriteAllLines(file, ints.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application
	{
		/// <summary>The whole scene is replaced at the end of this frame.</summary>
		public static void LoadLevel(string name) => Host.next = name;
		public static void Quit() => Host.quit = true;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	/// <summary>
	/// The host's hooks: the part the Unity player plays. It builds a scene for a name, runs frames
	/// (Start once, then FixedUpdate, Update, coroutines, InvokeRepeating, LateUpdate) and
	/// prints what scripts print or play.
	/// </summary>
	public static class Host
	{
		public static Action<string> build;
		public static Action<string> Log = Console.WriteLine;
		internal const float step = 1 / 30f;
		public static bool quit;
		internal static string next;
		public static readonly List<GameObject> scene = new List<GameObject>();

		class Routine { public MonoBehaviour owner; public IEnumerator body; public double until; public int frame; }
		internal class Repeat { public MonoBehaviour owner; public string method; public double next; public float rate; }
		static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Repeat> invokes = new List<Repeat>();
		internal static double clock;
		static int frame;

		/// <summary>Replaces the whole scene with the one built for this name.</summary>
		public static void Load(string name)
		{
			foreach (var g in scene.ToArray())
				Object.Destroy(g);
			scene.Clear();
			routines.Clear();
			invokes.Clear();
			build(name);
		}

		/// <summary>Takes a built hierarchy out of the running scene: only its copies run.</summary>
		public static void MakePrefab(GameObject root)
		{
			scene.Remove(root);
			foreach (var child in root.transform.children)
				MakePrefab(child.gameObject);
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / step); i > 0 && !quit; i--)
				Frame();
		}

		public static void Frame()
		{
			frame++;
			clock += Time.deltaTime;
			StartAll();
			Each("FixedUpdate");
			Each("Update");
			foreach (var r in routines.ToArray())
			{
				if (r.owner.destroyed)
					routines.Remove(r);
				else if (r.frame < frame && clock + 1e-4 >= r.until)
				{
					routines.Remove(r);
					Resume(r);
				}
			}
			foreach (var r in invokes.ToArray())
			{
				for (; !r.owner.destroyed && clock + 1e-4 >= r.next; r.next += r.rate)
					Call(r.owner, r.method);
			}
			Each("LateUpdate");
			if (next != null)
			{
				var name = next;
				next = null;
				Load(name);
			}
		}

		static IEnumerable<MonoBehaviour> Running() =>
			scene.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();

		// Start (a coroutine when it returns IEnumerator), once each script is enabled on an active object.
		static void StartAll()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (var b in Running())
				{
					if (b.started || !b.enabled || b.destroyed || !b.gameObject.activeInHierarchy)
						continue;
					b.started = any = true;
					if (Call(b, "Start") is IEnumerator e)
						StartCoroutine(b, e);
				}
			}
		}

		static void Each(string method)
		{
			foreach (var b in Running())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
					Call(b, method);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) =>
			Resume(new Routine { owner = owner, body = body });

		static void Resume(Routine r)
		{
			if (!r.body.MoveNext())
				return;
			r.frame = frame;
			r.until = r.body.Current is WaitForSeconds w ? clock + w.seconds : clock;
			routines.Add(r);
		}

		/// <summary>Calls a script's method by name, private ones too; nothing when it has none.</summary>
		internal static object Call(object target, string method, object value = null)
		{
			var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Throw(e.InnerException);
				throw;
			}
		}

		internal static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
		{
			var g = new GameObject(original.name) { tag = original.tag };
			g.SetActive(original.activeSelf);
			map[original] = g;
			map[original.transform] = g.transform;
			g.transform.localPosition = original.transform.localPosition;
			g.transform.localRotation = original.transform.localRotation;
			g.transform.localScale = original.transform.localScale;
			foreach (var c in original.components.Where(c => c is not Transform))
			{
				var copy = (Component)c.Copy();
				copy.gameObject = g;
				if (copy is Renderer r && r.material != null)
					r.material = new Material(r.material.name) { color = r.material.color };
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in original.transform.children)
			{
				var t = CopyTree(child.gameObject, map).transform;
				t.parent = g.transform;
				t.localPosition = child.localPosition;
				t.localRotation = child.localRotation;
			}
			return g;
		}

		// Points a copied script's references (single or in arrays) at the copies of what they named.
		internal static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
			{
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = f.GetValue(c);
					if (value is Object o && map.TryGetValue(o, out var copy))
						f.SetValue(c, copy);
					else if (value is Array a && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
					{
						var arr = (Array)a.Clone();
						for (int i = 0; i < arr.Length; i++)
							if (arr.GetValue(i) is Object e && map.TryGetValue(e, out var ec))
								arr.SetValue(ec, i);
						f.SetValue(c, arr);
					}
				}
			}
		}
	}
}
