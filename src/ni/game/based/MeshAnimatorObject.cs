using System.Collections.Generic;
using ni.animation.mesh;
using b;
using ni.events;
using ni.utils.str;

namespace ni.game.based
{
	/// <summary>
	/// An object drawn by a mesh animator, telling its hover delegates when the mouse enters and
	/// leaves it.
	/// </summary>
	public class MeshAnimatorObject : BaseObject
	{
		public MeshAnimator myMeshAnimator;
		private readonly List<VoidCallback> myHoverEnterDelegates = new List<VoidCallback>();
		private readonly List<VoidCallback> myHoverLeaveDelegates = new List<VoidCallback>();

		protected override void init()
		{
			myMeshAnimator = gameObject.AddComponent<MeshAnimator>();
		}

		public void setMesh(Str mesh)
		{
			myMeshAnimator.setMesh(mesh);
		}

		public void setSequence(Str sequence)
		{
			myMeshAnimator.setSequence(sequence);
		}

		/// <summary>
		/// Plays the mesh's sequence of that number, named idle0, idle1 and so on.
		/// </summary>
		public void setSequence(int index)
		{
			myMeshAnimator.setSequence(Str.create("idle" + index));
		}

		public override void setAlpha(float alpha)
		{
			base.setAlpha(alpha);
			myMeshAnimator.setAlpha(alpha);
		}

		public void addOnHoverEnterDelegate(VoidCallback callback)
		{
			myHoverEnterDelegates.Add(callback);
		}

		public void removeOnHoverEnterDelegate(VoidCallback callback)
		{
			myHoverEnterDelegates.Remove(callback);
		}

		public void addOnHoverLeaveDelegate(VoidCallback callback)
		{
			myHoverLeaveDelegates.Add(callback);
		}

		public void OnMouseEnter()
		{
			foreach (VoidCallback callback in myHoverEnterDelegates.ToArray())
			{
				callback();
			}
		}

		public void OnMouseExit()
		{
			foreach (VoidCallback callback in myHoverLeaveDelegates.ToArray())
			{
				callback();
			}
		}
	}
}
