using System.Collections.Generic;
using ni.events;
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
		private readonly List<VoidCallback> myLBClickListeners = new List<VoidCallback>();

		/// <summary>
		/// While set, clicks on the mesh are left to the mesh animation system; cleared, the
		/// animator's own left-button listeners get them.
		/// </summary>
		public bool CheckMeshAnimationSystem = true;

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
			return text == null ? 0f : text.getTextHeight();
		}

		public bool isAlive()
		{
			return this != null;
		}

		public void addCollider()
		{
			if (GetComponent<Collider>() == null)
			{
				gameObject.AddComponent<SphereCollider>();
			}
		}

		public void addLBClickListener(VoidCallback listener)
		{
			myLBClickListeners.Add(listener);
		}

		public void removeAllLBClickListeners()
		{
			myLBClickListeners.Clear();
		}

		public void OnMouseUpAsButton()
		{
			if (CheckMeshAnimationSystem)
			{
				return;
			}
			foreach (VoidCallback listener in myLBClickListeners.ToArray())
			{
				listener();
			}
		}
	}
}
