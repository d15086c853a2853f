using UnityEngine;

namespace ni.utils.material
{
	public static class MaterialUtils
	{
		/// <summary>
		/// Draws a mesh with its hue, saturation, brightness and alpha shifted.
		/// </summary>
		public static readonly Shader shaderHSBA = Shader.Find("NI/HSBA");
	}
}
