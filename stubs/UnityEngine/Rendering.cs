// Stand-in for Unity's cameras, screen, renderers, materials, textures, Animator and ParticleSystem: plain state, there is no renderer (plain engine stand-in, not the real engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
	}

	public class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f, m_NearClip = 0.3f, m_FarClip = 1000f, m_Aspect = -1f, m_OrthographicSize = 5f;
		[SerializeField] bool m_Orthographic = false;
		[SerializeField] RenderTexture m_TargetTexture = null;

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClip; } set { m_NearClip = value; } }
		public float farClipPlane { get { return m_FarClip; } set { m_FarClip = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : pixelWidth / (float)pixelHeight; } set { m_Aspect = value; } }
		public void ResetAspect() { m_Aspect = -1f; }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public int pixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
		public int pixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }
		public void Render() { }

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Component c in EngineHost.comps) { Camera k = c as Camera; if (k != null && k.m_Live && k.CompareTag("MainCamera")) return k; }
				return null;
			}
		}

		// Perspective projection: x and y from 0 to 1 across the view, z the distance along forward.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
			if (m_Orthographic)
				return new Vector3(0.5f + l.x / (2f * m_OrthographicSize * aspect), 0.5f + l.y / (2f * m_OrthographicSize), l.z);
			float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z, h = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
	}

	public class Canvas : Behaviour
	{
		[SerializeField] Camera m_Camera = null;
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { m_Name = name }; }
	}

	public class Material : Object
	{
		[SerializeField] Color m_Color = Color.white;
		public Shader shader;
		internal Material() { m_Name = "Default-Material"; }
		public Material(Shader shader) { this.shader = shader; m_Name = shader == null ? "" : shader.name; }
		public Material(Material source) { m_Name = source.m_Name; m_Color = source.m_Color; shader = source.shader; }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public void SetColor(string name, Color color) { m_Color = color; }
		public Color GetColor(string name) { return m_Color; }
	}

	// material gives this renderer its own copy of the shared material, made on first use.
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material = null;
		bool ownMaterial;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; ownMaterial = false; } }
		public Material material
		{
			get
			{
				if (!ownMaterial) { m_Material = m_Material == null ? new Material() : new Material(m_Material) { m_Name = m_Material.m_Name + " (Instance)" }; ownMaterial = true; }
				return m_Material;
			}
			set { m_Material = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		[SerializeField] List<Vector3> m_Positions = new List<Vector3>();
		public int positionCount { get { return m_Positions.Count; } set { SetVertexCount(value); } }
		public void SetVertexCount(int count)
		{
			while (m_Positions.Count > count) m_Positions.RemoveAt(m_Positions.Count - 1);
			while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
		}
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
	}

	public class TrailRenderer : Renderer
	{
		[SerializeField] float m_Time = 5f;
		public float time { get { return m_Time; } set { m_Time = value; } }
		public void Clear() { }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		int count;
		public bool isPlaying { get { return playing; } }
		public int particleCount { get { return count; } }
		public void Emit(int count) { this.count += count; }
		public void Play(bool withChildren = true) { playing = true; }
		public void Stop(bool withChildren = true) { playing = false; }
		public void Clear(bool withChildren = true) { count = 0; }
	}

	// Parameters are kept; a trigger stays set (GetBool) until ResetTrigger.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetTrigger(string name) { values[name] = true; }
		public void ResetTrigger(string name) { values[name] = false; }
		public void SetBool(string name, bool value) { values[name] = value; }
		public bool GetBool(string name) { object v; return values.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetInteger(string name, int value) { values[name] = value; }
		public int GetInteger(string name) { object v; return values.TryGetValue(name, out v) && v is int ? (int)v : 0; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; this.format = format; }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
		public bool Create() { return true; }
		public void Release() { }
	}

	public class Sprite : Object { }
}
