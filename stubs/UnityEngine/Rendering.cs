// Stand-in for Unity's cameras, screen, renderers, materials, textures, Animator and ParticleSystem: plain state, there is no renderer (plain engine stand-in, not the real engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// The screen size and dpi are fixed values here, while Unity reports the real window and
		/// display.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The field of view is a constant 60 here. In Unity, fieldOfView is a public property that
		/// can be changed.
		/// </summary>
		const float fieldOfView = 60f;
		[SerializeField] RenderTexture m_TargetTexture = null;

		public float aspect { get { return pixelWidth / (float)pixelHeight; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public int pixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
		public int pixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }
		/// <summary>
		/// Rendering does nothing here, while Unity draws the camera's view into its target.
		/// </summary>
		public void Render() { }

		// Perspective projection: x and y from 0 to 1 across the view, z the distance along forward.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
			float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z, h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
		}
	}

	public class Canvas : Behaviour
	{
		[SerializeField] Camera m_Camera = null;
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
	}

	public class Material : Object
	{
		[SerializeField] Color m_Color = Color.white;
		internal Material() { m_Name = "Default-Material"; }
		public Material(Material source) { m_Name = source.m_Name; m_Color = source.m_Color; }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	// material is this renderer's own copy, made on first use.
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material = null;
		bool ownMaterial;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material material
		{
			get
			{
				if (!ownMaterial) { m_Material = m_Material == null ? new Material() : new Material(m_Material) { m_Name = m_Material.m_Name + " (Instance)" }; ownMaterial = true; }
				return m_Material;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		[SerializeField] List<Vector3> m_Positions = new List<Vector3>();
		public int positionCount { get { return m_Positions.Count; } }
		public void SetVertexCount(int count)
		{
			while (m_Positions.Count > count) m_Positions.RemoveAt(m_Positions.Count - 1);
			while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
		}
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
	}

	public class TrailRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		int count;
		public int particleCount { get { return count; } }
		public void Emit(int count) { this.count += count; }
		public void Play(bool withChildren = true) { }
	}

	public class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
	}

	public enum TextureFormat { ARGB32 = 5 }

	public class Texture : Object
	{
		internal int w, h;
		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
	}
}
