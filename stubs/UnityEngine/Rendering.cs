// Stand-in for UnityEngine rendering types (Unity engine): Camera, Screen, Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader, Texture, Texture2D, Sprite, ParticleSystem, Canvas, GUIStyle, QualitySettings, SystemInfo, RuntimePlatform.
// Nothing is drawn: these hold their state and do the math (projection, bounds) that the game reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WebGLPlayer = 17
	}

	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }
	public enum FontStyle { Bold = 1 }

	public static class Screen
	{
		// The standalone player keeps its screen mode between starts, in the PlayerPrefs file.
		private const string FULLSCREEN_KEY = "Screenmanager Is Fullscreen mode";

		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static bool fullScreen { get { return PlayerPrefs.GetInt(FULLSCREEN_KEY, 1) != 0; } set { PlayerPrefs.SetInt(FULLSCREEN_KEY, value ? 1 : 0); } }
	}

	public static class QualitySettings
	{
		static QualitySettings()
		{
			Engine.Resetting += () => vSyncCount = 1;
		}

		public static int vSyncCount { get; set; } = 1;
	}

	public static class SystemInfo
	{
		private static string deviceId;

		// A stable id for this machine: a hash of the OS machine id, else of the machine and user names.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (deviceId == null)
				{
					string source = null;
					foreach (string path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
					{
						try { if (File.Exists(path)) { source = File.ReadAllText(path).Trim(); break; } }
						catch (IOException) { }
						catch (UnauthorizedAccessException) { }
					}
					if (string.IsNullOrEmpty(source)) source = Environment.MachineName + "/" + Environment.UserName;
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
					deviceId = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return deviceId;
			}
		}
	}

	public class Camera : Behaviour
	{
		private float m_FieldOfView = 60f;

		// Unity's main camera carries the MainCamera tag; the stand-in has no tags and takes the enabled
		// camera named "Main Camera" or "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (!c.isActiveAndEnabled) continue;
					if (c.name == "Main Camera" || c.name == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// Draws into no display; the host shows the scene as text.
		public void Render()
		{
		}

		// Viewport space: (0,0) bottom left, (1,1) top right; z is the distance along the camera's forward axis.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float tanHalf = (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
			float z = local.z;
			return new Vector3(0.5f + local.x / (z * tanHalf * aspect) * 0.5f, 0.5f + local.y / (z * tanHalf) * 0.5f, z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float tanHalf = (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
			float z = position.z;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * z * tanHalf * aspect, (position.y - 0.5f) * 2f * z * tanHalf, z);
			return t.position + t.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		private Shader(string shaderName)
		{
			name = shaderName;
		}


		// Every shader of the project is in the build; one instance per name, as Unity returns.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!shaders.TryGetValue(name, out Shader shader) || shader == null)
			{
				shader = new Shader(name);
				shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		private Shader m_Shader;
		private int m_CustomRenderQueue = -1;
		private Dictionary<string, object> m_Properties;

		// The blank placeholder material of an art asset.
		private Material()
		{
			m_Shader = Shader.Find("Standard");
		}

		public Material(Shader shader)
		{
			if (shader == null) throw new ArgumentNullException(nameof(shader));
			m_Shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			if (source == null) throw new ArgumentNullException(nameof(source));
			m_Shader = source.m_Shader;
			m_CustomRenderQueue = source.m_CustomRenderQueue;
			m_Properties = new Dictionary<string, object>(source.properties);
			name = source.name;
		}

		private Dictionary<string, object> properties { get { return m_Properties ?? (m_Properties = new Dictionary<string, object>()); } }

		public Shader shader { get { return m_Shader; } }

		public int renderQueue
		{
			get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : 2000; }
			set { m_CustomRenderQueue = value; }
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }


		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetVector(string name, Vector4 value) { properties[name] = value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }

		public Texture GetTexture(string name) { return properties.TryGetValue(name, out object v) ? v as Texture : null; }
	}

	public class Texture : Object
	{
		[SerializeField] private int m_Width;
		[SerializeField] private int m_Height;
		private FilterMode m_FilterMode = FilterMode.Bilinear;
		private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

		protected Texture()
		{
		}

		protected void SetSize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
		public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
		public TextureWrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
	}

	public class Texture2D : Texture
	{
		// The blank placeholder texture of an art asset; a data file may give m_Width and m_Height.
		private Texture2D()
		{
		}


		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			SetSize(width, height);
			name = "";
		}


		// Nothing reads the pixels back; Unity refuses too few of them.
		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length < width * height)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
		}


		// Uploads the pixels to the GPU in Unity; nothing is drawn here.
		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{

		// The blank placeholder sprite of an art asset.
		private Sprite()
		{
		}

		// Only a sprite atlas (built by the editor's packer) packs sprites; none exists here.
		public bool packed { get { return false; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			if (texture == null) return null;
			if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
			{
				throw new ArgumentException("Could not create sprite: the rectangle lies outside the texture.");
			}
			return new Sprite { name = "" };
		}
	}

	public class AudioClip : Object
	{
	}

	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector2[] m_UV = new Vector2[0];
		private Vector2[] m_UV2 = new Vector2[0];
		private int[] m_Triangles = new int[0];
		private Bounds m_Bounds;

		public Mesh()
		{
			name = "";
		}

		// Getters hand out copies, as Unity does.
		public Vector3[] vertices
		{
			get { return (Vector3[])(m_Vertices ?? new Vector3[0]).Clone(); }
			set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
		}
		public Vector2[] uv { get { return (Vector2[])(m_UV ?? new Vector2[0]).Clone(); } set { m_UV = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public Vector2[] uv2 { get { return (Vector2[])(m_UV2 ?? new Vector2[0]).Clone(); } set { m_UV2 = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public int[] triangles
		{
			get { return (int[])(m_Triangles ?? new int[0]).Clone(); }
			set
			{
				int n = m_Vertices == null ? 0 : m_Vertices.Length;
				if (value != null)
				{
					if (value.Length % 3 != 0) throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
					foreach (int i in value)
					{
						if (i < 0 || i >= n) throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
					}
				}
				m_Triangles = value != null ? (int[])value.Clone() : new int[0];
			}
		}
		public Bounds bounds { get { return m_Bounds; } }

		public void RecalculateBounds()
		{
			if (m_Vertices == null || m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			m_Bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Mesh mesh { set { m_Mesh = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] private Material m_Material;
		private bool m_MaterialIsInstance;
		private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_MaterialIsInstance = false; } }

		// Like Unity, reading material gives this renderer its own copy of a shared material first.
		public Material material
		{
			get
			{
				if (m_Material != null && !m_MaterialIsInstance)
				{
					Material copy = new Material(m_Material);
					copy.name = m_Material.name + " (Instance)";
					m_Material = copy;
					m_MaterialIsInstance = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_MaterialIsInstance = value != null; }
		}

		// World-space box around the mesh of this object's MeshFilter.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				if (mesh == null) return new Bounds(t.position, Vector3.zero);
				Bounds local = mesh.bounds;
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(t.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				}
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		private float m_Duration = 5f;

		public float duration { get { return m_Duration; } }

		public void Emit(int count) { }
	}

	public sealed class Canvas : Behaviour
	{
		private Camera m_Camera;
		private int m_SortingOrder;

		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public float planeDistance { get { return 100f; } }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}
}
