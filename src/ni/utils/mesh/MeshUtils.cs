using ni.game.based;
using UnityEngine;

namespace ni.utils.mesh
{
	public static class MeshUtils
	{
		/// <summary>
		/// Gives the object a flat rectangle of that size: a unit plane scaled to it.
		/// </summary>
		public static void createPlaneMesh(BaseObject obj, float width, float height)
		{
			obj.transform.localScale = new Vector3(width, height, 1f);
		}
	}
}
