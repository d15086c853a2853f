using GameConfig;
using ni.utils.str;
using TMPro;

namespace ni.game.based.text
{
	public enum NITextAlignmentOptions
	{
		Left,
		Center,
		Right
	}

	/// <summary>
	/// A text on screen. setText puts %KEY% parts through the locale; setTextAsIs shows the text
	/// unchanged.
	/// </summary>
	public class TextObjectTMP : BaseObject
	{
		/// <summary>
		/// Width of one character and height of one line, in world units.
		/// </summary>
		public const float CHAR_WIDTH = 0.1f;
		public const float LINE_HEIGHT = 0.25f;

		private TextMeshPro myTextMesh;
		private Str myFontStyle;
		private NITextAlignmentOptions myAlignment = NITextAlignmentOptions.Left;
		private float myLeft;
		/// <summary>
		/// The widest the text may be, in pixels (100 to a world unit); 0 for no limit.
		/// </summary>
		public float myFitToWidth;

		protected override void init()
		{
			myTextMesh = gameObject.AddComponent<TextMeshPro>();
			myTextMesh.text = string.Empty;
		}

		public TextMeshPro getTextMesh()
		{
			return myTextMesh;
		}

		public UnityEngine.RectTransform getRectTransform()
		{
			return myTextMesh.rectTransform;
		}

		public void setText(string text, params object[] args)
		{
			string localized = GameContext.locale.localize(text);
			setTextAsIs(args.Length > 0 ? string.Format(localized, args) : localized);
		}

		public void setTextAsIs(string text)
		{
			myTextMesh.text = text;
		}

		public string getText()
		{
			return myTextMesh.text;
		}

		public void setFontStyle(Str style)
		{
			myFontStyle = style;
		}

		public Str getFontStyle()
		{
			return myFontStyle;
		}

		public void setAlignment(NITextAlignmentOptions alignment)
		{
			myAlignment = alignment;
		}

		/// <summary>
		/// Places the text by its alignment: a centred text is centred on the object's origin, a
		/// left one starts there, a right one ends there.
		/// </summary>
		public void applyAlignment()
		{
			float width = getTextWidth();
			myLeft = myAlignment == NITextAlignmentOptions.Center ? -width / 2 : myAlignment == NITextAlignmentOptions.Right ? -width : 0;
		}

		/// <summary>
		/// Where the text starts, from the object's origin.
		/// </summary>
		public float getLeft()
		{
			return myLeft;
		}

		public int getLineCount()
		{
			int chars = myTextMesh.text == null ? 0 : myTextMesh.text.Length;
			int perLine = myFitToWidth > 0 ? System.Math.Max(1, (int)(myFitToWidth / 100f / CHAR_WIDTH)) : int.MaxValue;
			return System.Math.Max(1, (chars + perLine - 1) / perLine);
		}

		public float getTextWidth()
		{
			float width = (myTextMesh.text == null ? 0 : myTextMesh.text.Length) * CHAR_WIDTH;
			return myFitToWidth > 0 ? System.Math.Min(width, myFitToWidth / 100f) : width;
		}

		public float getTextHeight()
		{
			return getLineCount() * LINE_HEIGHT;
		}

		/// <summary>
		/// The text's own box, as its alignment places it, with its children's.
		/// </summary>
		public override UnityEngine.Bounds calculateMaxAABB()
		{
			UnityEngine.Bounds bounds = base.calculateMaxAABB();
			UnityEngine.Vector3 position = transform.position;
			bounds.Encapsulate(new UnityEngine.Bounds(new UnityEngine.Vector3(position.x + getLeft() + getTextWidth() / 2, position.y, position.z), new UnityEngine.Vector3(getTextWidth(), getTextHeight(), 0)));
			return bounds;
		}

		public override void setAlpha(float alpha)
		{
			base.setAlpha(alpha);
			UnityEngine.Color c = myTextMesh.color;
			myTextMesh.color = new UnityEngine.Color(c.r, c.g, c.b, alpha);
		}
	}
}
