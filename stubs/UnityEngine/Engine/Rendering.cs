// Stand-in for the Unity engine (UnityEngine): renderers, meshes, materials, textures, cameras and lights; they hold their values, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;

		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;

		public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;

		public Material[] sharedMaterials = new Material[0];

		[System.NonSerialized]
		private bool m_Instanced;

		// Reading gives the renderer its own copies, as the engine does.
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					sharedMaterials = System.Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
					m_Instanced = true;
				}
				return (Material[])sharedMaterials.Clone();
			}
			set
			{
				sharedMaterials = (Material[])value.Clone();
				m_Instanced = false;
			}
		}

		public Material material
		{
			get
			{
				Material[] all = materials;
				return all.Length > 0 ? all[0] : null;
			}
			set { materials = new Material[] { value }; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		private readonly Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();

		public float GetBlendShapeWeight(int index)
		{
			float weight;
			return m_BlendShapeWeights.TryGetValue(index, out weight) ? weight : 0f;
		}

		public void SetBlendShapeWeight(int index, float value)
		{
			m_BlendShapeWeights[index] = value;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>
		/// Unlike Unity, which copies the shared mesh into the filter on first read of mesh, this
		/// gives the shared mesh itself, so changes through it reach every holder.
		/// </summary>
		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public sealed class Mesh : Object
	{
	}

	public sealed class Shader : Object
	{
		private static readonly List<string> s_PropertyNames = new List<string>();

		// Shaders are not compiled here; a shader stands for its name.
		public static Shader Find(string name)
		{
			// Unlike Unity, which gives null for a shader it cannot find, any name gives a shader
			// here, and each call makes a new object.
			return new Shader { name = name };
		}

		public static int PropertyToID(string name)
		{
			if (!s_PropertyNames.Contains(name))
			{
				s_PropertyNames.Add(name);
			}
			return s_PropertyNames.IndexOf(name);
		}

		internal static string IDToProperty(int id)
		{
			return s_PropertyNames[id];
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		private readonly List<string> m_Keywords = new List<string>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Properties = new Dictionary<string, object>(source.m_Properties);
			m_Keywords = new List<string>(source.m_Keywords);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// A property exists once it holds a value.
		public bool HasProperty(string name)
		{
			return m_Properties.ContainsKey(name);
		}

		public void SetFloat(string name, float value) { m_Properties[name] = value; }

		public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToProperty(nameID), value); }

		public float GetFloat(string name) { return Get(name, 0f); }

		public void SetColor(string name, Color value) { m_Properties[name] = value; }

		public Color GetColor(string name) { return Get(name, Color.white); }

		public void SetTexture(string name, Texture value) { m_Properties[name] = value; }

		public Texture GetTexture(string name) { return Get<Texture>(name, null); }

		public void EnableKeyword(string keyword)
		{
			if (!m_Keywords.Contains(keyword))
			{
				m_Keywords.Add(keyword);
			}
		}

		private T Get<T>(string name, T fallback)
		{
			object value;
			return m_Properties.TryGetValue(name, out value) ? (T)value : fallback;
		}
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5,
		DXT5 = 12
	}

	public enum RenderTextureFormat
	{
		ARGB32
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public class Texture : Object
	{
		public int width { get; protected set; }

		public int height { get; protected set; }

		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		// The image file's bytes, kept as they were loaded; they are not decoded.
		internal byte[] data;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
		{
		}

		public void Apply()
		{
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>
		/// The bytes are not decoded and width and height stay as constructed, whereas Unity
		/// resizes the texture to the image and returns false for data it cannot read; here any
		/// non-empty array counts as loaded.
		/// </summary>
		public bool LoadImage(byte[] bytes)
		{
			data = bytes;
			return bytes != null && bytes.Length > 0;
		}

		/// <summary>
		/// Unity encodes the texture's pixels; this returns the loaded file bytes unchanged
		/// (whatever their format), or an empty array if nothing was loaded.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			return data ?? new byte[0];
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public bool Create()
		{
			return true;
		}
	}

	public sealed class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		/// <summary>
		/// The sprite keeps none of its arguments, whereas Unity's sprite exposes the texture and
		/// rect it was made from.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite();
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public float farClipPlane = 1000f;

		public RenderTexture targetTexture;

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}

		public void Render()
		{
		}

		// The ray from the camera through a viewport point: (0, 0) bottom left, (1, 1) top right.
		public Ray ViewportPointToRay(Vector3 position)
		{
			float h = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
			return new Ray(transform.position, transform.forward + transform.right * ((position.x * 2f - 1f) * w) + transform.up * ((position.y * 2f - 1f) * h));
		}
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;

		public LightShadows shadows;

		public float shadowStrength = 1f;
	}

	public class ReflectionProbe : Behaviour
	{
		public int RenderProbe()
		{
			return 0;
		}
	}

	public static class DynamicGI
	{
		public static void UpdateEnvironment()
		{
		}
	}

	public enum MotionVectorGenerationMode
	{
		Camera,
		Object,
		ForceNoMotion
	}
}
