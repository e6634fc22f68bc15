// Stand-in for UnityEngine.UI graphics (Unity engine): Graphic, MaskableGraphic, Image and Text holding their state (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;
		private Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		static Material defaultMaterial;
		// Unity's Graphic answers its default UI material while none is set.
		public virtual Material material { get { if (m_Material) return m_Material; if (!defaultMaterial) defaultMaterial = new Material(Shader.Find("UI/Default")); return defaultMaterial; } set { m_Material = value; } }

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private float m_FillAmount = 1f;
		[SerializeField] private bool m_PreserveAspect;
		private Sprite m_Sprite;
		private Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		// Reads back the override when one is set, else the sprite, as Unity does.
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
			set { m_OverrideSprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; }
		}

		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}
}
