// Stand-in for the Unity engine (UnityEngine): objects, components and the transform hierarchy,
// only as the game's scripts and the example use them. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// Unity's null test: false for null and for a destroyed object.
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		internal Object Copy() => (Object)MemberwiseClone();

		/// <summary>Copies a prefab's whole hierarchy into the scene; references inside it point at the copies.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			// Only GameObjects can be copied here, and copies keep the original's name, while
			// Unity also takes a component and appends "(Clone)".
			var copy = Host.CopyTree((GameObject)original, map);
			foreach (var c in map.Values.OfType<MonoBehaviour>())
				Host.Remap(c, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Destroys at once, children first; Unity waits until the end of the current frame's
		/// update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject g)
			{
				foreach (var child in g.transform.children.ToArray())
					Destroy(child.gameObject);
				g.transform.parent = null;
				Host.scene.Remove(g);
				foreach (var c in g.components)
					c.destroyed = true;
			}
			obj.destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Component =>
			Host.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.scene.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only sets the flag; Unity would also call OnEnable or OnDisable on the scripts when the
		/// state changes.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		/// <summary>
		/// Calls no Awake or OnEnable on the new script, which Unity does at once.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();

		public static GameObject FindWithTag(string tag) => Host.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		/// <summary>Calls the method on every script of this object, disabled ones too.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			// An object with no script that has the method gets no message logged, while Unity's
			// default SendMessage reports a missing receiver as an error.
			foreach (var c in components.ToArray())
				Host.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Host.invokes.Add(new Host.Repeat { owner = this, method = methodName, next = Host.clock + time, rate = repeatRate });

		public static void print(object message) => Host.Log(message?.ToString());
	}

	public enum Space { World, Self }

	public sealed class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position and rotation, as Unity does.</summary>
		public Transform parent
		{
			get => _parent;
			set
			{
				var p = position;
				var r = rotation;
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get => _parent != null ? _parent.TransformPoint(localPosition) : localPosition;
			set => localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value;
		}

		public Quaternion rotation
		{
			get => _parent != null ? _parent.rotation * localRotation : localRotation;
			set => localRotation = _parent != null ? Quaternion.Inverse(_parent.rotation) * value : value;
		}

		public Vector3 eulerAngles => rotation.eulerAngles;

		public Vector3 localEulerAngles
		{
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public Vector3 up
		{
			get => rotation * Vector3.up;
			set => rotation = Quaternion.FromToRotation(Vector3.up, value);
		}

		public Vector3 forward
		{
			get => rotation * Vector3.forward;
			set => rotation = Quaternion.LookRotation(value);
		}

		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 point)
		{
			var p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return _parent != null ? _parent.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (_parent != null)
				point = _parent.InverseTransformPoint(point);
			var p = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void Rotate(Vector3 eulers, Space relativeTo) => Rotate(Quaternion.Euler(eulers.x, eulers.y, eulers.z), relativeTo);
		public void Rotate(Vector3 axis, float angle, Space relativeTo) => Rotate(Quaternion.AngleAxis(angle, axis), relativeTo);

		void Rotate(Quaternion turn, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				localRotation = localRotation * turn;
			else
				rotation = turn * rotation;
		}

		public void Translate(Vector3 translation, Space relativeTo) =>
			position += relativeTo == Space.World ? translation : rotation * translation;

		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
	}
}
