// Stand-in for UnityEngine's RectTransform: the rectangle of a text by its pivot; no layout is done.
namespace UnityEngine
{
	public class RectTransform : Component
	{
		/// <summary>
		/// The point of the rectangle its position stands for, from (0, 0) at the bottom left to
		/// (1, 1) at the top right.
		/// </summary>
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
	}
}
