// Stand-in for the Unity engine (UnityEngine.UI): graphics (images, text) that hold their values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	// Nothing is drawn, so no vertices are kept.
	public class VertexHelper
	{
		public void Clear()
		{
		}
	}

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		private static readonly Material s_DefaultMaterial = new Material(Shader.Find("UI/Default"));

		private Material m_Material;

		// The shared default material until one is set.
		public Material material
		{
			get { return m_Material != null ? m_Material : s_DefaultMaterial; }
			set { m_Material = value; }
		}

		public bool raycastTarget = true;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public virtual void SetMaterialDirty()
		{
		}

		public virtual void SetVerticesDirty()
		{
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}
	}

	public class Image : Graphic
	{
		private float m_FillAmount = 1f;

		public Sprite sprite;

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;

		public TextAnchor alignment;
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
