// Stand-in for the Unity engine: physics, rendering, audio, animation and camera components that hold what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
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
			hitInfo.distance = t;
			hitInfo.normal = Vector3.up;
			return true;
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			return Raycast(ray, out RaycastHit hit, maxDistance, layerMask);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds
		{
			get { return new Bounds(transform.position, LocalSize(transform.lossyScale)); }
		}

		internal virtual Vector3 LocalSize(Vector3 scale)
		{
			return scale;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalSize(Vector3 scale)
		{
			return Vector3.Scale(size, scale);
		}
	}

	public class MeshCollider : Collider
	{
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public bool isGrounded { get { return true; } }
		public Vector3 velocity { get; private set; }

		// moves along the ground at speed * Time.deltaTime; y is ignored
		public bool SimpleMove(Vector3 speed)
		{
			speed.y = 0f;
			velocity = speed;
			transform.position += speed * Time.deltaTime;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
		}

		public void AddForce(Vector3 force, ForceMode mode)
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
		public int width = 64;
		public int height = 64;
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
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
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public Texture mainTexture;
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			color = source.color;
			shader = source.shader;
			mainTexture = source.mainTexture;
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			return floats.TryGetValue(propertyName, out var v) ? v : 0f;
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}

		public static void Blit(Texture source, RenderTexture dest)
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
			get { return subMeshes[0]; }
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
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public Material[] sharedMaterials = { new Material() };

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}

		public Bounds bounds
		{
			get { return new Bounds(transform.position, transform.lossyScale); }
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
		public bool flipY;
		public Sprite sprite;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public class Camera : Behaviour
	{
		internal static Camera mainCamera;
		public int cullingMask = -1;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public Color backgroundColor = Color.black;

		// the enabled camera tagged "MainCamera", else the first enabled camera
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var go in EngineLoop.AllGameObjects())
				{
					if (!go.activeInHierarchy) continue;
					var cam = go.GetComponent<Camera>();
					if (cam == null || !cam.enabled) continue;
					if (go.tag == "MainCamera") return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}

		public void CopyFrom(Camera other)
		{
			cullingMask = other.cullingMask;
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			depth = other.depth;
			backgroundColor = other.backgroundColor;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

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
			if (orthographic)
			{
				var origin = t.position + t.right * (nx * orthographicSize * w / h) + t.up * (ny * orthographicSize);
				return new Ray(origin, t.forward);
			}
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			var dir = new Vector3(nx * tan * w / h, ny * tan, 1f);
			return new Ray(t.position, t.rotation * dir);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var t = transform;
			var local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float aspect = (float)Screen.width / Screen.height;
			if (orthographic)
			{
				return new Vector3(local.x / (orthographicSize * aspect) * 0.5f + 0.5f, local.y / orthographicSize * 0.5f + 0.5f, local.z);
			}
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			return new Vector3(local.x / (z * tan * aspect) * 0.5f + 0.5f, local.y / (z * tan) * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var t = transform;
			float aspect = (float)Screen.width / Screen.height;
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
			Vector3 local;
			if (orthographic)
			{
				local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, position.z);
			}
			else
			{
				float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				local = new Vector3(nx * tan * aspect * position.z, ny * tan * position.z, position.z);
			}
			return t.position + t.rotation * local;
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
		public bool mute;
		public bool playOnAwake = true;
		bool playing;
		float startedAt;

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

		public void Pause()
		{
			playing = false;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;
		public string currentState { get; private set; }

		public void Play(string stateName)
		{
			currentState = stateName;
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	// a curve through its keys, straight between them
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys ?? new Keyframe[0];
		}

		public int length { get { return keys.Length; } }

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					var a = keys[i - 1];
					var b = keys[i];
					return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
		On,
		TwoSided,
		ShadowsOnly
	}
}
