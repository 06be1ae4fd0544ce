// Stand-in for UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage, Text, ICanvasElement and CanvasUpdate
// (Unity engine API, not rebuilt): the values the scripts set and read back; nothing is drawn.
using System;

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4 }

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		Transform transform { get; }
		bool IsDestroyed();
	}

	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : EventSystems.UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		protected Graphic() { }

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer
		{
			get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
		}

		public virtual void SetNativeSize() { }

		// No tween: the renderer takes the target alpha at once.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
	}

	public abstract class MaskableGraphic : Graphic
	{
		protected MaskableGraphic() { }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;

		protected Image() { }

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		// Placeholder sprites carry no pixel size, so the rect keeps its size.
		public override void SetNativeSize() { }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		protected RawImage() { }

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField] bool m_BestFit;
		[SerializeField] int m_MinSize = 10;
		[SerializeField] int m_MaxSize = 40;

		protected Text() { }

		// As in Unity, null reads back as the empty string.
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
		public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
		public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
		public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
	}
}
