// Stand-in for TextMesh Pro's text component: keeps its text and its font material, draws nothing.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		private static readonly Material myDefaultFontMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));

		public string text { get; set; }

		public Color color { get; set; }

		/// <summary>
		/// Shared by every text of the font, as in Unity.
		/// </summary>
		public Material fontSharedMaterial { get; set; } = myDefaultFontMaterial;

		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>(); }
		}
	}
}
