// Stand-in for the Unity engine (UnityEngine): the scene of GameObjects, their components and the frame loop.
// Plain, no renderer; Engine is the one small entry for the host that Unity itself would be.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// as in Unity, the object goes at the end of the frame
		public static void Destroy(Object obj)
		{
			if (obj != null) Engine.destroyQueue.Add(obj);
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			// Only the name, tag and transform values are copied; Unity also clones the original's
			// components and children.
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.tag = original.tag;
			clone.transform.localScale = original.transform.localScale;
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new RectTransform();
			transform.gameObject = this;
			components.Add(transform);
			if (inScene) Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable is sent.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour) {
				Engine.unstarted.Add(behaviour);
				// Awake runs at once even on an inactive object; Unity waits until the object is
				// active.
				Engine.send(behaviour, "Awake", null);
			}
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in components) {
				if (component is T found) return found;
			}
			return null;
		}

		// reaches private methods by name, as Unity does
		public void SendMessage(string methodName, object value)
		{
			// A missing method is skipped silently; Unity's default logs an error when no receiver
			// exists.
			foreach (Component component in components.ToArray()) {
				if (component is MonoBehaviour behaviour) Engine.send(behaviour, methodName, value);
			}
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject primitive = new GameObject(type.ToString());
			primitive.AddComponent<MeshRenderer>();
			// Every primitive type gets a BoxCollider here; Unity gives a Sphere a SphereCollider,
			// for example.
			primitive.AddComponent<BoxCollider>();
			return primitive;
		}
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			// The value a coroutine yields is never read, so a WaitForSeconds waits only one
			// frame, unlike Unity.
			if (coroutine.step()) Engine.coroutines.Add(coroutine);
			return coroutine;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;

		// runs to the next yield; false once finished
		internal bool step() { return routine.MoveNext(); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Transform : Component
	{
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		public Transform parent;
		internal readonly List<Transform> children = new List<Transform>();

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string name) { return children.Find(c => c.gameObject.name == name); }

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
		}

		public Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set {
				if (parent == null) {
					localPosition = value;
				}
				else {
					Vector3 scale = parent.lossyScale;
					Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position);
					localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
				}
			}
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			if (parent != null) parent.children.Remove(this);
			parent = newParent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays) position = world;
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
	}

	public class RectTransform : Transform
	{
		public Vector2 offsetMin;
		public Vector2 offsetMax;
	}

	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// an empty scene, as at the start of a new run of the app
		public static void NewScene()
		{
			objects = new List<GameObject>();
			destroyQueue = new List<Object>();
			unstarted = new List<MonoBehaviour>();
			coroutines = new List<Coroutine>();
			Time.time = 0;
			Input.SetPointer(false, Vector2.zero);
			Physics.reset();
			Resources.reset();
			Social.reset();
			Advertisements.Advertisement.reset();
			Purchasing.UnityPurchasing.paid = false;
		}

		public static IEnumerable<GameObject> ActiveObjects()
		{
			return objects.FindAll(o => o.activeInHierarchy);
		}

		// one frame of one fixed step: Start, FixedUpdate, physics, Update, coroutines, then destroys
		public static void Run(int frames)
		{
			for (int frame = 0; frame < frames; frame++) {
				foreach (MonoBehaviour behaviour in unstarted.ToArray()) {
					if (behaviour.gameObject.activeInHierarchy) {
						unstarted.Remove(behaviour);
						send(behaviour, "Start", null);
					}
				}
				broadcast("FixedUpdate", null);
				Physics.step(Time.deltaTime);
				broadcast("Update", null);
				Input.endFrame();
				foreach (Coroutine coroutine in coroutines.ToArray()) {
					if (coroutine.owner.destroyed || !coroutine.step()) coroutines.Remove(coroutine);
				}
				endFrame();
				Time.time += Time.deltaTime;
			}
		}

		public static void Pause(bool paused)
		{
			broadcast("OnApplicationPause", paused);
		}

		internal static void broadcast(string methodName, object value)
		{
			foreach (GameObject gameObject in objects.ToArray()) {
				if (!gameObject.activeInHierarchy) continue;
				foreach (Component component in gameObject.components.ToArray()) {
					if (component is MonoBehaviour behaviour && !unstarted.Contains(behaviour)) send(behaviour, methodName, value);
				}
			}
		}

		internal static void send(MonoBehaviour behaviour, string methodName, object value)
		{
			Type type = behaviour.GetType();
			MethodInfo method;
			if (!methods.TryGetValue((type, methodName), out method)) {
				method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(type, methodName)] = method;
			}
			if (method == null) return;
			try {
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		private static void endFrame()
		{
			List<Object> queue = destroyQueue;
			destroyQueue = new List<Object>();
			foreach (Object obj in queue) {
				if (obj is GameObject gameObject) remove(gameObject);
				// A destroyed Component is only flagged and stays in its GameObject's list, where
				// GetComponent still finds it; Unity removes it.
				obj.destroyed = true;
			}
		}

		private static void remove(GameObject gameObject)
		{
			gameObject.destroyed = true;
			objects.Remove(gameObject);
			foreach (Component component in gameObject.components) component.destroyed = true;
			foreach (Transform child in gameObject.transform.children.ToArray()) remove(child.gameObject);
			if (gameObject.transform.parent != null) gameObject.transform.parent.children.Remove(gameObject.transform);
		}

		internal static string setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}
	}
}
