using UnityEngine;

namespace ni.animation.mesh
{
	/// <summary>
	/// The shader settings of a mesh: stencil, colour shifts and texture, handed to its material
	/// by updateShader.
	/// </summary>
	public class RendererHolder
	{
		public int StencilMask;
		public int StencilComp;
		/// <summary>
		/// Colour shifts that leave the texture as it is.
		/// </summary>
		public static readonly Vector4 DefaultHSBA = new Vector4(0f, 0f, 0f, 1f);
		private Vector4 myHSBA = DefaultHSBA;
		private Vector4 myRGBT = new Vector4(1f, 1f, 1f, 0f);
		private Texture myTexture;
		public Material material = new Material(Shader.Find("NI/MeshAnimator"));

		/// <summary>
		/// Gives the mesh a new material of that name drawn by the shader.
		/// </summary>
		public void allocMaterial(string name, Shader shader)
		{
			material = new Material(shader);
			material.name = name;
		}

		public void setHSBA(Vector4 hsba)
		{
			myHSBA = hsba;
		}

		public void setRGBT(Vector4 rgbt)
		{
			myRGBT = rgbt;
		}

		public void setTexture(Texture texture)
		{
			myTexture = texture;
		}

		public void updateShader()
		{
			material.SetFloat("_StencilMask", StencilMask);
			material.SetFloat("_StencilComp", StencilComp);
			material.SetColor("_HSBA", new Color(myHSBA.x, myHSBA.y, myHSBA.z, myHSBA.w));
			material.SetColor("_RGBT", new Color(myRGBT.x, myRGBT.y, myRGBT.z, myRGBT.w));
		}
	}
}
