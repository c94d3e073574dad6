// Stand-in for Unity's physics and renderer parts (UnityEngine), done plainly: bodies move by velocity under
// gravity with drag, rest on non-trigger boxes under them, and send OnTriggerEnter once per entry into a trigger box.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		private static HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

		internal static void reset()
		{
			gravity = new Vector3(0, -9.81f, 0);
			inside = new HashSet<(Collider, Collider)>();
		}

		/// <summary>
		/// Only landing on top of a solid box is resolved here, and only OnTriggerEnter is sent.
		/// Unity also blocks bodies from the sides and below and sends OnTriggerStay, OnTriggerExit
		/// and collision messages.
		/// </summary>
		internal static void step(float deltaTime)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (GameObject gameObject in Engine.objects) {
				if (!gameObject.activeInHierarchy) continue;
				Rigidbody body = gameObject.GetComponent<Rigidbody>();
				if (body != null) bodies.Add(body);
				BoxCollider box = gameObject.GetComponent<BoxCollider>();
				if (box != null && (box.isTrigger || body == null)) boxes.Add(box);
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody body in bodies) {
				// Every body falls here; Unity leaves out bodies with useGravity off or
				// isKinematic on.
				body.velocity = (body.velocity + gravity * deltaTime) * Mathf.Max(0, 1 - body.drag * deltaTime);
				Vector3 position = body.position + body.velocity * deltaTime;
				Collider collider = body.GetComponent<Collider>();
				float half = collider == null ? 0 : collider.halfSize().y;
				foreach (BoxCollider box in boxes) {
					Vector3 center = box.transform.position, size = box.halfSize();
					bool under = Mathf.Abs(position.x - center.x) <= size.x && Mathf.Abs(position.z - center.z) <= size.z;
					if (!box.isTrigger && size.x > 0 && size.z > 0 && under && position.y >= center.y && position.y - half < center.y + size.y) {
						position.y = center.y + size.y + half;
						if (body.velocity.y < 0) body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
					}
				}
				body.position = position;
				if (collider == null || body.gameObject.destroyed || Engine.destroyQueue.Contains(body.gameObject)) continue;
				foreach (BoxCollider box in boxes) {
					if (!box.isTrigger || !collider.overlaps(box)) continue;
					now.Add((collider, box));
					if (inside.Contains((collider, box))) continue;
					body.gameObject.SendMessage("OnTriggerEnter", box);
					box.gameObject.SendMessage("OnTriggerEnter", collider);
					if (Engine.destroyQueue.Contains(body.gameObject)) break;
				}
			}
			inside = now;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		/// <summary>
		/// Nothing rotates in this stub, so angularDrag has no effect, unlike in Unity.
		/// </summary>
		public float angularDrag = 0.05f;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;

		internal virtual Vector3 halfSize() { return transform.lossyScale / 2; }

		// axis-aligned, as the boxes of the track are
		internal bool overlaps(BoxCollider box)
		{
			Vector3 a = transform.position, b = box.transform.position, ha = halfSize(), hb = box.halfSize();
			if (this is SphereCollider) {
				float dx = a.x - Mathf.Max(b.x - hb.x, System.Math.Min(a.x, b.x + hb.x));
				float dy = a.y - Mathf.Max(b.y - hb.y, System.Math.Min(a.y, b.y + hb.y));
				float dz = a.z - Mathf.Max(b.z - hb.z, System.Math.Min(a.z, b.z + hb.z));
				return dx * dx + dy * dy + dz * dz < ha.x * ha.x;
			}
			return Mathf.Abs(a.x - b.x) < ha.x + hb.x && Mathf.Abs(a.y - b.y) < ha.y + hb.y && Mathf.Abs(a.z - b.z) < ha.z + hb.z;
		}
	}

	public class BoxCollider : Collider
	{
		internal override Vector3 halfSize()
		{
			Vector3 scale = transform.lossyScale;
			return new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)) / 2;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override Vector3 halfSize()
		{
			Vector3 scale = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			return new Vector3(r, r, r);
		}
	}

	public class Shader : Object
	{
		private static HashSet<string> names;

		// As in Unity, null unless the shader is built in or is one of the project's, under Resources (read once).
		public static Shader Find(string name)
		{
			if (names == null) {
				names = new HashSet<string> { "Standard" };
				if (Directory.Exists(Resources.root)) foreach (string file in Directory.GetFiles(Resources.root, "*.shader", SearchOption.AllDirectories)) names.Add(File.ReadAllText(file).Split('"')[1]);
			}
			return names.Contains(name) ? new Shader { name = name } : null;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Material(Shader shader)
		{
			if (shader == null) throw new ArgumentNullException("shader");
			this.shader = shader;
		}
	}

	public class MeshRenderer : Component
	{
		public Material material = new Material(Shader.Find("Standard"));
	}
}
