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
		private Vector4 myHSBA = new Vector4(0f, 0f, 0f, 1f);
		private Vector4 myRGBT = new Vector4(1f, 1f, 1f, 0f);
		private Texture myTexture;
		public readonly Material material = new Material(Shader.Find("NI/MeshAnimator"));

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
