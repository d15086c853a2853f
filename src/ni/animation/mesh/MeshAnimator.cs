using ni.game.based.fx;
using ni.game.based.text;
using ni.utils.str;
using UnityEngine;

namespace ni.animation.mesh
{
	/// <summary>
	/// Plays a named sequence of a named mesh with a transparency.
	/// </summary>
	public class MeshAnimator : MonoBehaviour, IAlphable
	{
		private Str mySequence;
		private Str myMesh;
		private float myAlpha = 1f;
		public readonly RendererHolder rendererHolder = new RendererHolder();

		public void setMesh(Str mesh)
		{
			myMesh = mesh;
		}

		public Str getMesh()
		{
			return myMesh;
		}

		public void setSequence(Str sequence)
		{
			mySequence = sequence;
		}

		public Str getSequence()
		{
			return mySequence;
		}

		public float getAlpha()
		{
			return myAlpha;
		}

		public void setAlpha(float alpha)
		{
			myAlpha = alpha;
		}

		/// <summary>
		/// Shows or hides the mesh.
		/// </summary>
		public void setActive(bool active)
		{
			enabled = active;
		}

		/// <summary>
		/// The size of the window this mesh draws around the text it holds.
		/// </summary>
		public float getWindowWidth()
		{
			TextObjectTMP text = GetComponentInChildren<TextObjectTMP>(true);
			return text == null ? 0f : text.getWidth();
		}

		public float getWindowHeight()
		{
			TextObjectTMP text = GetComponentInChildren<TextObjectTMP>(true);
			return text == null ? 0f : text.getHeight();
		}

		public bool isAlive()
		{
			return this != null;
		}
	}
}
