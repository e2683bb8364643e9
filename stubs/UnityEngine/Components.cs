// Stand-in for the Unity engine: physics (a character controller stops at colliders), rendering, audio, animation and camera components that hold what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		VelocityChange = 2
	}

	public static class Physics
	{
		// nothing blocks a ray; a ray that looks for the "Floor" layer meets the ground plane y = 0
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			int floor = LayerMask.NameToLayer("Floor");
			if ((layerMask & (1 << floor)) == 0) return false;
			if (Math.Abs(ray.direction.y) < 1e-6f) return false;
			float t = -ray.origin.y / ray.direction.y;
			if (t < 0f || t > maxDistance) return false;
			hitInfo.point = ray.GetPoint(t);
			return true;
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			return Raycast(ray, out RaycastHit hit, maxDistance, layerMask);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			collider1.ignored.Add(collider2);
			collider2.ignored.Add(collider1);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal readonly HashSet<Collider> ignored = new HashSet<Collider>();
		// every collider made, for the character controllers' moves (which drop the destroyed ones)
		internal static readonly List<Collider> all = new List<Collider>();

		public Collider()
		{
			all.Add(this);
		}

		public Bounds bounds
		{
			get { return new Bounds(transform.position, WorldSize()); }
		}

		// an upright shape, its scale for size: turning it round doesn't change its box
		internal virtual Vector3 WorldSize()
		{
			return transform.lossyScale;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		// the box scaled and turned by its transform, then boxed along the world axes
		internal override Vector3 WorldSize()
		{
			var s = size;
			s.Scale(transform.lossyScale);
			var r = transform.rotation;
			var x = r * new Vector3(s.x, 0f, 0f);
			var y = r * new Vector3(0f, s.y, 0f);
			var z = r * new Vector3(0f, 0f, s.z);
			return new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
		}
	}

	public class MeshCollider : Collider
	{
	}

	public class CharacterController : Collider
	{
		// moves along the ground at speed * Time.deltaTime (y is ignored), along x and then along z; each part is
		// taken only if it brings the controller's box into no solid box it was not in already, so it stops at
		// walls and slides along them
		public bool SimpleMove(Vector3 speed)
		{
			if (speed.x == 0f && speed.z == 0f) return true;
			var solid = new List<Bounds>();
			int decors = LayerMask.NameToLayer("Decors");
			all.RemoveAll(c => c.destroyed);
			foreach (var c in all)
			{
				// other characters are no obstacle here; the "Decors" layer collides with nothing
				if (c.enabled && !(c is CharacterController) && c.gameObject.layer != decors && !ignored.Contains(c) && c.gameObject.activeInHierarchy)
					solid.Add(c.bounds);
			}
			Step(new Vector3(speed.x * Time.deltaTime, 0f, 0f), solid);
			Step(new Vector3(0f, 0f, speed.z * Time.deltaTime), solid);
			// Always true here with no gravity applied, where Unity's SimpleMove applies gravity
			// and returns whether the controller is grounded.
			return true;
		}

		void Step(Vector3 step, List<Bounds> solid)
		{
			var from = bounds;
			var to = new Bounds(from.center + step, from.size);
			foreach (var b in solid)
			{
				if (Overlap(b, to) && !Overlap(b, from)) return;
			}
			transform.position += step;
		}

		// the boxes share some volume (touching faces don't)
		static bool Overlap(Bounds a, Bounds b)
		{
			var d = a.center - b.center;
			var s = (a.size + b.size) * 0.5f;
			return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		/// <summary>
		/// An empty body, so the velocity stays as it was; Unity would push a non-kinematic body
		/// away from the explosion point.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
		}

		/// <summary>
		/// Does nothing in this stub, while Unity changes a non-kinematic body's velocity and spin
		/// under this force.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
		}
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}

	public class FixedJoint : Joint
	{
	}

	public class Texture : Object
	{
		/// <summary>
		/// Every texture reports a fixed 64 by 64 in this stub; Unity gives the texture's real
		/// pixel size.
		/// </summary>
		public int width = 64;
		public int height = 64;
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
		Texture2D spriteTexture;

		public Texture2D texture
		{
			get
			{
				if (spriteTexture == null) spriteTexture = new Texture2D { name = name };
				return spriteTexture;
			}
		}
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// Nothing is drawn into dest here, unlike Unity, which renders source into it through the
		/// material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		int[][] subMeshes = { new int[0] };

		public int subMeshCount { get { return subMeshes.Length; } }

		public int[] triangles
		{
			set { subMeshes = new[] { value ?? new int[0] }; }
		}

		public int[] GetTriangles(int submesh)
		{
			return subMeshes[submesh];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public Material[] materials = { new Material() };

		public Material sharedMaterial
		{
			get { return materials.Length > 0 ? materials[0] : null; }
		}

		public Material material
		{
			set { materials = new[] { value }; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public bool flipX;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public Color startColor = Color.white;
	}

	public class Light : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public float fieldOfView = 60f;

		// the first enabled camera tagged "MainCamera", as in Unity
		public static Camera main
		{
			get
			{
				foreach (var go in EngineLoop.AllGameObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					var cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		public void CopyFrom(Camera other)
		{
			cullingMask = other.cullingMask;
			fieldOfView = other.fieldOfView;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		/// <summary>
		/// Ignored in this stub; Unity renders this camera's objects with the given shader from
		/// then on.
		/// </summary>
		public void SetReplacementShader(Shader shader, string replacementTag)
		{
		}

		// a pinhole ray through the screen point from the camera's transform
		public Ray ScreenPointToRay(Vector3 position)
		{
			float w = Screen.width, h = Screen.height;
			float nx = (position.x / w) * 2f - 1f;
			float ny = (position.y / h) * 2f - 1f;
			var t = transform;
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			var dir = new Vector3(nx * tan * w / h, ny * tan, 1f);
			return new Ray(t.position, t.rotation * dir);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var t = transform;
			var local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float aspect = (float)Screen.width / Screen.height;
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			return new Vector3(local.x / (z * tan * aspect) * 0.5f + 0.5f, local.y / (z * tan) * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public float panStereo;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public bool isPlaying
		{
			get
			{
				if (!playing) return false;
				if (clip == null) return playing = false;
				if (loop || Time.time < startedAt) return true;
				if (Time.time - startedAt >= clip.length) playing = false;
				return playing;
			}
		}

		public float time
		{
			get
			{
				if (!isPlaying || clip == null) return 0f;
				float t = Math.Max(0f, Time.time - startedAt);
				return clip.length > 0f ? t % clip.length : 0f;
			}
			set { startedAt = Time.time - value; }
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.time;
		}

		public void PlayDelayed(float delay)
		{
			playing = true;
			startedAt = Time.time + delay;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;

		public void Play(string stateName)
		{
			state = stateName;
		}

		public bool IsInTransition(int layerIndex)
		{
			// Always false here, while Unity reports true during a blend between states.
			return false;
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
	}

	// only passed around: no curve here has keys, so the tweens run linearly
	[Serializable]
	public class AnimationCurve
	{
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
		On,
		ShadowsOnly = 3
	}
}
